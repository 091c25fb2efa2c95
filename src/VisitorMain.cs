/*
 * Controls one theater visitor: its look, its animations, the fruit it grows, and the friend menu
 * reached from its name. Setting must run first, because it caches the sprite, animation, tween,
 * collider and star-effect references that the later calls use. The fruit cycle runs
 * CheckBearFruit, then BearFruit, then CallHit, then ExecVisitorAction, then
 * OnTweenListActionFinish. Along this path m_isRare, m_fruitType and m_baseTime carry state:
 * BearFruit disables the visitor's collider and sets rarity, and the final callback restarts the
 * timer and restores the collider. Name taps switch the menu into a user-check mode, and the
 * dialog callbacks here switch it back.
 */
using System;
using UnityEngine;

public class VisitorMain : MonoBehaviour
{
    /// <summary>
    /// Values A to C index visitorTypeName; MAX is only the exclusive upper bound for the random
    /// pick in Setting.
    /// </summary>
    public enum VISITOR_TYPE
    {
        A,
        B,
        C,

        MAX,
    }
    private VISITOR_TYPE visitorType;

    /// <summary>
    /// Indexes visitorDireName and chooses the local position applied in Setting.
    /// </summary>
    public enum VISITOR_DIRE
    {
        ANGLE,
        BACK,

        MAX,
    }
    public VISITOR_DIRE visitorDire;

    /// <summary>
    /// Replaced by SetVisitorData, but the friendData of the first data assigned is carried over
    /// into each replacement.
    /// </summary>
    private VisitorData m_data;

    private FruitMain.FRUIT_TYPE m_fruitType;
    /// <summary>
    /// Elapsed-seconds value captured when the fruit cycle restarts; CheckBearFruit measures growth
    /// time from it.
    /// </summary>
    private int m_baseTime;
    private FruitMain m_fruit;
    private VisitorAction m_visitorAction;
    private Transform m_effectAula;
    private bool m_isRare;
    private UISprite m_spr;
    private EffectFruitStarCtrl m_effectFruitStarCtrl;
    /// <summary>
    /// Taken from the part after the first underscore of the object name, so "Visitor_3" gives 3.
    /// </summary>
    private int m_no;
    private UILabel m_name;
    public class FriendMsgData
    {
        public string name;
        public string msg;

        public FriendMsgData(string name_, string msg_)
        {
            name = name_;
            msg = msg_;
        }
    }
    private FriendMsgData m_friendData;
    private bool m_isFriend;
    private NGUISpriteAnimation m_animCtrl;
    private TweenScale m_hitExecTween;
    private TweenScale m_hitIdleTween;
    private TweenScale m_popFruitTween;
    private Transform m_popEffectFruit;
    private BoxCollider2D m_collider;
    private TweenRotation m_tweenTouchAction;
    /// <summary>
    /// Nullable because no sound exists until CallHit; ExecVisitorAction stops it only when one was
    /// recorded.
    /// </summary>
    private CriAtomExPlayback? m_playSeCtrl;


    /// <summary>
    /// Order must match VISITOR_TYPE, because the enum value is used directly as the index.
    /// </summary>
    static private readonly string[] visitorTypeName =
    {
        "a", "b", "c",
    };

    static private readonly string[] visitorDireName =
    {
        "angle", "back",
    };

    /// <summary>
    /// Only the entries before IDOL_ACTION_MAX are direction-specific animations; SPIN shares that
    /// value (4), so it indexes "spin" and is named without a direction.
    /// </summary>
    public enum VISITOR_ANIM
    {
        IDLE,
        TURN,
        SMILE,
        GET,

        //以上はアニメーション

        IDOL_ACTION_MAX,
        SPIN = IDOL_ACTION_MAX,
        MAX,
    }

    static private readonly string[] visitorAnimName =
    {
        "idle", "turn", "smile", "get", "spin",
    };


