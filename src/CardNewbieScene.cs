/*
 * Shows the cut-in animation for a newly obtained character and then runs that character's newbie
 * story, tracked by a STATUS state machine. Init builds the animation and story views and starts
 * the texture loads and the story-start request. CallStartScene plays the animation once loading
 * is marked done, and a tap on the card background after the clip ends shows the story. The
 * story's end callback or the skip button then hands control to the CardNewbieSceneInterface, or
 * hides this object when none is set. A CallStartScene made before Init is lost, because Init
 * clears bStartOperation.
 */
using UnityEngine;

/// <summary>
/// 新人キャラ入手シーン.
/// このシーンが更に別のシーンを呼んで終了する.
/// 
/// 参考：ガチャ演出に混ぜ込む場合について
///      前処理と後処理が表示的に違うので、ガチャ演出の前後にシーンを挟んでシーンを
///      管理してるキャンバスに渡す管理が必要と思われる
/// </summary>
public class CardNewbieScene : MonoBehaviour, AnimationCallbackInterface
{
    public bool IsBadgeUpdate = true;

    //-----------------------------------------

    private enum STATUS
    {
        /// <summary>
        /// Progress runs LOAD_START, LOAD_FINISH, CARD_ANIME, CARD_WAIT, SCRIPT; nothing in this
        /// class sets FINISH.
        /// </summary>
        NONE = 0,
        LOAD_START,
        LOAD_FINISH,
        CARD_ANIME,
        CARD_WAIT,
        SCRIPT,
        FINISH
    };

    private const int LOAD_ASSET_DATA_LENGTH = 3;

    //---------------

    public GameObject CardNewbieAnimePrefab;
    public GameObject StorySceneViewPrefab;
    public Transform TransParent;
    public GameObject SkipButton;

    //---------------

    private AnimationCallback m_CardAnimeView = null;
    private StorySceneMain    m_StorySceneMain = null;

    //---------------

    private STATUS kStatus = STATUS.NONE;
    
    private int kLoadAssetCompleteCount = 0;
    /// <summary>
    /// Remembers a CallStartScene that came before loading finished, so OnLoadAssetBundleComplete
    /// starts the animation itself.
    /// </summary>
    private bool bStartOperation = false;

    //---------------

    private CardNewbieSceneInterface mInterface;
    /// <summary>
    /// Left at 0 when the card has no newbie story; StorySceneEnd sends the finish request only for
    /// a nonzero id.
    /// </summary>
    private int m_read_story_id;

    //-----------------------------------------

    public void SetCardNewbieSceneInterface(CardNewbieSceneInterface _interface)
    {
        mInterface = _interface;
    }

    /// <summary>
    /// Can run again on the same object: the old animation instance is destroyed and rebuilt, while
    /// the story view is created once and reused with a new script.
    /// </summary>
    public void Init(CardData _cardData )
    {
        if(_cardData.storyNewbieMstId == 0)
        {
            // キャラに関連したストーリーが無ければすぐに終了する
            m_read_story_id = 0;
            StorySceneEnd();
            return;
        }

        kStatus = STATUS.LOAD_START;
        bStartOperation = false;

        //---------------

        GameObject baseObj = null;
        
        //---------------

        if (m_CardAnimeView != null)
        {
            GameObject.Destroy(m_CardAnimeView.gameObject);
            m_CardAnimeView = null;
        }

        baseObj = (GameObject)GameObject.Instantiate(CardNewbieAnimePrefab);
        
        baseObj.transform.parent = TransParent;
        baseObj.transform.localScale = new Vector3(1f, 1f, 1f);
        baseObj.transform.localPosition = Vector3.zero;
        baseObj.transform.localRotation = Quaternion.identity;

        foreach(var tween in baseObj.GetComponentsInChildren<UITweener>(true))
        {
            tween.isNoControllStartTween = true; // 個別のSetActiveでTweenが動きだすのを止める
        }

        //---------------

        m_CardAnimeView = baseObj.GetComponent<AnimationCallback>();
        m_CardAnimeView.SetAnimationCallbackInterface(this);

        //---------------

        Transform trsPattern1 = m_CardAnimeView.transform.Find("CharaN");
        Transform trsPattern2 = m_CardAnimeView.transform.Find("CharaB");

        UITexture tex = trsPattern1.GetComponent<UITexture>();
        // Both textures load the same fileCutin asset and report to OnLoadAssetBundleComplete,
        // where only the first report seen in LOAD_START counts.
        new TextureAssetCallBack(ref tex, _cardData.fileCutin, new TextureAssetCallBack.CallBack(OnLoadAssetBundleComplete));
        tex = trsPattern2.GetComponent<UITexture>();
        new TextureAssetCallBack(ref tex, _cardData.fileCutin, new TextureAssetCallBack.CallBack(OnLoadAssetBundleComplete));

        //---------------

        Transform trsBg = baseObj.transform.FindChild("BgCard");
        UIButtonCustom btnBgCard = trsBg.GetComponent<UIButtonCustom>();
        EventDelegate eventDelegate = new EventDelegate();
        eventDelegate.Set(this, "PressEndAnimation");
        // Background taps go to PressEndAnimation, which ignores them until the clip has ended.
        btnBgCard.onClick.Add(eventDelegate);

        m_CardAnimeView.gameObject.SetActive(false);

        // ストーリー部分
        if (m_StorySceneMain == null)
        {
            baseObj = (GameObject)GameObject.Instantiate(StorySceneViewPrefab);

            baseObj.transform.parent = TransParent;
            baseObj.transform.localScale = new Vector3(1f, 1f, 1f);
            baseObj.transform.localPosition = Vector3.zero;
            baseObj.transform.localRotation = Quaternion.identity;

            m_StorySceneMain = baseObj.GetComponent<StorySceneMain>();
            // Story end reuses StorySceneEnd, the same exit taken when the card has no story.
            m_StorySceneMain.SetSceneEndCallback(StorySceneEnd);
        }

        m_read_story_id = _cardData.storyNewbieMstId;
        if (m_read_story_id == 0)
        {
            Debug.LogError("error: storyNewbieMstId null");
        }
        else
        {
            MonoSingleton<RequestManager>.GetInstance().RequestOrderStartStory(DramaData.STORY_TYPE.NEWBIE, m_read_story_id, false, true, false);
        }
        
        //---------------

        m_StorySceneMain.LoadScriptPreset(DramaData.GetScriptFileName(DramaData.STORY_TYPE.NEWBIE, _cardData.storyNewbieMstId));
        m_StorySceneMain.gameObject.SetActive(false);

        // Marks loading done right away unless a texture callback already has, so CallStartScene
        // does not wait for the textures.
        OnLoadAssetBundleComplete(null);

        SkipButton.SetActive(true);
    }

