/*
 * Runs a small scripted scene, or mini drama, on top of a message script player. MessageScriptCtrl
 * drives the script, and each named command in it is mapped to one of the OnScriptWork handlers
 * here. The handlers change shared scene state: a background, theatre pieces, cloned characters
 * keyed by number, textures and icons keyed by file name, sprites keyed by name plus depth, and
 * which label receives typed text. Setting must run before SetWork or Skip, because it resolves
 * the child objects and creates the hashtables the handlers use. Each frame, Update advances the
 * script unless a fade, a tap wait or a character tween is pending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MiniDramaScriptWork : MonoBehaviour {
    /// <summary>
    /// Created and loaded with command handlers on the first Setting call only; later Settings
    /// reuse it and only reset its target label.
    /// </summary>
    private MessageScriptCtrl m_msgScriptCtrl = null;
    /// <summary>
    /// The background image found on the first Setting; every later Setting puts it back, undoing
    /// earlier bgChange commands.
    /// </summary>
    private Texture m_bgTexDefault = null;

    private UILabel m_commonLabel = null;
    private string m_message = string.Empty;
    private string m_dispMessage = string.Empty;
    private GameObject m_goCursor;
    private int m_mesDispLoc = 0;
    private float m_mesDispTime = 0.0f;

    private SDCharaCtrl m_charaBase = null;
    private float m_waitMsg = 0.0f;
    private EventDelegate m_callback = null;
    /// <summary>
    /// Handed to SetDispTime once, on the first Setting call; changing it afterwards has no effect
    /// on a player that already exists.
    /// </summary>
    public float m_mesDispTimeSetting = 0.05f;

    private TweenAlpha m_fadeTween = null;
    /// <summary>
    /// True from the start of a fadeIn or fadeOut until its finish callback runs; while set, Update
    /// returns before checking taps or advancing the script.
    /// </summary>
    private bool m_isFade = false;

    // chara
    private GameObject m_characterBase = null;
    /// <summary>
    /// Maps a script character number to its CharaObjCtrl; it is replaced by a new table on each
    /// Setting call.
    /// </summary>
    private Hashtable m_charaHash = null;
    /// <summary>
    /// Target of commands that take no character number (charaPos, charaMove, charaDepth,
    /// charaFace); set by chara, charaJump and charaAssertion.
    /// </summary>
    private CharaObjCtrl m_currentChara = null; 
    private int m_charaNo = -1;
    /// <summary>
    /// Base panel depth for every cloned character; charaDepth adds its argument to this, so with
    /// 10 and an argument of 3 the panel depth becomes 13.
    /// </summary>
    public int basicCharaDepth = 10;

    /// <summary>
    /// Set by waitTap and cleared by a mouse button 0 press in Update, or by Skip or SetWork; while
    /// set, the script does not advance.
    /// </summary>
    private bool m_isTapWait = false;
    /// <summary>
    /// Set by charaMove, charaJump and charaAssertion, and cleared when any group 0 tween reports
    /// finished, or by Skip.
    /// </summary>
    private bool m_isTweenWait = false;

    // tex
    private Transform m_texBaseBack = null;
    private Transform m_texBaseFront = null;
    /// <summary>
    /// Keyed by file name and shared by the texture and icon commands, so a texBack and an
    /// iconFront using the same file name resolve to the same instance.
    /// </summary>
    private Hashtable m_texHash = null;
    private GameObject m_currentTex = null;

    // spr
    private Transform m_sprBaseBack = null;
    private Transform m_sprBaseFront = null;
    /// <summary>
    /// Keyed by the sprite name with the depth argument appended as text, so a name of "star" with
    /// depth 2 gives the key "star2".
    /// </summary>
    private Hashtable m_sprHash = null;
    private GameObject m_currentSpr = null;

    // Common
    private TweenAlpha m_commonTween = null;

    private Transform m_iconBaseBack = null;
    private Transform m_iconBaseFront = null;
    /// <summary>
    /// Guards the one-time lookups and handler registration in Setting, so that a second call only
    /// resets state.
    /// </summary>
    private bool m_isSetting = false;

    private Transform m_theatreBase = null;

    /// <summary>
    /// The ten chair sprites under the theatre, in index order; it is filled once and later passed
    /// by reference to the chair atlas loader.
    /// </summary>
    private ArrayList m_chairList = null;


    /// <summary>
    /// Holds the components of one cloned character: its root, its model controller and panel, and
    /// its speech balloon with the name and message labels.
    /// </summary>
    private class CharaObjCtrl {
        // ベースの親
        public Transform baseTr = null;
        public SDCharaCtrl charaCtrl = null;
        public UIPanel charaPanel = null;

        // メッセージの親
        public UIPanel msgPanel = null;
        public TweenScale msgTween = null;

        public UILabel nameLabel = null;
        public UILabel msgLabel = null;
    }

    /// <summary>
    /// The first call caches scene children and maps every script command name to its handler;
    /// every call, including the first, then resets the background, hides all theatre pieces and
    /// starts empty character, texture and sprite tables. Objects cloned before this call are not
    /// destroyed here; Reset does that, so Reset should come first when reusing the scene.
    /// </summary>
    public void Setting() {
        if(!m_isSetting) {
            m_bgTexDefault = base.transform.SafeFind("BgPanel/BgTex").GetSafeComponent<UITexture>().mainTexture;
            m_fadeTween = base.transform.SafeFind("CoverPanel/CoverSpr").GetSafeComponent<TweenAlpha>();

            m_commonTween = base.transform.SafeFind("CommonPanel/CommonMsgBase").GetSafeComponent<TweenAlpha>();
            m_commonLabel = m_commonTween.transform.SafeFind("CommonMsgLabel").GetSafeComponent<UILabel>();

            m_characterBase = base.transform.SafeFind("CharaPanel/CharacterBase").gameObject;

            m_texBaseBack = base.transform.SafeFind("BgPanel/TexBase");
            m_texBaseFront = base.transform.SafeFind("CommonPanel/TexBase");

            m_iconBaseBack = base.transform.SafeFind("BgPanel/IconBase");
            m_iconBaseFront = base.transform.SafeFind("CommonPanel/IconBase");



            m_sprBaseBack = base.transform.SafeFind("BgPanel/SprBase");
            m_sprBaseFront = base.transform.SafeFind("CommonPanel/SprBase");

            m_theatreBase = base.transform.SafeFind("BgPanel/TheatreBase");

            int i = 0;
            m_chairList = new ArrayList();
            // Collects chair_0 through chair_9; OnFinishedLoadTheatreChair later indexes this list
            // with the same count of 10.
            for (i = 0; i < 10; ++i) {
                m_chairList.Add(m_theatreBase.SafeFind("Chair/chair_" + i).GetSafeComponent<UISprite>());
            }

            m_msgScriptCtrl = new MessageScriptCtrl();
            m_msgScriptCtrl.SetDispTime(m_mesDispTimeSetting);
            m_msgScriptCtrl.SetTargetLabel(m_commonLabel);
            // Each registration pairs a command name in the script with a handler that receives
            // the command's parsed arguments as a list of objects; handlers cast each entry to an
            // int or string by position.
            m_msgScriptCtrl.SetScriptWork("fadeIn", OnScriptWorkFadeIn);
            m_msgScriptCtrl.SetScriptWork("fadeOut", OnScriptWorkFadeOut);

            m_msgScriptCtrl.SetScriptWork("br", OnScriptWorkBR);

            m_msgScriptCtrl.SetScriptWork("color", OnScriptWorkColor);
            m_msgScriptCtrl.SetScriptWork("white", OnScriptWorkColorWhite);
            m_msgScriptCtrl.SetScriptWork("black", OnScriptWorkColorBlack);
            m_msgScriptCtrl.SetScriptWork("gray", OnScriptWorkColorGray);
            m_msgScriptCtrl.SetScriptWork("red", OnScriptWorkColorRed);
            m_msgScriptCtrl.SetScriptWork("green", OnScriptWorkColorGreen);
            m_msgScriptCtrl.SetScriptWork("blue", OnScriptWorkColorBlue);
            m_msgScriptCtrl.SetScriptWork("yellow", OnScriptWorkColorYellow);

            m_msgScriptCtrl.SetScriptWork("bgChange", OnScriptWorkBgChange);

            // 劇場比較
            m_msgScriptCtrl.SetScriptWork("theatreStage", OnScriptWorkTheatreStage);
            m_msgScriptCtrl.SetScriptWork("theatreFloor", OnScriptWorkTheatreFloor);
            m_msgScriptCtrl.SetScriptWork("theatreWallL", OnScriptWorkTheatreWallL);
            m_msgScriptCtrl.SetScriptWork("theatreWallR", OnScriptWorkTheatreWallR);
            m_msgScriptCtrl.SetScriptWork("theatreChair", OnScriptWorkTheatreChair);
            m_msgScriptCtrl.SetScriptWork("theatreInterior", OnScriptWorkTheatreInterior);

            m_msgScriptCtrl.SetScriptWork("chara", OnScriptWorkChara);
            m_msgScriptCtrl.SetScriptWork("charaFlip", OnScriptWorkCharaFlip);
            m_msgScriptCtrl.SetScriptWork("charaPos", OnScriptWorkCharaPos);
            m_msgScriptCtrl.SetScriptWork("charaMove", OnScriptWorkCharaMove);
            m_msgScriptCtrl.SetScriptWork("charaDepth", OnScriptWorkCharaDepth);
            m_msgScriptCtrl.SetScriptWork("charaJump", OnScriptWorkCharaJump);
            m_msgScriptCtrl.SetScriptWork("charaAssertion", OnScriptWorkCharaAssertion);
            m_msgScriptCtrl.SetScriptWork("charaEnable", OnScriptWorkCharaEnable);
            m_msgScriptCtrl.SetScriptWork("charaFace", OnScriptWorkCharaFace);
            m_msgScriptCtrl.SetScriptWork("charaMsgOpen", OnScriptWorkCharaMsgOpen);
            m_msgScriptCtrl.SetScriptWork("charaMsgClose", OnScriptWorkCharaMsgClose);

            m_msgScriptCtrl.SetScriptWork("currentLabel", OnScriptWorkCurrentLabel);

            m_msgScriptCtrl.SetScriptWork("texBack", OnScriptWorkTexBack);
            m_msgScriptCtrl.SetScriptWork("texFront", OnScriptWorkTexFront);
            m_msgScriptCtrl.SetScriptWork("iconBack", OnScriptWorkIconBack);
            m_msgScriptCtrl.SetScriptWork("iconFront", OnScriptWorkIconFront);

            m_msgScriptCtrl.SetScriptWork("texScale", OnScriptWorkTexScale);
            m_msgScriptCtrl.SetScriptWork("texPos", OnScriptWorkTexPos);
            m_msgScriptCtrl.SetScriptWork("texDepth", OnScriptWorkTexDepth);
            m_msgScriptCtrl.SetScriptWork("texColor", OnScriptWorkTexColor);
            m_msgScriptCtrl.SetScriptWork("texDelete", OnScriptWorkTexDelete);

            m_msgScriptCtrl.SetScriptWork("sprBack", OnScriptWorkSprBack);
            m_msgScriptCtrl.SetScriptWork("sprFront", OnScriptWorkSprFront);
            m_msgScriptCtrl.SetScriptWork("sprSize", OnScriptWorkSprSize);
            m_msgScriptCtrl.SetScriptWork("sprScale", OnScriptWorkSprScale);
            m_msgScriptCtrl.SetScriptWork("sprPos", OnScriptWorkSprPos);
            m_msgScriptCtrl.SetScriptWork("sprDepth", OnScriptWorkSprDepth);
            m_msgScriptCtrl.SetScriptWork("sprColor", OnScriptWorkSprColor);
            m_msgScriptCtrl.SetScriptWork("sprDelete", OnScriptWorkSprDelete);

            m_msgScriptCtrl.SetScriptWork("commonMsgOpen", OnScriptWorkCommonMsgOpen);
            m_msgScriptCtrl.SetScriptWork("commonMsgClose", OnScriptWorkCommonMsgClose);

            m_msgScriptCtrl.SetScriptWork("wait", OnScriptWorkWait);
            m_msgScriptCtrl.SetScriptWork("waitTap", OnScriptWorkWaitTap);
            m_msgScriptCtrl.SetScriptWork("voice", OnScriptWorkVoice);
            m_msgScriptCtrl.SetScriptWork("se", OnScriptWorkSE);
            m_msgScriptCtrl.SetScriptWork("bgm", OnScriptWorkBGM);
        }


        m_isSetting = true;
        // 値の初期化
        base.transform.SafeFind("BgPanel/BgTex").GetSafeComponent<UITexture>().mainTexture = m_bgTexDefault;
        m_theatreBase.SafeFind("Theatre/Floor").gameObject.SetActive(false);
        m_theatreBase.SafeFind("Theatre/Stage").gameObject.SetActive(false);
        m_theatreBase.SafeFind("Theatre/WallL").gameObject.SetActive(false);
        m_theatreBase.SafeFind("Theatre/WallR").gameObject.SetActive(false);
        // Hides Avator_0 through Avator_11, the twelve slots that theatreInterior addresses with
        // its 1-based index.
        for (int i = 0; i < 12; ++i) {
            m_theatreBase.SafeFind("Avator/Avator_" + i).gameObject.SetActive(false);
        }

        for (int i = 0; i < 10; ++i) {
            m_theatreBase.SafeFind("Chair/chair_" + i).gameObject.SetActive(false);
        }

        // The theatre root stays hidden until any theatre command turns it on again.
        m_theatreBase.gameObject.SetActive(false);

        m_charaHash = new Hashtable();
        m_currentChara = null;
        m_isTapWait = false;

        m_texHash = new Hashtable();
        m_currentTex = null;

        m_sprHash = new Hashtable();
        m_currentSpr = null;

        // Sends text to the common message label again, in case an earlier run left a character
        // balloon as the target.
        m_msgScriptCtrl.SetTargetLabel(m_commonLabel);
    }

    /// <summary>
    /// Destroys every character, texture and sprite clone recorded in the tables and hides the
    /// common message box by resetting its fade and making its sprite fully transparent. The tables
    /// keep their entries until Setting replaces them, so call Setting again before running more
    /// script.
    /// </summary>
    public void Reset() {
        if (m_charaHash.Count > 0) {
            foreach (DictionaryEntry entry in m_charaHash) {
                CharaObjCtrl work = (CharaObjCtrl)entry.Value;
                UnityEngine.GameObject.Destroy(work.baseTr.gameObject);
            }
        }

        if (m_texHash.Count > 0) {
            foreach (DictionaryEntry entry in m_texHash) {
                UnityEngine.GameObject.Destroy((GameObject)entry.Value);
            }
        }

        if (m_sprHash.Count > 0) {
            foreach (DictionaryEntry entry in m_sprHash) {
                UnityEngine.GameObject.Destroy((GameObject)entry.Value);
            }
        }

        // アルファの
        m_commonTween.ResetToBeginning();
        // Alpha 0 hides the common box even though ResetToBeginning alone may leave the sprite at
        // its last shown color.
        m_commonTween.transform.GetSafeComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
    }

    /// <summary>
    /// Replaces the running script with msg_ and clears both the tap and tween waits, so Update
    /// resumes at once; a fade in progress still holds Update until it finishes.
    /// </summary>
    public void Skip(string msg_) {
        m_isTapWait = false;
        m_isTweenWait = false;

        // Handed to the player before the component is enabled, so the first Update reads the new
        // script.
        m_msgScriptCtrl.SetMessage(msg_);

        base.enabled = true;
    }

    public void SetDispFinishCallback(EventDelegate.Callback cb_) {
        m_msgScriptCtrl.SetFinishCallback(cb_);
    }

    /// <summary>
    /// Starts msg_ as a new script; unlike Skip it clears only the tap wait, so a character tween
    /// still in flight keeps Update waiting until it finishes.
    /// </summary>
    public void SetWork(string msg_) {
        Debug.Log(msg_);
        m_msgScriptCtrl.SetMessage(msg_);
        m_isTapWait = false;
        base.enabled = true;
    }

    /// <summary>
    /// Plays a fresh copy of the cover tween forward, copying its from, to, duration and curve, so
    /// the configured cover component is left as a template. Group 1 lets OnFinishedFadeIn find and
    /// destroy this copy.
    /// </summary>
    private bool OnScriptWorkFadeIn(List<object> valueList_) {
        TweenAlpha work = m_fadeTween.gameObject.AddComponent<TweenAlpha>();

        work.from = m_fadeTween.from;
        work.to = m_fadeTween.to;
        work.duration = m_fadeTween.duration;
        work.animationCurve = m_fadeTween.animationCurve;
        EventDelegate.Set(work.onFinished, OnFinishedFadeIn);
        work.tweenGroup = 1;

        work.PlayForward();
        m_isFade = true;

        // Returns false while fadeOut returns true; the player alone decides what the value means.
        return false;
    }

    /// <summary>
    /// Same as fadeIn but with from and to swapped, so the cover alpha runs in the opposite
    /// direction.
    /// </summary>
    private bool OnScriptWorkFadeOut(List<object> valueList_) {
        TweenAlpha work = m_fadeTween.gameObject.AddComponent<TweenAlpha>();

        work.from = m_fadeTween.to;
        work.to = m_fadeTween.from;
        work.duration = m_fadeTween.duration;
        work.animationCurve = m_fadeTween.animationCurve;
        EventDelegate.Set(work.onFinished, OnFinishedFadeOut);
        work.tweenGroup = 1;
        work.PlayForward();
        m_isFade = true;

        return true;
    }


    /// <summary>
    /// Puts a line break straight into the text shown so far instead of waiting for typed
    /// characters.
    /// </summary>
    private bool OnScriptWorkBR(List<object> valueList_) {
        m_msgScriptCtrl.AddDispMessage("\n");

        return false;
    }

    /// <summary>
    /// Writes the first argument inside square brackets, producing an inline color tag that the
    /// NGUI label reads when it renders, so a value of 00FF00 becomes [00FF00].
    /// </summary>
    private bool OnScriptWorkColor(List<object> valueList_) {
        string color = (string)valueList_[0];

        m_msgScriptCtrl.AddDispMessage("[" + color + "]");
        return false;
    }

    /// <summary>
    /// Each fixed color command writes a preset tag the same way the color command does.
    /// </summary>
    private bool OnScriptWorkColorWhite(List<object> valueList_) {
        m_msgScriptCtrl.AddDispMessage("[FFFFFF]");

        return false;
    }

    private bool OnScriptWorkColorBlack(List<object> valueList_) {
        m_msgScriptCtrl.AddDispMessage("[000000]");

        return false;
    }

    private bool OnScriptWorkColorGray(List<object> valueList_) {
        m_msgScriptCtrl.AddDispMessage("[969696]");

        return false;
    }

    private bool OnScriptWorkColorRed(List<object> valueList_) {
        m_msgScriptCtrl.AddDispMessage("[FA5064]");

        return false;
    }

    private bool OnScriptWorkColorGreen(List<object> valueList_) {
        m_msgScriptCtrl.AddDispMessage("[14C800]");

        return false;
    }

    private bool OnScriptWorkColorBlue(List<object> valueList_) {
        m_msgScriptCtrl.AddDispMessage("[00AFFF]");

        return false;
    }

    private bool OnScriptWorkColorYellow(List<object> valueList_) {
        m_msgScriptCtrl.AddDispMessage("[EBEB00]");

        return false;
    }

    /// <summary>
    /// The TextureAssetCallBack object is not kept; the code relies on it loading the named image
    /// into the background UITexture on its own, with no finish callback.
    /// </summary>
    private bool OnScriptWorkBgChange(List<object> valueList_) {
        // 背景の変更
        string tex = (string)valueList_[0];
        UITexture uiTex = base.transform.SafeFind("BgPanel/BgTex").GetSafeComponent<UITexture>();

        // テクスチャに画像を合わせる
        TextureAssetCallBack uiTexSize = new TextureAssetCallBack(ref uiTex, tex, null);

        return false;
    }

    /// <summary>
    /// Each theatre command turns the theatre root on if needed, then loads its image into one
    /// fixed piece; OnFinishedLoadTheatre shows that piece once the image has arrived, since
    /// Setting left it hidden.
    /// </summary>
    private bool OnScriptWorkTheatreStage(List<object> valueList_) {
        string tex = (string)valueList_[0];

        if (!m_theatreBase.gameObject.activeSelf) {
            m_theatreBase.gameObject.SetActive(true);
        }

        // テクスチャに画像を合わせる
        UITexture uiTex = m_theatreBase.SafeFind("Theatre/Stage").GetSafeComponent<UITexture>();
        TextureAssetCallBack uiTexSize = new TextureAssetCallBack(ref uiTex, tex, OnFinishedLoadTheatre);

        return false;
    }

    private bool OnScriptWorkTheatreFloor(List<object> valueList_) {
        string tex = (string)valueList_[0];

        if (!m_theatreBase.gameObject.activeSelf) {
            m_theatreBase.gameObject.SetActive(true);
        }

        // テクスチャに画像を合わせる
        UITexture uiTex = m_theatreBase.SafeFind("Theatre/Floor").GetSafeComponent<UITexture>();
        TextureAssetCallBack uiTexSize = new TextureAssetCallBack(ref uiTex, tex, OnFinishedLoadTheatre);

        return false;
    }

    private bool OnScriptWorkTheatreWallL(List<object> valueList_) {
        string tex = (string)valueList_[0];

        if (!m_theatreBase.gameObject.activeSelf) {
            m_theatreBase.gameObject.SetActive(true);
        }

        // テクスチャに画像を合わせる
        UITexture uiTex = m_theatreBase.SafeFind("Theatre/WallL").GetSafeComponent<UITexture>();
        TextureAssetCallBack uiTexSize = new TextureAssetCallBack(ref uiTex, tex, OnFinishedLoadTheatre);

        return false;
    }

    private bool OnScriptWorkTheatreWallR(List<object> valueList_) {
        string tex = (string)valueList_[0];

        if (!m_theatreBase.gameObject.activeSelf) {
            m_theatreBase.gameObject.SetActive(true);
        }

        // テクスチャに画像を合わせる
        UITexture uiTex = m_theatreBase.SafeFind("Theatre/WallR").GetSafeComponent<UITexture>();
        TextureAssetCallBack uiTexSize = new TextureAssetCallBack(ref uiTex, tex, OnFinishedLoadTheatre);

        return false;
    }

    /// <summary>
    /// Loads the named atlas for all ten chair sprites at once; the chairs stay hidden until
    /// OnFinishedLoadTheatreChair turns them all on.
    /// </summary>
    private bool OnScriptWorkTheatreChair(List<object> valueList_) {
        string tex = (string)valueList_[0];

        if (!m_theatreBase.gameObject.activeSelf) {
            m_theatreBase.gameObject.SetActive(true);
        }

        // テクスチャに画像を合わせる
        VisitorAtlasAssetCallback assetCB = new VisitorAtlasAssetCallback(ref m_chairList, tex, OnFinishedLoadTheatreChair);

        return false;
    }


    /// <summary>
    /// The first argument is a 1-based slot number and the second an image name; slot 3 becomes
    /// Avator_2. Only slots 1 to 12 match objects that Setting found.
    /// </summary>
    private bool OnScriptWorkTheatreInterior(List<object> valueList_) {
        int i = (int)valueList_[0];
        string tex = (string)valueList_[1];

        i -= 1;
        if (!m_theatreBase.gameObject.activeSelf) {
            m_theatreBase.gameObject.SetActive(true);
        }

        // テクスチャに画像を合わせる
        UITexture uiTex = m_theatreBase.SafeFind("Avator/Avator_" + i).GetSafeComponent<UITexture>();
        TextureAssetCallBack uiTexSize = new TextureAssetCallBack(ref uiTex, tex, OnFinishedLoadTheatre);

        return false;
    }

    // キャラクター作成
    private bool OnScriptWorkChara(List<object> valueList_) {
        m_charaNo = (int)valueList_[0];

        if (m_charaHash.ContainsKey(m_charaNo)) {
            m_currentChara = (CharaObjCtrl)m_charaHash[m_charaNo];
        } else {
            CharaObjCtrl charaObj = new CharaObjCtrl();
            GameObject charaBase = (GameObject)UnityEngine.Object.Instantiate(m_characterBase);
            charaObj.baseTr = charaBase.transform;
            charaObj.charaCtrl = charaBase.transform.SafeFind("CharaActionBase/SDCharaBase").GetSafeComponent<SDCharaCtrl>();
            charaObj.charaPanel = charaObj.charaCtrl.transform.GetSafeComponent<UIPanel>();
            charaObj.charaPanel.depth = basicCharaDepth;

            charaObj.msgPanel = charaBase.transform.SafeFind("MessagePanel").GetSafeComponent<UIPanel>();
            charaObj.msgTween = charaObj.msgPanel.transform.SafeFind("MessageBack").GetSafeComponent<TweenScale>();
            charaObj.msgLabel = charaObj.msgTween.transform.SafeFind("MessageLabel").GetSafeComponent<UILabel>();
            charaObj.nameLabel = charaObj.msgTween.transform.SafeFind("NameLabel").GetSafeComponent<UILabel>();

            m_currentChara = charaObj;
            // Registered before the clone is parented, so later commands that use this number find
            // it in the same script step.
            m_charaHash.Add(m_charaNo, m_currentChara);

            charaBase.transform.parent = m_characterBase.transform.parent;
            charaBase.transform.localPosition = Vector3.zero;
            charaBase.transform.localScale = Vector3.one;

            m_currentChara.charaCtrl.ChangeIdolModel(m_charaNo, false);
            charaBase.SetActive(true);
        }

        return false;
    }

    // キャラクター反転
    private bool OnScriptWorkCharaFlip(List<object> valueList_) {
        int no = (int)valueList_[0];

        if (!m_charaHash.ContainsKey(no)) {
            return false;
        }
        CharaObjCtrl work = (CharaObjCtrl)m_charaHash[no];

        work.charaCtrl.transform.localScale = new Vector3(work.charaCtrl.transform.localScale.x * -1.0f, work.charaCtrl.transform.localScale.y, 0.0f);

        return false;
    }

    // キャラクター移動
    private bool OnScriptWorkCharaPos(List<object> valueList_) {
        if (null == m_currentChara) {
            return false;
        }

        int x = (int)valueList_[0];
        int y = (int)valueList_[1];

        m_currentChara.baseTr.localPosition = new Vector3((float)x, (float)y, 0.0f);

        return false;
    }

    // キャラクター移動
    private bool OnScriptWorkCharaMove(List<object> valueList_) {
        if (null == m_currentChara) {
            return false;
        }

        int x = (int)valueList_[0];
        int y = (int)valueList_[1];
        int time = (int)valueList_[2];

        TweenPosition work = m_currentChara.baseTr.gameObject.AddComponent<TweenPosition>();

        work.from = m_currentChara.baseTr.localPosition;
        work.to = new Vector3((float)x, (float)y, 0.0f);

        EventDelegate.Set(work.onFinished, OnFinishedTween);
        work.duration = time/100.0f;
        work.animationCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1.0f, 1.0f);
        work.PlayForward();

        m_isTweenWait = true;

        return false;
    }

    // キャラクターの深度値を変更。
    private bool OnScriptWorkCharaDepth(List<object> valueList_) {
        if (null == m_currentChara) {
            return false;
        }

        // An offset from basicCharaDepth rather than an absolute depth; repeating the command with
        // the same value gives the same result instead of stacking.
        int depth = (int)valueList_[0];

        m_currentChara.charaPanel.depth = basicCharaDepth + depth;

        return false;
    }

    // キャラクタージャンプ
    private bool OnScriptWorkCharaJump(List<object> valueList_) {
        int no = (int)valueList_[0];

        if (!m_charaHash.ContainsKey(no)) {
            return false;
        }
        CharaObjCtrl work = (CharaObjCtrl)m_charaHash[no];


		TweenPosition[] tweens = work.baseTr.GetComponents<TweenPosition>();

		foreach( TweenPosition work2 in tweens ){

			if (work2.tweenGroup != 1) {
				continue;
			}

            GameObject obj = work.baseTr.SafeFind("CharaActionBase").gameObject;
            TweenPosition tween = obj.AddComponent<TweenPosition>();
            tween.from = obj.transform.localPosition;
            tween.to = obj.transform.localPosition + work2.to;
            tween.animationCurve = work2.animationCurve;
            tween.duration = work2.duration;
            // Group 0 marks the copy for OnFinishedTween to destroy, while the group 1 template on
            // the root stays for later jumps.
            tween.tweenGroup = 0;

            EventDelegate.Set(tween.onFinished, OnFinishedTween);
            tween.PlayForward();
			break;
		}

        // The character named by the command becomes current even when it was not current before.
        m_currentChara = work;
        m_isTweenWait = true;
        return false;
    }

    // キャラクターの揺れ
    private bool OnScriptWorkCharaAssertion(List<object> valueList_) {
        int no = (int)valueList_[0];

        if (!m_charaHash.ContainsKey(no)) {
            return false;
        }
        CharaObjCtrl work = (CharaObjCtrl)m_charaHash[no];


		TweenPosition[] tweens = work.baseTr.GetComponents<TweenPosition>();

		foreach( TweenPosition work2 in tweens ){

			if (work2.tweenGroup != 2) {
				continue;
			}

            GameObject obj = work.baseTr.SafeFind("CharaActionBase").gameObject;
            
            TweenPosition tween = obj.AddComponent<TweenPosition>();
            tween.from = obj.transform.localPosition;
            tween.to = obj.transform.localPosition + work2.to;
            tween.animationCurve = work2.animationCurve;
            tween.duration = work2.duration;
            tween.tweenGroup = 0;

            EventDelegate.Set(tween.onFinished, OnFinishedTween);
            tween.PlayForward();
			break;
		}

        m_currentChara = work;
        m_isTweenWait = true;
        return false;
    }

    // キャラクターの表示 非表示
    private bool OnScriptWorkCharaEnable(List<object> valueList_) {
        int no = (int)valueList_[0];
        int enable = (int)valueList_[1];

        if (!m_charaHash.ContainsKey(no)) {
            return false;
        }
        CharaObjCtrl work = (CharaObjCtrl)m_charaHash[no];

        work.baseTr.gameObject.SetActive((1 == enable) ? true : false);


        return false;
    }

    // キャラクター差分
    private bool OnScriptWorkCharaFace(List<object> valueList_) {
        if (null == m_currentChara) {
            return false;
        }
        SDCharaCtrl.FACE_TYPE idolFace = (SDCharaCtrl.FACE_TYPE)(int)valueList_[0];
        m_currentChara.charaCtrl.ChangeFace(idolFace);

        return false;
    }

    // キャラクター台詞開く
    private bool OnScriptWorkCharaMsgOpen(List<object> valueList_) {
        int no = (int)valueList_[0];

        if (!m_charaHash.ContainsKey(no)) {
            return false;
        }
        CharaObjCtrl work = (CharaObjCtrl)m_charaHash[no];

        work.nameLabel.text = Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile((CharacterData.ID)no).name;

        work.msgTween.ResetToBeginning();
        work.msgTween.PlayForward();

        m_msgScriptCtrl.SetTargetLabel(work.msgLabel);

        return false;
    }

    // キャラクター台詞閉じる
    private bool OnScriptWorkCharaMsgClose(List<object> valueList_) {
        int no = (int)valueList_[0];

        if (!m_charaHash.ContainsKey(no)) {
            return false;
        }
        CharaObjCtrl work = (CharaObjCtrl)m_charaHash[no];

        m_msgScriptCtrl.SetTargetLabel(m_commonLabel);

        work.msgTween.PlayReverse();

        return false;
    }

    // 現在表示してるラベル
    private bool OnScriptWorkCurrentLabel(List<object> valueList_) {
        int no = (int)valueList_[0];

        if (no == 0) {
            m_msgScriptCtrl.SetTargetLabel(m_commonLabel);
        } else {
            CharaObjCtrl work = (CharaObjCtrl)m_charaHash[no];

            m_msgScriptCtrl.SetTargetLabel(work.msgLabel);
        }

        return false;
    }

    // テクスチャ奥
    private bool OnScriptWorkTexBack(List<object> valueList_) {
        string file = (string)valueList_[0];

        if (m_texHash.ContainsKey(file)) {
            m_currentTex = (GameObject)m_texHash[file];
        } else {
            GameObject work = (GameObject)UnityEngine.Object.Instantiate(m_texBaseBack.gameObject);

            // 親子関係付け
            work.transform.parent = m_texBaseBack.parent;
            work.transform.localPosition = Vector3.zero;
            work.transform.localScale = Vector3.one;

            // テクスチャに画像を合わせる
            UITexture uiTex = work.transform.SafeFind("AssetTex").GetSafeComponent<UITexture>();
            TextureAssetCallBack uiTexSize = new TextureAssetCallBack(ref uiTex, file, OnFinishedTexAssetLoad);

            // Recorded before loading finishes, so texPos, texScale and the like can target it at
            // once, even before the image has arrived.
            m_texHash.Add(file, work);
            m_currentTex = work;
        }

        return false;
    }

    

    // テクスチャ手前
    private bool OnScriptWorkTexFront(List<object> valueList_) {
        string file = (string)valueList_[0];

        if (m_texHash.ContainsKey(file)) {
            m_currentTex = (GameObject)m_texHash[file];
        } else {
            GameObject work = (GameObject)UnityEngine.Object.Instantiate(m_texBaseFront.gameObject);

            // 親子関係付け
            work.transform.parent = m_texBaseFront.parent;
            work.transform.localPosition = Vector3.zero;
            work.transform.localScale = Vector3.one;

            // テクスチャに画像を合わせる
            UITexture uiTex = work.transform.SafeFind("AssetTex").GetSafeComponent<UITexture>();
            Debug.Log(file);
            TextureAssetCallBack uiTexSize = new TextureAssetCallBack(ref uiTex, file, OnFinishedTexAssetLoad);

            m_texHash.Add(file, work);
            m_currentTex = work;
        }

        return false;
    }

    // アイコン奥
    private bool OnScriptWorkIconBack(List<object> valueList_) {
        string file = (string)valueList_[0];

        if (m_texHash.ContainsKey(file)) {
            m_currentTex = (GameObject)m_texHash[file];
        } else {
            GameObject work = (GameObject)UnityEngine.Object.Instantiate(m_iconBaseBack.gameObject);

            // 親子関係付け
            work.transform.parent = m_texBaseBack.parent;
            work.transform.localPosition = Vector3.zero;
            work.transform.localScale = Vector3.one;

            // テクスチャに画像を合わせる
            UITexture uiTex = work.transform.SafeFind("AssetTex").GetSafeComponent<UITexture>();
            TextureAssetCallBack uiTexSize = new TextureAssetCallBack(ref uiTex, file, OnFinishedTexAssetLoad);

            m_texHash.Add(file, work);
            m_currentTex = work;
        }

        return false;
    }

    // アイコン手前
    private bool OnScriptWorkIconFront(List<object> valueList_) {
        string file = (string)valueList_[0];

        if (m_texHash.ContainsKey(file)) {
            m_currentTex = (GameObject)m_texHash[file];
        } else {
            GameObject work = (GameObject)UnityEngine.Object.Instantiate(m_iconBaseFront.gameObject);

            // 親子関係付け
            work.transform.parent = m_iconBaseFront.parent;
            work.transform.localPosition = Vector3.zero;
            work.transform.localScale = Vector3.one;

            // テクスチャに画像を合わせる
            UITexture uiTex = work.transform.SafeFind("AssetTex").GetSafeComponent<UITexture>();
            TextureAssetCallBack uiTexSize = new TextureAssetCallBack(ref uiTex, file, OnFinishedTexAssetLoad);

            m_texHash.Add(file, work);
            m_currentTex = work;
        }

        return false;
    }

    // テクスチャサイズ
    private bool OnScriptWorkTexScale(List<object> valueList_) {
        if (null == m_currentTex) {
            return false;
        }

        float x = (float)((int)valueList_[0]) / 100.0f;
        float y = (float)((int)valueList_[1]) / 100.0f;

        GameObject obj = m_currentTex.transform.SafeFind("AssetTex").gameObject;

        obj.transform.localScale = new Vector3(x, y, 1.0f);

        return false;
    }

    // テクスチャ移動
    private bool OnScriptWorkTexPos(List<object> valueList_) {
        if (null == m_currentTex) {
            return false;
        }

        int x = (int)valueList_[0];
        int y = (int)valueList_[1];

        m_currentTex.transform.localPosition = new Vector3(x, y, 0.0f);

        return false;
    }

    // テクスチャの深度値を変更。
    private bool OnScriptWorkTexDepth(List<object> valueList_) {
        if (null == m_currentTex) {
            return false;
        }

        int depth = (int)valueList_[0];

        UITexture uiTex = m_currentTex.transform.SafeFind("AssetTex").GetSafeComponent<UITexture>();
        uiTex.depth = depth;

        return false;
    }

    // テクスチャのカラー
    private bool OnScriptWorkTexColor(List<object> valueList_) {
        if (null == m_currentTex) {
            return false;
        }

        // Four integer channels are handed on in order; how they map to a Color is up to the
        // singleton's Color method.
        int r = (int)valueList_[0];
        int g = (int)valueList_[1];
        int b = (int)valueList_[2];
        int a = (int)valueList_[3];

        UITexture uiTex = m_currentTex.transform.SafeFind("AssetTex").GetSafeComponent<UITexture>();
        // Component range depends on DorviTra.Color, which is not shown.
        uiTex.color = Singleton<DorviTra>.GetInstance().Color(r, g, b, a);

        return false;
    }

    // テクスチャ削除
    private bool OnScriptWorkTexDelete(List<object> valueList_) {
        string file = (string)valueList_[0];

        if (!m_texHash.ContainsKey(file)) {
            return false;
        }

        GameObject obj = (GameObject)m_texHash[file];
        TweenScale tween = obj.transform.GetSafeComponent<TweenScale>();

        EventDelegate.Set(tween.onFinished, OnFinishedTweenDelete);

        tween.PlayReverse();

        m_texHash.Remove(file);

        return false;
    }

    // スプライト奥
    private bool OnScriptWorkSprBack(List<object> valueList_) {
        string name = (string)valueList_[0];
        int depth = (int)valueList_[1];

        if (m_sprHash.ContainsKey(name + depth)) {
            m_currentSpr = (GameObject)m_sprHash[name + depth];
        } else {
            GameObject work = (GameObject)UnityEngine.Object.Instantiate(m_sprBaseBack.gameObject);

            // 親子関係付け
            work.transform.parent = m_texBaseBack.parent;
            work.transform.localPosition = Vector3.zero;
            work.transform.localScale = Vector3.one;

            UISprite commonSpr = work.transform.SafeFind("CommonSpr").GetSafeComponent<UISprite>();
            commonSpr.spriteName = name;

            m_sprHash.Add(name + depth, work);
            m_currentSpr = work;

            m_currentSpr.SetActive(true);
        }

        return false;
    }

    // スプライト手前
    private bool OnScriptWorkSprFront(List<object> valueList_) {
        string name = (string)valueList_[0];
        int depth = (int)valueList_[1];

        if (m_sprHash.ContainsKey(name + depth)) {
            m_currentSpr = (GameObject)m_sprHash[name + depth];
        } else {
            GameObject work = (GameObject)UnityEngine.Object.Instantiate(m_sprBaseFront.gameObject);

            // 親子関係付け
            work.transform.parent = m_sprBaseFront.parent;
            work.transform.localPosition = Vector3.zero;
            work.transform.localScale = Vector3.one;

            UISprite commonSpr = work.transform.SafeFind("CommonSpr").GetSafeComponent<UISprite>();
            commonSpr.spriteName = name;

            m_sprHash.Add(name + depth, work);
            m_currentSpr = work;

            m_currentSpr.SetActive(true);
        }

        return false;
    }

    // スプライトサイズ
    private bool OnScriptWorkSprSize(List<object> valueList_) {
        if (null == m_currentSpr) {
            return false;
        }

        int width = (int)valueList_[0];
        int height = (int)valueList_[1];
        int type = (int)valueList_[2];

        UISprite sprite = m_currentSpr.transform.SafeFind("CommonSpr").GetSafeComponent<UISprite>();
        sprite.width = width;
        sprite.height = height;
        sprite.type = (0 == type) ? UIBasicSprite.Type.Simple : UIBasicSprite.Type.Sliced;

        return true;
    }

    // スプライトスケール
    private bool OnScriptWorkSprScale(List<object> valueList_) {
        if (null == m_currentSpr) {
            return false;
        }

        float x = (float)((int)valueList_[0]) / 100.0f;
        float y = (float)((int)valueList_[1]) / 100.0f;

        GameObject obj = m_currentSpr.transform.SafeFind("CommonSpr").gameObject;

        obj.transform.localScale = new Vector3(x, y, 1.0f);

        return false;
    }

    // スプライト移動
    private bool OnScriptWorkSprPos(List<object> valueList_) {
        if (null == m_currentSpr) {
            return false;
        }

        int x = (int)valueList_[0];
        int y = (int)valueList_[1];

        m_currentSpr.transform.localPosition = new Vector3(x, y, 0.0f);

        return false;
    }

    // スプライトの深度値を変更。
    private bool OnScriptWorkSprDepth(List<object> valueList_) {
        if (null == m_currentSpr) {
            return false;
        }

        int depth = (int)valueList_[0];

        UISprite uiSpr = m_currentSpr.transform.SafeFind("CommonSpr").GetSafeComponent<UISprite>();
        uiSpr.depth = depth;

        return false;
    }

    // スプライトのカラー
    private bool OnScriptWorkSprColor(List<object> valueList_) {
        if (null == m_currentSpr) {
            return false;
        }

        int r = (int)valueList_[0];
        int g = (int)valueList_[1];
        int b = (int)valueList_[2];
        int a = (int)valueList_[3];

        UISprite uiSpr = m_currentSpr.transform.SafeFind("CommonSpr").GetSafeComponent<UISprite>();
        uiSpr.color = Singleton<DorviTra>.GetInstance().Color(r, g, b, a);

        return false;
    }

    // スプライト削除
    private bool OnScriptWorkSprDelete(List<object> valueList_) {
        string name = (string)valueList_[0];
        int depth = (int)valueList_[1];

        if (!m_sprHash.ContainsKey(name + depth)) {
            return false;
        }

        GameObject obj = (GameObject)m_sprHash[name+depth];
        TweenScale tween = obj.transform.GetSafeComponent<TweenScale>();

        EventDelegate.Set(tween.onFinished, OnFinishedTweenDelete);

        tween.PlayReverse();

        m_sprHash.Remove(name + depth);

        return false;
    }

    // 共通台詞開く
    private bool OnScriptWorkCommonMsgOpen(List<object> valueList_) {
        m_msgScriptCtrl.SetTargetLabel(m_commonLabel);

        m_commonTween.ResetToBeginning();
        m_commonTween.PlayForward();

        return false;
    }

    // 共通台詞閉じる
    private bool OnScriptWorkCommonMsgClose(List<object> valueList_) {
        m_commonTween.PlayReverse();

        return false;
    }

    // 待機
    private bool OnScriptWorkWait(List<object> valueList_) {
        float waitMsg = (float)((int)valueList_[0])/60.0f;

        m_msgScriptCtrl.SetWait(waitMsg);

        return true;
    }

    // タップ待機
    private bool OnScriptWorkWaitTap(List<object> valueList_) {
        m_isTapWait = true;
        m_msgScriptCtrl.GetTargetLabel().transform.parent.SafeFind("CursorBase").gameObject.SetActive(true);

        return true;
    }

    // ボイス再生
    private bool OnScriptWorkVoice(List<object> valueList_) {
        int chara = (int)valueList_[0];
        int id = (int)valueList_[1];
        Singleton<DORVELIOCmnLib>.GetInstance().PlayVoice(chara, id);
        return false;
    }

    // SE再生
    private bool OnScriptWorkSE(List<object> valueList_) {
        string id = (string)valueList_[0];
        Singleton<DORVELIOCmnLib>.GetInstance().PlaySE(id, AdxSoundManager.CueSheetType.COMMON_SE, false);
        return false;
    }

    // BGM再生
    private bool OnScriptWorkBGM(List<object> valueList_) {
        string id = (string)valueList_[0];
        Singleton<DORVELIOCmnLib>.GetInstance().PlayBGM(id);
        return false;
    }

    // テクスチャ画像が読み込まれた
    private void OnFinishedTexAssetLoad(UITexture tex_) {
        tex_.width = tex_.mainTexture.width;
        tex_.height = tex_.mainTexture.height;
        tex_.transform.parent.gameObject.SetActive(true);
    }

    // アルファフェードインの終了
    public void OnFinishedFadeIn() {
        TweenAlpha[] tweens = m_fadeTween.transform.GetComponents<TweenAlpha>();
        foreach(TweenAlpha tween in tweens) {
            if (tween.tweenGroup == 1) {
                Destroy(tween);
            }
        }

        m_isFade = false;
    }

    // アルファフェードアウトの終了
    public void OnFinishedFadeOut() {
        TweenAlpha[] tweens = m_fadeTween.transform.GetComponents<TweenAlpha>();
        foreach (TweenAlpha tween in tweens) {
            if (tween.tweenGroup == 1) {
                Destroy(tween);
            }
        }

        m_isFade = false;
    }

    // TweenFinish
    private void OnFinishedTween() {
        
        m_isTweenWait = false;
        TweenPosition[] tweens = UITweener.current.GetComponents<TweenPosition>();
        foreach (TweenPosition tween in tweens) {
            if (tween.tweenGroup == 0) {
                Destroy(tween);
            }
        }

        TweenRotation[] tweens2 = UITweener.current.GetComponents<TweenRotation>();
        foreach (TweenRotation tween in tweens2) {
            if (tween.tweenGroup == 0) {
                Destroy(tween);
            }
        }

        TweenScale[] tweens3 = UITweener.current.GetComponents<TweenScale>();
        foreach (TweenScale tween in tweens3) {
            if (tween.tweenGroup == 0) {
                Destroy(tween);
            }
        }
    }

    // Finish
    private void OnFinishedTweenDelete() {
        Destroy(UITweener.current.gameObject);
    }

    // テクスチャ画像が読み込まれた
    private void OnFinishedLoadTheatre(UITexture tex_) {
        tex_.gameObject.SetActive(true);
    }

    // 椅子の画像が読み込まれた
    private void OnFinishedLoadTheatreChair() {
        for (int i = 0; i < 10; ++i) {
            (m_chairList[i] as UISprite).gameObject.SetActive(true);
        }
    }

    // Update
    void Update() {
        if (m_isFade) {
            return;
        }

        if (m_isTapWait) {
            if (Input.GetMouseButtonDown(0)) {

                m_isTapWait = false;
                m_msgScriptCtrl.GetTargetLabel().transform.parent.SafeFind("CursorBase").gameObject.SetActive(false);
            }
            return;
        }

        if(m_isTweenWait) {
            return;
        }
        m_msgScriptCtrl.UpdateMessageScript();
    }
}
