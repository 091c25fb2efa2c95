/*
 * Plays one event story scene. Awake loads the script chosen by the controller's static story type
 * and ID. It attaches first-time rewards when the pending drama order has a readNum below 1. When
 * the scene ends, a finish-story request is sent and a fade-out starts. After the fade, the story
 * scene is hidden and the controller's mode is set to FINISH.
 */
using UnityEngine;

public class EventStoryView : MonoBehaviour
{
    #region フィールド

    public EventStoryViewController m_controller;

    private FadeCtrl m_fadeFillter;

    private StorySceneMain m_storySceneMain;

    #endregion

    #region MonoBehaviourメソッド

    void Awake()
    {
        // m_controller must be assigned before Awake, because the fade controller is taken from it
        // here.
        m_fadeFillter = m_controller.GetFadeCtrl();

        m_storySceneMain = transform.SafeFind("StoryScenePrefab").GetSafeComponent<StorySceneMain>();
        m_storySceneMain.gameObject.SetActive(true);
        m_storySceneMain.EnableMenuBtn(true);
        // The end callback is registered before the script loads.
        m_storySceneMain.SetSceneEndCallback(OnFinishedFirstDrama);

        // 次のロードするスクリプトを開始
        m_storySceneMain.LoadScript(DramaData.GetScriptFileName(EventStoryViewController.StoryType, EventStoryViewController.StoryID));

        // 1回目の再生なら初報酬を渡す
        if(Singleton<UserStatus>.GetInstance().orderDramaStart != null &&
           Singleton<UserStatus>.GetInstance().orderDramaStart.readNum < 1)
        {
            m_storySceneMain.SetRewardData(Singleton<UserStatus>.GetInstance().orderDramaStart.asset);
        }
    }

    #endregion

    #region public, protected メソッド

    /// <summary>
    /// ドラマ終了指示を登録します
    /// </summary>
    public void OnFinishedFirstDrama()
    {
        // 引数は ドラマID, 初回、発生順指定 で
        RequestManager rm = MonoSingleton<RequestManager>.GetInstance();
        rm.RequestOrderFinishStory(EventStoryViewController.StoryType, EventStoryViewController.StoryID, false, true, false, true);
        
        // フェード開始
        m_fadeFillter.Out(this.OnFinishedFadeOutEndDrama, 0.0f);
    }

    /// <summary>
    /// ドラマ終了フェードアウト終了時
    /// </summary>
    public void OnFinishedFadeOutEndDrama()
    {
        m_storySceneMain.gameObject.SetActive(false);
        // FINISH is set only after the fade-out, so the controller changes mode once the story is
        // hidden.
        m_controller.SceneMode = EventStoryViewController.SCENE_MODE.FINISH;
    }

    #endregion

    #region privateメソッド

    private void Update()
    {
    }
    #endregion
}