    /// <summary>
    /// Leaves both animation and story and notifies the interface without the finish-story request
    /// that StorySceneEnd sends.
    /// </summary>
    public void OnClickSkipButton()
    {
        SkipButton.SetActive(false);

        if (m_StorySceneMain != null)
        {
            m_StorySceneMain.gameObject.SetActive(false);
        }

        if (mInterface != null)
        {
            mInterface.OnStorySceneFinish();
        }
        else
        {
            //自身対象前提
            gameObject.SetActive(false);
        }
    }

    public void OnLoadAssetBundleComplete(UITexture _tex)
    {
        //すべて読めた確認
        if (kStatus != STATUS.LOAD_START)
        {
            return;
        }
        kStatus = STATUS.LOAD_FINISH;

        if (bStartOperation)
        {
            //読んでいる間に呼ばれてたら再生する
            OnStartScene();
        }
    }

    public void CallStartScene()
    {
        bStartOperation = true;

        if (kStatus == STATUS.LOAD_FINISH)
        {
            OnStartScene();
        }
    }

    private void OnStartScene()
    {
        kStatus = STATUS.CARD_ANIME;
        m_CardAnimeView.PlayAnim();
    }

    /// <summary>
    /// Reached through the end-of-clip event; it only unlocks PressEndAnimation and does not show
    /// the story by itself.
    /// </summary>
    public void OnAnimationClipFinish(int _animId)
    {
        kStatus = STATUS.CARD_WAIT;
    }

    private void OnFinishAnimation()
    {
    }

    /// <summary>
    /// Taps before the clip ends, or once the story is showing, fail the CARD_WAIT check.
    /// </summary>
    public void PressEndAnimation()
    {
        if (kStatus != STATUS.CARD_WAIT)
        {
            return;
        }

        SkipButton.SetActive(false);

        PressSkipAnimetion();
    }

    /// <summary>
    /// Has no status check of its own, so a direct call switches to the story from any state.
    /// </summary>
    public void PressSkipAnimetion()
    {
        kStatus = STATUS.SCRIPT;
        m_CardAnimeView.gameObject.SetActive(false);

        // スクリプトを開始する
        m_StorySceneMain.gameObject.SetActive(true);

        if (mInterface != null)
        {
            mInterface.OnStorySceneStart();
        }
    }

    public void StorySceneEnd()
    {
        if (m_StorySceneMain != null)
        {
            m_StorySceneMain.gameObject.SetActive(false);
        }

        if (m_read_story_id != 0)
        {
            MonoSingleton<RequestManager>.GetInstance().RequestOrderFinishStory(
                DramaData.STORY_TYPE.NEWBIE, m_read_story_id, false, true, false, IsBadgeUpdate);
        }

        if (mInterface != null)
        {
            mInterface.OnStorySceneFinish();
        }
        else
        {
            //自身対象前提
            gameObject.SetActive(false);
        }

    }




}
