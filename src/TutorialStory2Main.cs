/*
 * Plays story script md_0102 on the child story scene with its menu button disabled; when it ends,
 * the story is reported finished, the screen fades out, the story is hidden and the controller's
 * FINISH scene mode is queued. m_controller must be assigned before Awake, because the fade
 * control comes from it.
 */
using UnityEngine;

public class TutorialStory2Main : MonoBehaviour {

	[SerializeField]
	public TutorialStory2Controller m_controller;
	FadeCtrl m_fadeFillter;

	StorySceneMain m_storySceneMain;
	OrderData.GachaResultData m_cardResult;
	
	void Awake()
	{
		m_fadeFillter = m_controller.GetFadeCtrl();
		m_storySceneMain = transform.SafeFind( "StoryScenePrefab"  ).GetSafeComponent<StorySceneMain >();
		m_storySceneMain.gameObject.SetActive( true );
		m_storySceneMain.EnableMenuBtn( false );
		m_storySceneMain.SetSceneEndCallback( OnFinishedFirstDrama );
		m_storySceneMain.LoadScript( "md_0102" );

	}
	public void OnFinishedFirstDrama( ){
		//ここでMain002完了処理
		MonoSingleton<RequestManager>.GetInstance().RequestOrderFinishStory(
						DramaData.STORY_TYPE.MAIN						,
						102,
						false	,
						true	,
						false	,
						true);
		m_fadeFillter.Out( OnFinishedFadeOutEndDrama , 0.0f );
	}
	public void OnFinishedFadeOutEndDrama( ){
		m_storySceneMain.gameObject.SetActive( false );
		m_controller.SceneMode = TutorialStory2Controller.SCENE_MODE.FINISH;
	}

	void Update()
	{
	}
}