    /// <summary>
    /// Builds the clip name from type, direction and animation; for example type B, BACK and SMILE
    /// give "b_back_smile", while SPIN (equal to IDOL_ACTION_MAX) for type C gives "c_spin".
    /// </summary>
    public void PlayAnimation( VISITOR_ANIM anim_, EventDelegate.Callback callback_ = null )
    {
        string animName;
        if( anim_ == VISITOR_ANIM.IDOL_ACTION_MAX ) {
            animName = visitorTypeName[(int)visitorType] + "_" + visitorAnimName[(int)anim_];
        } else {
            animName = visitorTypeName[(int)visitorType] + "_" + visitorDireName[(int)visitorDire] + "_" + visitorAnimName[(int)anim_];
        }

        m_animCtrl.PlayAnimation(animName, callback_);
    }

    /// <summary>
    /// Builds the same name as PlayAnimation and differs only in calling PlayAnimationStrong on the
    /// animation component.
    /// </summary>
    public void PlayAnimationStrong( VISITOR_ANIM anim_, EventDelegate.Callback callback_ = null )
    {
        string animName;
        if( anim_ == VISITOR_ANIM.IDOL_ACTION_MAX ) {
            animName = visitorTypeName[(int)visitorType] + "_" + visitorAnimName[(int)anim_];
        } else {
            animName = visitorTypeName[(int)visitorType] + "_" + visitorDireName[(int)visitorDire] + "_" + visitorAnimName[(int)anim_];
        }

        m_animCtrl.PlayAnimationStrong(animName, callback_);
    }

