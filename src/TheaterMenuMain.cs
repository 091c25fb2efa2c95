/*
 * Drives the theater's circular menu button. Awake collects the menu's tweens into m_CtrlTween and
 * its item transforms into m_MenuList, and passes the circle and light textures to texture
 * callbacks. OnClickMenu flips m_isOpen, plays open-group tweens forward or backward and sets
 * TheaterMode to OPEN_MENU when opening. On close, OnOpenFinished hides the items, re-enables
 * close-group tweens and sets MAIN. m_isCutModeChange lets OnClickMenuChangeMode and Close shut
 * the menu without that return to MAIN.
 */
using UnityEngine;
using System.Collections;

public class TheaterMenuMain : MonoBehaviour
{
    // UITweener.tweenGroup: played on open and close / run while closed
    private enum tweenGuroupEnum { openTimeObj, closeTimeObj }

    private MenuController m_menuController;
    private TutorialMenuController m_tutorialMenuController;

    private ArrayList m_CtrlTween;
    private ArrayList m_MenuList;
    private bool m_isOpen;
    private UILabel m_epLabel;
    private TweenColor m_epLabelTc;
    private TweenPosition m_epLabelTp;
    private BoxCollider m_collider;
    private float m_dispEp;

    private bool m_isCutModeChange;

    private UISprite m_touchIcon;
    private TweenScale m_lightPlane;
    private TweenAlpha m_blackFillter;
    private UIButton m_openButton;
    private UISprite m_newIcon;
    private UISprite m_newLayout;

    /// <summary>
    /// In the tutorial, m_menuController is left null, and the click handlers below set
    /// TheaterMode on m_tutorialMenuController instead.
    /// </summary>
    private void Awake()
    {
        m_menuController = Singleton<TheaterComponent>.GetInstance().menuCtrl;
        if (m_menuController == null)
        {
            m_tutorialMenuController = Singleton<TheaterComponent>.GetInstance().tutorialMenuCtrl;
        }

        // Every lookup hangs off LeftAnchor/MenuBase, which also holds the open button.
        Transform leftAnchor = this.transform.SafeFind("LeftAnchor");
        Transform menuCircle = leftAnchor.SafeFind("MenuBase");
        m_openButton = menuCircle.GetSafeComponent<UIButton>();

        m_CtrlTween = new ArrayList();


        // Each circle's TweenScale components join m_CtrlTween, and its texture is passed with an
        // asset name to a TextureAssetCallBack.
        TweenScale[] tmpCtrl00 = menuCircle.SafeFind("CircleN").GetComponents<TweenScale>();
        foreach( TweenScale obj in tmpCtrl00 ) m_CtrlTween.Add( obj );
        UITexture tmpTex00 = Extensions.GetSafeComponent<UITexture>(menuCircle.SafeFind("CircleN"));
        var tmp00 = new TextureAssetCallBack(ref tmpTex00, "my_parts03_theatremenu");

        TweenScale[] tmpCtrl01 = menuCircle.SafeFind("CircleM").GetComponents<TweenScale>();
        foreach( TweenScale obj in tmpCtrl01 ) m_CtrlTween.Add( obj );
        UITexture tmpTex01 = Extensions.GetSafeComponent<UITexture>(menuCircle.SafeFind("CircleM"));
        var tmp01 = new TextureAssetCallBack(ref tmpTex01, "my_parts04_theatremenu");

        TweenScale[] tmpCtrl02 = menuCircle.SafeFind("CircleF").GetComponents<TweenScale>();
        foreach( TweenScale obj in tmpCtrl02 ) m_CtrlTween.Add( obj );
        UITexture tmpTex02 = Extensions.GetSafeComponent<UITexture>(menuCircle.SafeFind("CircleF"));
        var tmp02 = new TextureAssetCallBack(ref tmpTex02, "my_parts05_theatremenu");

        m_MenuList = new ArrayList();


        // Icon and light objects are cached but kept out of m_MenuList, so they are not switched
        // on and off with the items.
        m_touchIcon = menuCircle.SafeFind("SpotLight/touch").GetSafeComponent<UISprite>();
        m_newIcon = menuCircle.SafeFind("SpotLight/NewIcon").GetSafeComponent<UISprite>();
        m_lightPlane = menuCircle.SafeFind("LightPlane").GetSafeComponent<TweenScale>();
        UITexture tmpTex03 = Extensions.GetSafeComponent<UITexture>(m_lightPlane.transform);
        var tmp03 = new TextureAssetCallBack(ref tmpTex03, "my_parts01_theatremenu");

        // The black filter is both tweened and shown or hidden like a menu item.
        m_blackFillter = menuCircle.SafeFind("BlackFillter").GetSafeComponent<TweenAlpha>();
        m_CtrlTween.Add(m_blackFillter);
        m_MenuList.Add(m_blackFillter.transform);

        // Each of the four menu bases adds its transform plus its scale and alpha tweens;
        // Menu00Base also holds the layout new icon.
        Transform tmpTrans;
        tmpTrans = menuCircle.SafeFind("Menu00Base");
        m_newLayout = tmpTrans.SafeFind("NewIcon").GetSafeComponent<UISprite>();
        m_MenuList.Add(tmpTrans);
        m_CtrlTween.Add(tmpTrans.GetSafeComponent<TweenScale>());
        m_CtrlTween.Add(tmpTrans.GetSafeComponent<TweenAlpha>());

        tmpTrans = menuCircle.SafeFind("Menu01Base");
        m_MenuList.Add(tmpTrans);
        m_CtrlTween.Add(tmpTrans.GetSafeComponent<TweenScale>());
        m_CtrlTween.Add(tmpTrans.GetSafeComponent<TweenAlpha>());

        tmpTrans = menuCircle.SafeFind("Menu02Base");
        m_MenuList.Add(tmpTrans);
        m_CtrlTween.Add(tmpTrans.GetSafeComponent<TweenScale>());
        m_CtrlTween.Add(tmpTrans.GetSafeComponent<TweenAlpha>());

        tmpTrans = menuCircle.SafeFind("Menu03Base");
        m_MenuList.Add(tmpTrans);
        m_CtrlTween.Add(tmpTrans.GetSafeComponent<TweenScale>());
        m_CtrlTween.Add(tmpTrans.GetSafeComponent<TweenAlpha>());

        m_isCutModeChange = false;
    }

