/*
 * Scene controller built on SceneCtrlBase. During boot it requests basic player data, player
 * state, and the card, card skill, leader skill and skill-term master records. On scene init it
 * runs the debug boot setup and prepares the dialog builder. It then requests present box, card
 * list, pictorial and deck data, and starts the scene main once those requests finish. Each scene
 * update passes through to the DorviTra singleton.
 */
using UnityEngine;

public class ScrollListBuilderController : SceneCtrlBase
{
    protected override void OnInitBoot()
    {
    }

    protected override void OnRequestBoot()
    {
        RequestManager.GetInstance().RequestPlayerBasic(false, true, true);
        RequestManager.GetInstance().RequestPlayerState(false, true, true, true);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST, false);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_MST, false);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL, false);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST, false);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL, false);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE, false);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET, false);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_PROC, false);
    }

    protected override void OnFinishedRequestBoot()
    {
    }

    protected override void OnInitScene()
    {
        Boot.DebugInit(false);
        // The dialog builder is set up, given a UIButtonCustom component, and then has all its
        // parts switched inactive, in that order.
        DialogBuilder().Setting();
        DialogBuilder().AppendComponent<UIButtonCustom>();
        DialogBuilder().PartsAllActive(false);
    }

    protected override void OnRequestScene()
    {
        // The present box list and the log are both requested with the same 0 and 300 arguments.
        RequestManager.GetInstance().RequestGetPresentBoxList(0, 300, true, true, true);
        RequestManager.GetInstance().RequestGetPresentBoxListNum(true, true, true);
        RequestManager.GetInstance().RequestGetPresentBoxLog(0, 300, true, true, true);
        RequestManager.GetInstance().RequestCardList(false, true, true);
        RequestManager.GetInstance().RequestCardPictorial(true, true, true);
        RequestManager.GetInstance().RequestGetDeckList(false, true, true);
    }

    protected override void OnFinishedRequestScene()
    {
        // The scene main starts only from this hook, after the scene requests above have finished.
        StartSceneMain();
    }

    protected override bool OnUpdateScene()
    {
        DorviTra.GetInstance().Update();
        return false;
    }
}