    void SpriteChange(VISITOR_ANIM anim_)
    {
        PlayAnimation(anim_, null);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="data_"></param>
    public void Setting(VisitorData data_)
    {
        // Runs before anything reads m_data, because every later step in this method depends on
        // it.
        SetVisitorData(data_);

        // With no main menu and no tutorial menu, the visitor at index 1 is turned into a
        // friend-style visitor showing the local player's own name and comment.
        if (Singleton<TheaterComponent>.GetInstance().menuCtrl == null && Singleton<TheaterComponent>.GetInstance().tutorialMenuCtrl == null && m_data.index == 1)
        {
            m_data.visitorType = VisitorData.VISITOR_TYPE.FRIEND;
            m_data.friendData.name = Singleton<UserStatus>.GetInstance().playerBasic.name;
            m_data.friendData.comment = Singleton<UserStatus>.GetInstance().playerBasic.comment;
        }

        // 位置
        if( visitorDire == VISITOR_DIRE.ANGLE ) {
            base.transform.localPosition = new Vector3(20f, 33f, 0f);
        } else if( visitorDire == VISITOR_DIRE.BACK ) {
            base.transform.localPosition = new Vector3(0f, 30f, 0f);
        }

        m_spr = gameObject.GetSafeComponent<UISprite>();
        m_animCtrl = gameObject.GetSafeComponent<NGUISpriteAnimation>();
        // Data of type NONE gets a random look (the int Range returns 0, 1 or 2); any other type
        // always uses look A, and an empty name becomes "UID:" plus the user id, for example
        // "UID:42".
        if( m_data.visitorType == VisitorData.VISITOR_TYPE.NONE ) {
            visitorType = (VISITOR_TYPE)UnityEngine.Random.Range(0, ((int)VISITOR_TYPE.MAX));
        } else {
            visitorType = VISITOR_TYPE.A;
            if (m_data.name == string.Empty)
            {
                m_data.name = "UID:" + data_.userId.ToString();
            }
        }
        // Needs m_animCtrl and visitorType, so it must stay after both are assigned.
        SpriteChange(VISITOR_ANIM.IDLE);
        FruitSetting();

        m_popEffectFruit = transform.SafeFind("PopEffect");

        // The three scale tweens are told apart by tweenGroup: 1 is the hit tween, 2 the idle
        // bounce after a hit and 3 the fruit pop. A group that is missing leaves its field null.
        TweenScale[] tweens = gameObject.GetComponents<TweenScale>();
        foreach (TweenScale tween in tweens)
        {
            if (tween.tweenGroup == 1)
            {
                m_hitExecTween = tween;
            }
            else if (tween.tweenGroup == 2)
            {
                m_hitIdleTween = tween;
            }
            else if (tween.tweenGroup == 3)
            {
                m_popFruitTween = tween;
            }

        }

        m_isRare = false;

        m_effectFruitStarCtrl = Singleton<TheaterComponent>.GetInstance().effectFruitStarCtrl;
        string[] split = gameObject.name.Split('_');
        // Throws if the object name has no underscore or its second part is not an integer.
        m_no = int.Parse(split[1]);

        m_collider = transform.GetComponent<BoxCollider2D>();
        m_tweenTouchAction = transform.gameObject.GetSafeComponent<TweenRotation>();

        // Only FRIEND and OTHER visitors get a coloured name and a message bubble, and only FRIEND
        // marks m_isFriend, which chooses the dialog in OnClickName.
        switch (m_data.visitorType)
        {
            case VisitorData.VISITOR_TYPE.FRIEND:
                SetFriendData(Singleton<DorviTra>.GetInstance().Color(0, 255, 234, 255), true);
                break;
            case VisitorData.VISITOR_TYPE.OTHER:
                SetFriendData(Singleton<DorviTra>.GetInstance().Color(0x61, 0xff, 0x5c, 255), false);
                break;
        }

        if( visitorType == VisitorMain.VISITOR_TYPE.C ) {
            UISprite spr_ = transform.SafeFind("Speech/GrphLabel").gameObject.GetSafeComponent<UISprite>();
            // The int Range excludes its maximum, so this yields 0 or 1 and every case below is
            // reachable; the other branch draws from 0 to 2 for three variants.
            int r = UnityEngine.Random.Range(0, 2);
            switch( r ) {
            case 0:
                Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI(spr_, "theatre_cmnmes_m");
                break;
            case 1:
                Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI(spr_, "theatre_cmnmes_m2");
                break;
            }
        } else {
            UISprite spr_ = transform.SafeFind("Speech/GrphLabel").gameObject.GetSafeComponent<UISprite>();
            int r = UnityEngine.Random.Range(0, 3);
            switch (r) {
            case 0:
                Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI(spr_, "theatre_cmnmes");
                break;
            case 1:
                Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI(spr_, "theatre_cmnmes2");
                break;
            case 2:
                Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI(spr_, "theatre_cmnmes3");
                break;
            }
        }
}

    /// <summary>
    /// お客のデータ再設定
    /// </summary>
    /// <param name="data_"></param>
    public void SetVisitorData(VisitorData data_)
    {
        if (m_data == null)
        {
            m_data = data_;
        }
        else
        {
            PlayerData.Friend back_ = m_data.friendData;
            m_data = data_;
            m_data.friendData = back_;
        }

    }

    public VisitorData GetVisitorData()
    {
        return m_data;
    }

    /// <summary>
    /// Needs m_data.friendData to be non-null. The bubble is resized to the native atlas size of
    /// its new sprite, so the old dimensions do not stretch it.
    /// </summary>
    public void SetFriendData(Color nameColor_, bool isFriend_)
    {
        m_friendData = new FriendMsgData(m_data.friendData.name, m_data.friendData.comment);
        m_isFriend = isFriend_;

        NameSetting(m_friendData.name, nameColor_);
        //　吹き出しにメッセージだけつける
        UISprite spr = transform.SafeFind("Speech").gameObject.GetSafeComponent<UISprite>();
        spr.spriteName = "theatre_fukidasi";
        UISpriteData sprSize = spr.GetAtlasSprite();
        spr.width = sprSize.width;
        spr.height = sprSize.height;

        //ここに「肩書き」的なフレンドへの回答を設定する
        UILabel friendMsg = spr.transform.SafeFind("Label").gameObject.GetSafeComponent<UILabel>();
        friendMsg.text = m_friendData.msg;
        friendMsg.gameObject.SetActive(true);
    }

    public FriendMsgData GetFriendData()
    {
        return m_friendData;
    }

    /// <summary>
    /// お客の名前を設定
    /// </summary>
    /// <param name="name_"></param>
    private void NameSetting(string name_, Color color_)
    {
        if (m_name == null)
        {
            m_name = transform.SafeFind("Name").gameObject.GetSafeComponent<UILabel>();
        }
        m_name.text = name_;
        m_name.color = color_;
        m_name.gameObject.SetActive(true);
    }

    public void SetNameDisp( bool flag_ )
    {
        if( null != m_name )
        {
            m_name.gameObject.SetActive( flag_ );
        }
    }

    /// <summary>
    /// Restarts the growth timer and resets the type to common; the components are looked up only
    /// on the first call.
    /// </summary>
    public void FruitSetting()
    {
        m_fruitType = FruitMain.FRUIT_TYPE.TYPE_CMN;
        m_baseTime = Utility.GetElapSec(Singleton<UserStatus>.GetInstance().playerState.SpTime);

        if (m_fruit == null)
        {
            m_fruit = transform.SafeFind("Fruit").gameObject.GetSafeComponent<FruitMain>();
        }
        if (m_visitorAction == null)
        {
            m_visitorAction = gameObject.GetSafeComponent<VisitorAction>();
        }
    }

    public VisitorAction GetComponentVisitorAction()
    {
        return m_visitorAction;
    }

    public FruitMain GetFruitMain()
    {
        return m_fruit;
    }

    /// <summary>
    /// アウラのラインをつける
    /// </summary>
    private void AttachAula()
    {
        m_effectAula.parent = transform;
        m_effectAula.localPosition = new Vector3(0f, 1f, 0f);
        m_effectAula.localScale = Vector3.one;

        Transform aula00 = m_effectAula.SafeFind("Aula00");
        aula00.GetSafeComponent<AulaCtrl>().SetTexture(visitorType, visitorDire, m_spr.depth+1);
        Transform aula01 = m_effectAula.SafeFind("Aula01");
        aula01.GetSafeComponent<AulaCtrl>().SetTexture(visitorType, visitorDire, m_spr.depth+1);

        m_effectAula.gameObject.SetActive(true);
    }

    /// <summary>
    /// アウラを消す
    /// </summary>
    private void DetachAula()
    {
        m_effectAula.parent = transform.parent.parent.parent;
        m_effectAula.gameObject.SetActive(false);
    }

    /// <summary>
    /// みかんが出来てるかな
    /// </summary>
    /// <param name="time_"></param>
    public void CheckBearFruit(int time_)
    {
        if (m_fruit.gameObject.activeSelf)
        {
            return;
        }

        if (m_visitorAction.enabled)
        {
            return;
        }

        // Every fruit type uses the same offset, so a fruit appears once more than 3 have passed;
        // with base 100, time_ 103 gives 0 and waits, while 104 gives 1 and bears fruit.
        int time = time_ - m_baseTime;
        int idx_ = 0;
        switch (m_fruitType)
        {
            case FruitMain.FRUIT_TYPE.TYPE_CMN:
                idx_ = time - 3;
                break;
            case FruitMain.FRUIT_TYPE.TYPE_RARE:
                idx_ = time - 3;
                break;
            case FruitMain.FRUIT_TYPE.TYPE_HIGH_RARE:
                idx_ = time - 3;
                break;
            case FruitMain.FRUIT_TYPE.TYPE_AP:
                idx_ = time - 3; 
                break;
            case FruitMain.FRUIT_TYPE.TYPE_EVENT:
                idx_ = time - 3; 
                break;
            default:
                return;
        }

        if (idx_ <= 0)
        {
            return;
        }

        BearFruit();
    }

    public void BearFruit()
    {
        // In the friend-theater mode fruit never appears.
        if (Singleton<TheaterComponent>.GetInstance().menuCtrl != null)
        {
            if(Singleton<TheaterComponent>.GetInstance().menuCtrl.TheaterMode == MenuController.THEATER_MODE.FRIEND_TEATER)
            {
                return;
            }
        }

        // Disabled so taps reach the fruit; OnTweenListActionFinish enables it again.
        m_collider.enabled = false;

        switch (m_data.rarity) {
        case VisitorData.DROP_RARITY.NORMAL:
            MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.BEAR_FRUIT, true);
            m_fruitType = FruitMain.FRUIT_TYPE.TYPE_CMN;
            break;
        case VisitorData.DROP_RARITY.RARE:
            MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.BEAR_FRUIT_RARE, true);
            // Rare and high-rare fruit borrow the shared aura object and set m_isRare, which later
            // drives the stars, the cleanup in CallHit and the "rare" action.
            m_effectAula = Singleton<TheaterComponent>.GetInstance().theaterMainCtrl.GetAulaObject();
            m_isRare = true;
            m_fruitType = FruitMain.FRUIT_TYPE.TYPE_RARE;
            AttachAula();
            break;
        case VisitorData.DROP_RARITY.HIGH_RARE:
            MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.BEAR_FRUIT_RARE, true);
            m_effectAula = Singleton<TheaterComponent>.GetInstance().theaterMainCtrl.GetAulaObject();
            m_isRare = true;
            m_fruitType = FruitMain.FRUIT_TYPE.TYPE_HIGH_RARE;
            AttachAula();
            break;
        case VisitorData.DROP_RARITY.AP:
            MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.BEAR_FRUIT, true);
            m_fruitType = FruitMain.FRUIT_TYPE.TYPE_AP;
            break;
        case VisitorData.DROP_RARITY.EVENT:
            MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.BEAR_FRUIT, true);
            m_fruitType = FruitMain.FRUIT_TYPE.TYPE_EVENT;
            break;
        default:
            MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.BEAR_FRUIT, true);
            m_fruitType = FruitMain.FRUIT_TYPE.TYPE_CMN;
            break;
        }
        m_fruit.GetComponent<FruitMain>().Setting(m_fruitType);

        m_fruit.GetComponent<BoxCollider2D>().enabled = true;
        m_fruit.gameObject.SetActive(true);
        if (m_isRare == true)
        {
            // Stars are parented to the fruit and loop until CallHit deletes them.
            m_effectFruitStarCtrl.Create(m_fruit.transform, m_no, Vector3.zero);
        }

        // The pop effect's scale and alpha tweens are reset before playing so each fruit replays
        // them from the start.
        m_popEffectFruit.gameObject.SetActive(true);
        TweenScale tweenScale_ = m_popEffectFruit.gameObject.GetSafeComponent<TweenScale>();
        tweenScale_.ResetToBeginning();
        tweenScale_.PlayForward();

        TweenAlpha tweenAlpha = m_popEffectFruit.gameObject.GetSafeComponent<TweenAlpha>();
        tweenAlpha.ResetToBeginning();
        tweenAlpha.PlayForward();

        m_popFruitTween.ResetToBeginning();
        m_popFruitTween.PlayForward();
    }


    /// <summary>
    /// みかんは実ったかな
    /// </summary>
    /// <returns></returns>
    public bool IsFruit()
    {
        return m_fruit.gameObject.activeSelf;
    }

    public bool IsRare()
    {
        return m_isRare;
    }

    /// <summary>
    /// 実ってる実を叩いた時に
    /// </summary>
    /// <param name="tap_"></param>
    public void CallHit(Vector2 tap_)
    {
        //　叩かれたときのエフェクトとSE
        Singleton<TheaterComponent>.GetInstance().effectFruitHitCtrl.Disp(transform.parent.localPosition + transform.parent.parent.localPosition + new Vector3(0f, 160f, 0f), 1f, 0.5f, m_spr.depth - 1);
        m_playSeCtrl = MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.GET_FRUIT, 5);

        m_hitExecTween.ResetToBeginning();
        m_hitExecTween.PlayForward();

        VisitorAction visitorAction = gameObject.GetSafeComponent<VisitorAction>();
        visitorAction.enabled = true;
        visitorAction.SetVisitorMain(this);

        if (m_isRare == true)
        {
            m_effectFruitStarCtrl.Delete(m_no);
            DetachAula();
        }

        m_fruit.CallHit(tap_);

        //　獲得みかん数表示エフェクト
        GameObject getCountTxt = (GameObject)Instantiate(Resources.Load("DORVELIO/Theater/GetEpDisp"));
        getCountTxt.transform.parent = transform.parent;
        // Any parent x scale other than exactly 1 is treated as mirrored, and the label is flipped
        // back so its text reads correctly.
        if( transform.parent.localScale.x == 1f ) {
            getCountTxt.transform.localScale = Vector3.one;
        } else {
            getCountTxt.transform.localScale = new Vector3(-1f, 1f, 1f);
        }
        getCountTxt.transform.localPosition = this.transform.localPosition + new Vector3(0f, 200f, 0f);
        GetEpDispCtrl disp = getCountTxt.GetSafeComponent<GetEpDispCtrl>();
        switch (m_data.rarity)
        {
            case VisitorData.DROP_RARITY.NORMAL:
                // Shown amounts are clamped to 1 to 999; for example 0 shows 1 and 1500 shows 999.
                // Rare and high-rare share the rare harvest value, and AP is tinted orange.
                disp.Setting(Mathf.Clamp(Singleton<UserStatus>.GetInstance().playerState.harvestEPNormal, 1, 999), Color.white);
                break;
            case VisitorData.DROP_RARITY.RARE:
            case VisitorData.DROP_RARITY.HIGH_RARE:
                disp.Setting(Mathf.Clamp(Singleton<UserStatus>.GetInstance().playerState.harvestEPRare, 1, 999), Color.white);
                break;
            case VisitorData.DROP_RARITY.AP:
                disp.Setting(Mathf.Clamp(m_data.assetNum, 1, 999), Singleton<DorviTra>.GetInstance().Color(240, 140, 0, 255));
                break;
            default:
                disp.Setting(Mathf.Clamp(m_data.assetNum, 1, 999), Color.white);
                break;
        }
    }

    /// <summary>
    /// みかん貰ったよ
    /// </summary>
    public void ExecVisitorAction()
    {
        if( m_playSeCtrl != null ) {
            ((CriAtomExPlayback)m_playSeCtrl).Stop();
        }

        m_hitExecTween.enabled = false;
        m_hitIdleTween.enabled = false;
        transform.localScale = Vector3.one;
        VisitorAction visitorAction = gameObject.GetSafeComponent<VisitorAction>();
        if (!m_isRare)
        {
            visitorAction.ExecAction("normal");
        }
        else
        {
            visitorAction.ExecAction("rare");
        }
    }

    /// <summary>
    /// The pop sprite shows when the speech order allows it, or for visitors with friend data, or
    /// while rare; otherwise nothing happens.
    /// </summary>
    public void OnPopSprite()
    {
        if( Singleton<TheaterComponent>.GetInstance().theaterMainCtrl.DispSpeechOrder() == false &&
            m_friendData == null &&
            m_isRare == false ) 
        {
            return;
        }

        PopSpriteAction popSpr_ = gameObject.GetSafeComponent<PopSpriteAction>();
        popSpr_.Exec();
        popSpr_.enabled = true;
    }

    public void OnFinishedSpeechDisp()
    {
        Singleton<TheaterComponent>.GetInstance().theaterMainCtrl.FinishSpeechDisp();
    }

    /// <summary>
    /// Hides the fruit if one is cached and clears any leftover hit scaling.
    /// </summary>
    public void OnDispleyOut()
    {
        if (m_fruit)
        {
            m_fruit.gameObject.SetActive(false);
        }
        transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Ends the fruit cycle: the timer restarts so the next fruit needs a full interval, and the
    /// collider disabled in BearFruit is enabled again.
    /// </summary>
    public void OnTweenListActionFinish()
    {
        m_baseTime = Utility.GetElapSec(Singleton<UserStatus>.GetInstance().playerState.SpTime);
        m_visitorAction.enabled = false;
        m_isRare = false;
        m_collider.enabled = true;
    }

    public void OnFinishedAnimation()
    {
    }

    /// <summary>
    /// Chains the idle bounce after the hit tween.
    /// </summary>
    public void OnFinishedHitExecTween()
    {
        m_hitIdleTween.PlayForward();
    }


    /// <summary>
    /// Opens the user dialog only in the main theater mode, outside order mode, with no dialog
    /// already open, and only for visitors with friend data.
    /// </summary>
    public void OnClickName()
    {
        if (Singleton<TheaterComponent>.GetInstance().menuCtrl == null)
        {
            return;
        }

        MenuController menuCtrl = Singleton<TheaterComponent>.GetInstance().menuCtrl;
        DialogCtrl dlg = Singleton<TheaterComponent>.GetInstance().menuCtrl.GetDialogCtrl();

        if (m_friendData == null)
        {
            return;
        }

        if (dlg.gameObject.activeSelf)
        {
            return;
        }

        if(menuCtrl.TheaterMode != MenuController.THEATER_MODE.MAIN || menuCtrl.IsOrderTheaterMode())
        {
            return;
        }
        MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.CMN_TAP);

        // The mode stays in CHECK_USER until OnCloseDlg sets it back to MAIN.
        menuCtrl.TheaterMode = MenuController.THEATER_MODE.CHECK_USER;

        if (m_isFriend == false)
        {
            dlg.OpenFriendOrder("『" + m_name.text + "』さん", string.Empty);
            dlg.SetFriendOrderCallback(OnClickFriendOrder);
            dlg.SetGoOutCallback(OnClickGoOut);
        }
        else
        {
            dlg.OpenGoOut("『" + m_name.text + "』さん", string.Empty);
            dlg.SetGoOutCallback(OnClickGoOut);
        }
        dlg.SetCloseCallback(OnCloseDlg);
        dlg.SetProfileCallback(OnClickProfile);

    }

    /// <summary>
    /// A close caused by the friend-request button keeps CHECK_USER, because the confirmation
    /// dialog opened next sends its own close and negative buttons back here.
    /// </summary>
    public void OnCloseDlg()
    {
        MenuController menuCtrl = Singleton<TheaterComponent>.GetInstance().menuCtrl;
        DialogCtrl dlg = Singleton<TheaterComponent>.GetInstance().menuCtrl.GetDialogCtrl();
        DialogCtrl.BTN_TYPE eType = dlg.GetPushBtnType();

        if (eType == DialogCtrl.BTN_TYPE.FRIEND_ORDER)
        {
            return;
        }

            menuCtrl.TheaterMode = MenuController.THEATER_MODE.MAIN;
    }

    public void OnClickProfile()
    {
        Singleton<TheaterComponent>.GetInstance().menuCommonDisp.OpenProfileFriend(m_data.friendData);
    }

    public void OnClickFriendOrder()
    {
        MenuController menuCtrl = Singleton<TheaterComponent>.GetInstance().menuCtrl;
        DialogCtrl dlg = Singleton<TheaterComponent>.GetInstance().menuCtrl.GetDialogCtrl();

        // Replaces the open dialog with a two-button confirmation whose negative and close paths
        // both return through OnCloseDlg.
        dlg.OpenMessage2Button("フレンド申請", m_name.text + " さんに\nフレンド申請を送りますか？");
        dlg.SetPositiveCallback(OnClickFriendOrderDecide);
        dlg.SetNegativeCallback(OnCloseDlg);
        dlg.SetCloseCallback(OnCloseDlg);
    }

    public void OnClickFriendOrderDecide()
    {
        MenuController menuCtrl = Singleton<TheaterComponent>.GetInstance().menuCtrl;
        // Passes MAIN as the mode to use once the request is handled.
        menuCtrl.FriendOrder(m_data.friendData.id, m_data.friendData.name, MenuController.THEATER_MODE.MAIN);
    }

    /// <summary>
    /// Wraps this visitor's friend record in a new theater-visit request for the menu.
    /// </summary>
    public void OnClickGoOut()
    {
        MenuController menu = Singleton<TheaterComponent>.GetInstance().menuCtrl;
        MenuController.FriendTheaterData friendData_ = new MenuController.FriendTheaterData();
        PlayerData.Friend dat_ = m_data.friendData;
        friendData_.friendData = dat_;

        menu.OnClickVisit(friendData_);
    }

    /// <summary>
    /// Ignored while the rotation tween is still running, so repeated taps neither restart it nor
    /// replay the sound.
    /// </summary>
    public void TouchActionBegin()
    {
        if (m_tweenTouchAction.enabled == true)
        {
            return;
        }

        switch( visitorType ) {
        case VisitorMain.VISITOR_TYPE.A:
            MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.TAP_VISITOR_GIRL_00);
            break;
        case VisitorMain.VISITOR_TYPE.B:
            MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.TAP_VISITOR_GIRL_01);
            break;
        case VisitorMain.VISITOR_TYPE.C:
            MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.TAP_VISITOR_BOY_00);
            break;
        }

        m_tweenTouchAction.ResetToBeginning();
        m_tweenTouchAction.PlayForward();
    }

    /// <summary>
    /// Clears whatever angle the touch rotation left behind.
    /// </summary>
    public void OnFinishedTouchAction()
    {
        // 角度を戻す
        transform.eulerAngles = new Vector3( 0, 0, 0 );
    }
}
