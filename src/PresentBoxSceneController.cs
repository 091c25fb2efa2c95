/*
 * Drives the present box scene's load sequence through SceneCtrlBase hooks. Boot requests fetch
 * player data and the card master tables, and scene init prepares the shared dialog and finds the
 * menu footer. Scene requests fetch the present box, log, card and deck data before the main tree
 * starts. A return click leaves for the menu level.
 */
using UnityEngine;

public class PresentBoxSceneController : SceneCtrlBase
{
    private MenuCommonDisp m_menuCommonDisp;
    private TweenPositionDisp m_footer;

    protected override void OnInitBoot()
    {

    }

    protected override void OnRequestBoot()
    {
        MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false, true, true);
        MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(false, true, true, true);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_MST);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_PROC);
    }

    protected override void OnFinishedRequestBoot()
    {

    }

    protected override void OnInitScene()
    {
        // Sets a white guard fade-out; the list fades back in from white when its scroll list
        // finishes.
        SetGuardFadeOut(Color.white);
        
        Boot.DebugInit(false);

        DialogBuilder().
            Setting();
        DialogBuilder().
            AppendComponent<UIButtonCustom>();
        // All dialog parts start inactive, so each dialog activates only the parts it names.
        DialogBuilder().
            PartsAllActive(false);

        // Expects this path under the scene main; the footer is shown only after the scene data
        // has loaded.
        m_menuCommonDisp = sceneMain.SafeFind("MenuCommonDispPanel/MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
        m_footer = m_menuCommonDisp.transform.SafeFind("Footer").GetSafeComponent<TweenPositionDisp>();
    }

    protected override void OnRequestScene()
    {
        MonoSingleton<RequestManager>.GetInstance().RequestGetPresentBoxList();
        MonoSingleton<RequestManager>.GetInstance().RequestGetPresentBoxListNum();
        MonoSingleton<RequestManager>.GetInstance().RequestGetPresentBoxLog();
        MonoSingleton<RequestManager>.GetInstance().RequestCardList();
        MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial();
        MonoSingleton<RequestManager>.GetInstance().RequestGetDeckList();
    }

    protected override void OnFinishedRequestScene()
    {
        // The main tree starts and the footer shows only once the scene requests have finished.
        StartSceneMain();
        m_footer.Disp();
    }

    protected override bool OnUpdateScene()
    {
        DorviTra.GetInstance().Update();
        
        return false;
    }

    public void OnClickReturn()
    {
        // Leaves for the MENU level through the menu display's fade and level load.
        m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.MENU);
    }
}