    private void Start()
    {
        // The menu starts closed; Awake has already collected the parts.
        m_isOpen = false;
    }

    private void OnEnable()
    {
        RenewNewIconDisp();
    }

    public void SetColliderEnable( bool flag_ )
    {
        // The collider is looked up on first use and cached.
        if( m_collider == null ) m_collider = this.transform.SafeFind("LeftAnchor/MenuBase").GetComponent<BoxCollider>();
        m_collider.enabled = flag_;
    }

    
    /// <summary>
    /// 新着アイコンの表示を更新
    /// </summary>
    public void RenewNewIconDisp()
    {
        // Both new icons follow the same flag. OnEnable calls this, and Awake on the same object
        // runs earlier, so the icon fields are set by then.
        if (Singleton<UserStatus>.GetInstance().isNewAvatar)
        {
            m_newIcon.gameObject.SetActive(true);
            m_newLayout.gameObject.SetActive(true);
        }
        else
        {
            m_newIcon.gameObject.SetActive(false);
            m_newLayout.gameObject.SetActive(false);
        }
    }

     public void OnClickMenu()
     {
         m_isOpen = !m_isOpen;
         MonoSingleton<TheaterSound>.GetInstance().PlaySE( TheaterSound.SE_LABEL.TAP_MENU );

         // Items are only activated here when opening; on closing they stay active until
         // OnOpenFinished hides them.
         foreach (Transform trans in m_MenuList)
         {
             if (m_isOpen)
             {
                 trans.gameObject.SetActive(true);
             }
         }

         // Opening plays open-group tweens forward and disables close-group ones; closing reverses
         // only open-group tweens and leaves the close group for OnOpenFinished to re-enable.
         foreach (UITweener tween in m_CtrlTween)
         {
             if (m_isOpen)
             {
                 if (tween.tweenGroup == (int)tweenGuroupEnum.openTimeObj)
                 {
                     tween.PlayForward();
                     tween.enabled = true;
                 }
                 else
                 {
                     tween.enabled = false;
                 }
             }
             else
             {
                 if (tween.tweenGroup == (int)tweenGuroupEnum.openTimeObj)
                 {
                     tween.PlayReverse();
                     tween.enabled = true;
                 }
             }
         }

         if( m_isOpen )
         {
             Singleton<DORVELIOCmnLib>.GetInstance().PlaySE( "yt_92", AdxSoundManager.CueSheetType.COMMON_SE );
             // The light plane is reset and played forward on each opening and hidden at once on
             // closing.
             m_lightPlane.gameObject.SetActive(true);
             m_lightPlane.ResetToBeginning();
             m_lightPlane.PlayForward();

             if (m_menuController != null)
             {
                 m_menuController.TheaterMode = MenuController.THEATER_MODE.OPEN_MENU;
             }
             else if (m_tutorialMenuController != null)
             {
                 m_tutorialMenuController.SetTheaterMode(MenuController.THEATER_MODE.OPEN_MENU);
             }
         }
         else
         {
             m_lightPlane.gameObject.SetActive(false);
         }
     }

    public void OnClickMenuChangeMode()
    {
        OnClickMenu();
        // Set after the toggle, so OnOpenFinished keeps the current TheaterMode instead of setting
        // MAIN, then clears the flag.
        m_isCutModeChange = true;
    }

    public void OnOpenFinished()
    {
        // When closed, items are hidden, close-group tweens resume and TheaterMode returns to MAIN
        // unless m_isCutModeChange is set. The touch label shows the touch text when closed and
        // the close text when open.
        if (!m_isOpen)
        {
            foreach (Transform trans in m_MenuList)
            {
                trans.gameObject.SetActive(false);
            }

            foreach (UITweener tween in m_CtrlTween)
            {
                if (tween.tweenGroup == (int)tweenGuroupEnum.closeTimeObj)
                {
                    tween.enabled = true;
                }
            }

            if (!m_isCutModeChange)
            {
                if (m_menuController != null)
                {
                    m_menuController.TheaterMode = MenuController.THEATER_MODE.MAIN;
                }
                else if (m_tutorialMenuController != null)
                {
                    m_tutorialMenuController.SetTheaterMode(MenuController.THEATER_MODE.MAIN);
                }
            }
            m_isCutModeChange = false;

            Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI(m_touchIcon, "my_text_touch");
        }
        else
        {
            Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI(m_touchIcon, "my_text_close");
        }
    }

    public void Close()
    {
        // Does nothing if already closed. Unlike OnClickMenu this reverses every tween, close
        // group included, plays no sound and leaves TheaterMode alone; m_isCutModeChange stops
        // OnOpenFinished from setting MAIN.
        if( m_isOpen == false ) return;
        m_isOpen = false;
        m_isCutModeChange = true;

        foreach (UITweener tween in m_CtrlTween)
        {
            tween.PlayReverse();
            tween.enabled = true;
        }

        m_lightPlane.gameObject.SetActive(false);
    }

    public void SetActiveOpen( bool flag_ )
    {
        // Enables only the UIButton component; SetColliderEnable switches the collider separately.
        m_openButton.enabled = flag_;
    }


    
}
