/*
 * Test scene controller. Awake sets up the scene layers, logs in and queues a task that waits for
 * Boot to finish initialising. When that task ends, TermBoot queues RequestCore. RequestCore hands
 * a batch of player, card, deck, friend and other requests to Request, and its callback activates
 * the main scene object.
 */
using UnityEngine;

/**
 * @class TestController
 * @brief 動作確認用のコントローラ
 */
public class TestController : SceneCtrlBase 
{
	/// <summary>
    /// 初期化
    /// </summary>
    void Awake()
    {
        SceneSetting(connectingLayer, guardMaskLayer);
		Login();
        AddTask(WaitBoot, null, null, TermBoot);
    }

    bool WaitBoot(object value_)
    {
        // Returns true only after Boot.isDoneInit does, and false before that.
        if (Boot.isDoneInit() == true)
            return true;
        return false;
    }
    bool TermBoot(object value_)
    {
        Debug.Log("Term: Exec Request Test");
        AddTask(RequestCore);
        return true;
    }
    bool RequestCore(object value_)
    {
        Debug.Log("Core: Request Test Start");
        // The flag is negated, so this logs true when the request manager has a host.
        Debug.Log("Request Host = " + !RequestManager.GetInstance().isNoHost);
        Request(RequestTest, RequestCallback);
        return true;
    }

    void RequestTest()
    {
        // These calls form the body that RequestCore passes to Request together with
        // RequestCallback.
        RequestManager.GetInstance().RequestPlayerBasic();
        RequestManager.GetInstance().RequestPlayerState(true);
        RequestManager.GetInstance().RequestCharacterDataList();
        RequestManager.GetInstance().RequestTheatreAvatar();
        RequestManager.GetInstance().RequestGiftItemList();
        RequestManager.GetInstance().RequestCardList();
        RequestManager.GetInstance().RequestGetDeckList();
        MasterManager.GetInstance().RequestOrderMstVersionMaster(true);
        RequestManager.GetInstance().RequestTheatreAvatarDeckData(0);
        RequestManager.GetInstance().RequestUpdateTheatreSpectator(false);
        RequestManager.GetInstance().RequestUpdateBackstageStatus(false);
        RequestManager.GetInstance().RequestPlayerFriends(false);
        RequestManager.GetInstance().RequestPlayerAcceptFriends(false);
        RequestManager.GetInstance().RequestTheatreIsNewAvatar();
        RequestManager.GetInstance().RequestIsNewItem();
        RequestManager.GetInstance().RequestPlayerBannerList(false);
        RequestManager.GetInstance().RequestPlayerLoginBonus(true, true, false);
    }
    void RequestCallback()
    {
        Debug.Log("Request Callback");
        // The main scene object becomes active only here, after the request batch.
        sceneMain.gameObject.SetActive(true);
    }
}
