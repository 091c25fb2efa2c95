/*
 * Keeps one global flag that says whether button clicks are blocked, with static calls to block
 * them, unblock them now, or unblock them after a delay. Init creates the component whose Update
 * counts that delay down. Awake keeps only the first instance as ENTITY, and any later instance
 * destroys its own object.
 */
using UnityEngine;

public class AllBtnControllSystem : MonoBehaviour
{
    private const float DELAY_TIME = 0.3f;

    /************************************************
	 * フィールド
	 ************************************************/
    private static bool isAllButtonClickCancel;
    public static bool IsAllButtonClickCancel{ get{ return isAllButtonClickCancel; } }
    
    /// <summary>
    /// Seconds left before clicks are re-enabled, where zero or less means no delay is pending.
    /// While a delay is pending, DelayAllBtnClickActive ignores new requests.
    /// </summary>
    private static float m_delayTime;

    // システム実体
    private static AllBtnControllSystem ENTITY;

    /************************************************
	 * パブリックメソッド
	 ************************************************/
    public static void Init()
    {
        AllBtnControllSystem system = new GameObject( "AllBtnControllSystem" ).AddComponent<AllBtnControllSystem>();
        m_delayTime = 0.0f;
    }

    // ボタンクリックの受けないように
    public static void AllBtnClickCancel()
    {
		// A delay that is already pending keeps counting after this call, so it can still
		// re-enable clicks.
		isAllButtonClickCancel = true;
        Debug.Log("isAllButtonClickCancel = "+isAllButtonClickCancel);
    }

    // 遅延させてアクティブに読みたい場合
    public static void DelayAllBtnClickActive(float delay_=DELAY_TIME)
    {
        // already
        if( m_delayTime > 0.0f ){ return; }

        // 最後に指定したやつが有効に
        m_delayTime = delay_;
    }

    // ボタンクリックをOKに
    public static void AllBtnClickActive()
    {
		isAllButtonClickCancel = false;
        Debug.Log("isAllButtonClickCancel = "+isAllButtonClickCancel);
    }

    private void Awake()
    {
        if( ENTITY==null )
        {
            ENTITY = this;
            Dorbetor.Scene.DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
    
    private void Update()
    {
        if( m_delayTime <= 0.0f ){ return; }

        // With a delay of 0.25 and 0.1-second frames, the value goes 0.15, then 0.05, then -0.05,
        // so clicks come back on the third frame.
        m_delayTime -= Time.deltaTime;
        if( m_delayTime > 0.0f ){ return; }
        AllBtnClickActive();

        m_delayTime = 0.0f;
    }
}
