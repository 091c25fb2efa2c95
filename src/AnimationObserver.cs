/*
 * Lets animation events call back into code. PlayAnimation stores a callback and starts a clip,
 * and an event on that clip that targets FunctionByEditor invokes the callback with the Animation.
 * PlaySE lets events play common sound effects unless muted.
 */
using UnityEngine;

// AnimationにProperty track使って逐一処理を挟むクラス
// AnimationUtilityを使うと速度的にしんどいので作りました(リソース削減にもなるよ)
public class AnimationObserver : MonoBehaviour {

    public delegate void Predicate(Animation anm);
    private Predicate m_predicate;
    public Animation  m_animation;
    public bool m_muteSE = false;

    private void Awake()
    {
        m_animation = this.GetComponent<Animation>();
    }

    public void PlayAnimation( string name, Predicate p )
    {
        // Replaces any earlier callback rather than adding to it, so only the latest PlayAnimation
        // call's callback fires.
        m_predicate = p;
        m_animation.Play(name);
    }
    
    // Animationで定義する用の関数 引数設定不可
    public void FunctionByEditor()
    {
        if (m_predicate != null)
        {
            m_predicate(this.m_animation);
        }
    }

    public void PlaySE( string cueName )
    {
		if (m_muteSE == false)
		{
			AdxSoundManager.GetInstance (true).PlayAdx (AdxSoundManager.CueSheetType.COMMON_SE, cueName, false);
		}
    }
}
