/*
 * Shows a one-off card scene for a card handed in from outside, then hands control back to
 * SceneMain. SetNewbieCard must store the card before this object is first enabled, because Start
 * builds the scene only when a card is present. The scene is cloned from cardNewbieScenePrefab and
 * reports back through the CardNewbieSceneInterface callbacks. When it finishes, the clone is
 * destroyed and a white fade switches back to SceneMain.
 */
using UnityEngine;

public class EventAllTopCardNewbieMain : SystemCtrlBase, CardNewbieSceneInterface
{
	//Cチャレ専用シーン
	public CardNewbieScene cardNewbieScenePrefab;

	CardNewbieScene m_cardNewbieScene;
	CardData m_cardNewbie;


	//========================================
	//情報登録
	//========================================
	public void SetNewbieCard( CardData data_ )
	{
		m_cardNewbie = data_;
	}
	
	
	//========================================
	//開始
	//========================================
	void Start()
	{
		// Start runs only once, on first activation; with no card set, nothing is built and the
		// guard is not faded in.
		if( m_cardNewbie != null )
		{
			SettingCardNewbie();
			BeginGuardFadeIn( 0.2f );
		}
	}


	//========================================
	//Cチャレシーン
	//========================================
	void SettingCardNewbie()
	{
		GameObject go = GameObject.Instantiate( cardNewbieScenePrefab.gameObject ) as GameObject;
		
		m_cardNewbieScene = go.GetSafeComponent<CardNewbieScene>();
		// The clone takes the prefab's parent, with zero local position and unit scale, so it sits
		// where the prefab sits.
		m_cardNewbieScene.transform.parent        = cardNewbieScenePrefab.transform.parent;
		m_cardNewbieScene.transform.localPosition = Vector3.zero;
		m_cardNewbieScene.transform.localScale    = Vector3.one;
		m_cardNewbieScene.name = "CardNewbieScene";

		m_cardNewbieScene.Init( m_cardNewbie );
		// The interface is registered before CallStartScene, so this object is already the
		// callback target when the scene starts.
		m_cardNewbieScene.SetCardNewbieSceneInterface( this );

		m_cardNewbieScene.CallStartScene();

		m_cardNewbieScene.gameObject.SetActive( true );
	}

	public void OnStorySceneStart()
	{
	}

	public void OnStorySceneFinish()
	{
		// The clone is destroyed before the fade starts; the callback then hides this object and
		// shows SceneMain again.
		GameObject.Destroy( m_cardNewbieScene.gameObject );
		BeginGuardFadeOut( 0.2f, Color.white, new EventDelegate.Callback( OnFinishedFadeToSceneMain ) );
	}

	//フェードに使うダミーシーン
	void OnFinishedFadeToSceneMain()
	{
		this.gameObject.SetActive( false );
		SceneMain.gameObject.SetActive( true );
		BeginGuardFadeIn( 0.2f );
	}
}
