/*
 * Sends game actions to the server and folds each reply into the shared UserStatus singleton:
 * gacha draws, friend requests and their answers, the start, retry and end of a musical play, deck
 * edits, stamina recovery and tutorial progress. Every request method follows the same sequence:
 * it checks and sets a busy flag named after the request, builds a Hashtable of arguments, and
 * sends them with connectStd together with a callback. The callback runs only its success path
 * when GetErrorResponce reports no error, and clears the busy flag there. When isNoHost is set,
 * each method skips the network and writes a locally built result into UserStatus right away.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// リクエストマネージャー(規定値)
/// </summary>
public partial class RequestManager : MonoSingleton<RequestManager>
{
    /// <summary>
    /// リクエスト:ガチャ結果注文
    /// </summary>
    /// <param name="_gachaID">ガチャID</param>
    /// <param name="_drawCount">引くガチャ回数</param>
    /// <param name="_gachaSettingId">回数に対するガチャ設定値</param>
    /// <param name="_rare_ticket">レアチケット使用フラグ。send_assetの設定より優先される</param>
    /// <param name="_isForce">リクエスト時に通信中なら強制的にリクエスト</param>
    /// <param name="_isUseCw">ウェイト表示を有効にする</param>
    /// <param name="_isLogin">ログイン中にさせるかどうか</param>
    public void RequestOrderGachaResult(
        int _gachaID,
        int _drawCount = 1,
        int _gachaSettingId = 0,
        bool _rare_ticket = false,
        bool _isForce = false,
        bool _isUseCw = true,
        bool _isLogin = true
    )
    {
        // The busy flag stops the same request from being sent twice. Passing _isForce skips this
        // check and sends anyway.
        if (!_isForce && isRequest("OrderGachaResult"))
            return;
        // The flag is raised before anything else happens. Within this method it is lowered only
        // on the success path of the callback and in the local branch.
        setRequest("OrderGachaResult", true);

        Dorbetor.Log.i(name + ": Request RequestOrderGacha");

        // The previous result is cleared first. A non-null orderGachaResult read after this call
        // therefore came from this request's reply or from the local branch, and it stays null if
        // the reply was an error.
        Singleton<UserStatus>.GetInstance().orderGachaResult = null;

        // The keys are the parameter names the server reads. The setting id goes out under a
        // camelCase key, while the other keys are snake_case.
        Hashtable args = new Hashtable();
        args.Add("gacha_id", _gachaID);
        args.Add("draw_count", _drawCount);
        args.Add("gachaSettingId", _gachaSettingId);
        args.Add("rare_ticket", _rare_ticket);

        // The same string names the server endpoint and is passed to GetErrorResponce, so errors
        // are reported against this method.
        string strMethod = "gacha/draw_gacha";

        // The callback receives the decoded GachaResultData, an error, the HTTP code and a
        // reconnect value. All four are handed to GetErrorResponce, which decides whether the
        // success branch runs.
        RequestManager.StdCallback<OrderData.GachaResultData> result =
        (_dat, _err, _httpcode, _recon) =>
        {
            // GetErrorResponce returns true when there is an error; in that case the cache and the
            // busy flag are left untouched.
            if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
            {
                // 成功
                Singleton<UserStatus>.GetInstance().orderGachaResult = _dat;
                // The reply or its box list may be missing. In that case no cards are added, but
                // the gacha data and the asset updates below still run.
                if (_dat != null && _dat.getBox != null)
                {
                    // Each drawn box is handled separately, so a multi-draw adds one card entry
                    // per box.
                    foreach (OrderData.GachaResultData.GetBox gachaBox in _dat.getBox)
                    {
                        // The card in each box is recorded in the collection whether or not it
                        // reaches the player's owned cards.
                        CardData cardData = gachaBox.card;
                        // Cards routed to the present box are skipped here and are not added to
                        // owned cards. They still reach AddCardPictorial on the next step.
                        if (!gachaBox.isGotoPresentBox) // プレゼントボックスにはいっていたら所持カードには登録しない
                        {
                            // Only cards delivered straight to the player are added to owned cards
                            // here.
                            Singleton<UserStatus>.GetInstance().AddCardData(cardData);
                        }
                        // This runs for every box, including present-box ones, so the collection
                        // is updated on every draw.
                        Singleton<UserStatus>.GetInstance().AddCardPictorial(cardData);
                    }
                }
                // The gacha's master data is looked up by the same id that was sent, to choose
                // which of the two update paths below runs.
                GachaData gachaData = Singleton<UserStatus>.GetInstance().GetGachaDataByMstId(_gachaID);
				// 初回無料の場合は他の初回無料フラグを落とす(Friend/ISL以外)
				if (gachaData.isFirst && gachaData.costP > 0)
				{
					// i holds the list count and j walks it. Every entry whose costCP is zero or
					// less gets its isFirst flag cleared.
					for (int i = Singleton<UserStatus>.GetInstance().gachaDataList.Count, j = 0; j < i; j++)
					{
						// Only entries with costCP at or below zero are changed; the others keep
						// their isFirst value.
						if (Singleton<UserStatus>.GetInstance().gachaDataList[j].costCP <= 0)
						{
							// This clears the flag in the shared cached list itself, so any screen
							// reading gachaDataList sees the change.
							Singleton<UserStatus>.GetInstance().gachaDataList[j].isFirst = false;
						}
					}
				}
                // 無料ガチャは消費なし
                else
                {
                    // リクエストで使用したアセットも反映(現在はガチャチケット以外)
                    foreach (AssetData.Asset used in _dat.usedAssets)
                    {
                        // Each asset listed in the reply is subtracted through UsedPlayerAsset, so
                        // the local totals match what the server spent.
                        Singleton<UserStatus>.GetInstance().UsedPlayerAsset(used);
                    }
                    // The gacha points the reply reports as used are subtracted directly. For
                    // example, with 300 points held and usedGachaPt 100, the result is 200.
                    Singleton<UserStatus>.GetInstance().playerState.gacha -= _dat.usedGachaPt;
                }

                // Lowered only after every cache update has finished, so a caller waiting on the
                // flag sees the complete result.
                setRequest("OrderGachaResult", false);
            }
        };

        // With a host, the request goes out through connectStd; otherwise the local branch fills
        // in the result at once.
        if (!isNoHost)
        {
            // _isLogin and the callback are passed straight through. The last argument is 60 here,
            // while every other request in this document passes 15.
            connectStd<OrderData.GachaResultData>(
                strMethod,
                args,
                _isLogin,
                result,
                60
            );
        }
        else
        {
            // Without a host, the result is built locally with an empty box list.
            OrderData.GachaResultData dummy = new OrderData.GachaResultData();
            dummy.getBox = new System.Collections.Generic.List<OrderData.GachaResultData.GetBox>();
            // Ten default GetBox entries are added. None of the card, pictorial or asset updates
            // run in this branch.
            for (int i = 0; i < 10; i++)
            {
                OrderData.GachaResultData.GetBox dummyBox = new OrderData.GachaResultData.GetBox();
                dummy.getBox.Add(dummyBox);
            }
            // The result is stored and the flag is lowered in the same call, so it is ready before
            // the method returns.
            Singleton<UserStatus>.GetInstance().orderGachaResult = dummy;
            setRequest("OrderGachaResult", false);
        }
    }

    /// <summary>
    /// リクエスト:リクエスト送信用
    /// </summary>
    /// <param name="_ids">フレンド申請するID, リストで送信</param>
    /// <param name="_status">フレンド状態(プレイヤーのフレンドチェック時の仕分けに使用)</param>
    public void RequestOrderFriendReq(
        System.Collections.Generic.List<ulong> _ids,
        PlayerData.FRIEND_REQ_STAT _status = PlayerData.FRIEND_REQ_STAT.MUSICAL,
        bool _isForce = false,
        bool _isUseCw = true,
        bool _isLogin = true
    )
    {
        // Same busy-flag guard as the gacha request, keyed by the friend-request name.
        if (!_isForce && isRequest("OrderFriendReq"))
            return;
        setRequest("OrderFriendReq", true);
        // The previous per-id result list is cleared, so a later non-null value belongs to this
        // request.
        Singleton<UserStatus>.GetInstance().orderFriendReq = null;

        Dorbetor.Log.i(name + ": Request OrderFriendReq");

        Hashtable args = new Hashtable();
        // The whole id list goes as one argument, so several players can be asked in one call.
        args.Add("ids", _ids);
        // The status is sent as the enum value itself and defaults to MUSICAL.
        args.Add("status", _status);

        string strMethod = "friend_data/request_friend";

        // The reply decodes as a UserStatus, and only its orderFriendReq field is taken from it.
        RequestManager.StdCallback<UserStatus> result =
        (_datas, _err, _httpcode, _recon) =>
        {
            if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
            {
                // The per-id results are stored before the pending-request list is refreshed.
                Singleton<UserStatus>.GetInstance().orderFriendReq = _datas.orderFriendReq;

                // A follow-up request reloads the pending friend requests, so the list shown
                // afterwards includes the ones just sent.
                RequestPlayerRequestFriends(true, _isUseCw, _isLogin);

                // The flag is lowered right after the refresh is started, not after the refresh
                // finishes.
                setRequest("OrderFriendReq", false);
            }
        };

        if (!isNoHost)
        {
            connectStd<UserStatus>(
                strMethod,
                args,
                _isLogin,
                result,
                15
            );
        }
        else
        {
            // Locally, one SUCCESS is added per id, so the result list always matches _ids in
            // length. An empty id list gives an empty result.
            System.Collections.Generic.List<OrderData.FRIEND_RESULT> dummyResult = new System.Collections.Generic.List<OrderData.FRIEND_RESULT>();
            for (int i = 0; i < _ids.Count; i++)
                dummyResult.Add(OrderData.FRIEND_RESULT.SUCCESS);
            Singleton<UserStatus>.GetInstance().orderFriendReq = dummyResult;
            setRequest("OrderFriendReq", false);
        }
    }
    /// <summary>
    /// リクエスト:リクエスト取消
    /// </summary>
    /// <param name="_ids">フレンドリクエスト取消するID, リストで送信</param>
    public void RequestOrderFriendCancel(
        System.Collections.Generic.List<ulong> _ids,
        bool _isForce = false,
        bool _isUseCw = true,
        bool _isLogin = true
    )
    {
        // Same guard, keyed by the cancel request name.
        if (!_isForce && isRequest("OrderFriendCancel"))
            return;
        setRequest("OrderFriendCancel", true);
        // Cleared here, but the success callback below never writes orderFriendCancel back; only
        // the local branch assigns it.
        Singleton<UserStatus>.GetInstance().orderFriendCancel = null;

        Dorbetor.Log.i(name + ": Request OrderFriendCancel");

        Hashtable args = new Hashtable();
        args.Add("ids", _ids);

        // Cancelling uses its own endpoint, separate from remove_friend and reject_friend.
        string strMethod = "friend_data/cancel_friend";

        RequestManager.StdCallback<UserStatus> result =
        (_datas, _err, _httpcode, _recon) =>
        {
            // On success, only the pending-request list is reloaded and the flag is lowered.
            if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
            {
                // Reloads the pending requests, the same list the send-request path refreshes, so
                // the cancelled ids drop out of it.
                RequestPlayerRequestFriends(true, _isUseCw, _isLogin);

                setRequest("OrderFriendCancel", false);
            }
        };

        if (!isNoHost)
        {
            connectStd<UserStatus>(
                strMethod,
                args,
                _isLogin,
                result,
                15
            );
        }
        else
        {
            // One SUCCESS per id, the same local shape as the other friend operations.
            System.Collections.Generic.List<OrderData.FRIEND_RESULT> dummyResult = new System.Collections.Generic.List<OrderData.FRIEND_RESULT>();
            for (int i = 0; i < _ids.Count; i++)
                dummyResult.Add(OrderData.FRIEND_RESULT.SUCCESS);
            Singleton<UserStatus>.GetInstance().orderFriendCancel = dummyResult;
            setRequest("OrderFriendCancel", false);
        }
    }

    /// <summary>
    /// リクエスト:フレンド削除
    /// </summary>
    /// <param name="_ids">フレンド削除するID, リストで送信</param>
    public void RequestOrderFriendDel(
        System.Collections.Generic.List<ulong> _ids,
        bool _isForce = false,
        bool _isUseCw = true,
        bool _isLogin = true
    )
    {
        // Same guard, keyed by the delete request name.
        if (!_isForce && isRequest("OrderFriendDel"))
            return;
        setRequest("OrderFriendDel", true);
        // The delete result is cleared before sending.
        Singleton<UserStatus>.GetInstance().orderFriendDel = null;

        Dorbetor.Log.i(name + ": Request OrderFriendDel");

        Hashtable args = new Hashtable();
        args.Add("ids", _ids);

        string strMethod = "friend_data/remove_friend";

        RequestManager.StdCallback<UserStatus> result =
        (_datas, _err, _httpcode, _recon) =>
        {
            // Unlike the send and cancel paths, deleting and accepting refresh the friend list
            // itself rather than the pending requests.
            if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
            {
                // The friend-list refresh starts before orderFriendDel is assigned on the next
                // line.
                RequestPlayerFriends(true, true, _isUseCw, _isLogin);
                // The per-id delete results are taken from the reply's orderFriendDel field.
                Singleton<UserStatus>.GetInstance().orderFriendDel = _datas.orderFriendDel;

                setRequest("OrderFriendDel", false);
            }
        };

        if (!isNoHost)
        {
            connectStd<UserStatus>(
                strMethod,
                args,
                _isLogin,
                result,
                15
            );
        }
        else
        {
            // One SUCCESS per id removed.
            System.Collections.Generic.List<OrderData.FRIEND_RESULT> dummyResult = new System.Collections.Generic.List<OrderData.FRIEND_RESULT>();
            for (int i = 0; i < _ids.Count; i++)
                dummyResult.Add(OrderData.FRIEND_RESULT.SUCCESS);
            Singleton<UserStatus>.GetInstance().orderFriendDel = dummyResult;
            setRequest("OrderFriendDel", false);
        }
    }
    /// <summary>
    /// リクエスト:フレンド承認
    /// </summary>
    /// <param name="_ids">フレンド承認するID, リストで送信</param>
    public void RequestOrderFriendAccept(
        System.Collections.Generic.List<ulong> _ids,
        bool _isForce = false,
        bool _isUseCw = true,
        bool _isLogin = true
    )
    {
        // The flag key uses Accept, while the cached field is orderFriendAdmit.
        if (!_isForce && isRequest("OrderFriendAccept"))
            return;
        setRequest("OrderFriendAccept", true);
        // The accept result is cleared before sending.
        Singleton<UserStatus>.GetInstance().orderFriendAdmit = null;

        Dorbetor.Log.i(name + ": Request OrderFriendAccept");

        Hashtable args = new Hashtable();
        args.Add("ids", _ids);

        string strMethod = "friend_data/accept_friend";

        RequestManager.StdCallback<UserStatus> result =
        (_datas, _err, _httpcode, _recon) =>
        {
            // On success, the result is stored first and then the friend list is reloaded, so
            // newly accepted friends appear in it.
            if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
            {
                Singleton<UserStatus>.GetInstance().orderFriendAdmit = _datas.orderFriendAdmit;

                // The same RequestPlayerFriends call and arguments as the delete path.
                RequestPlayerFriends(true, true, _isUseCw, _isLogin);

                setRequest("OrderFriendAccept", false);
            }
        };

        if (!isNoHost)
        {
            connectStd<UserStatus>(
                strMethod,
                args,
                _isLogin,
                result,
                15
            );
        }
        else
        {
            // One SUCCESS per accepted id.
            System.Collections.Generic.List<OrderData.FRIEND_RESULT> dummyResult = new System.Collections.Generic.List<OrderData.FRIEND_RESULT>();
            for (int i = 0; i < _ids.Count; i++)
                dummyResult.Add(OrderData.FRIEND_RESULT.SUCCESS);
            Singleton<UserStatus>.GetInstance().orderFriendAdmit = dummyResult;
            setRequest("OrderFriendAccept", false);
        }
    }
    /// <summary>
    /// リクエスト:フレンド拒否
    /// </summary>
    /// <param name="_ids">フレンド拒否するID, リストで送信</param>
    public void RequestOrderFriendReject(
        System.Collections.Generic.List<ulong> _ids,
        bool _isForce = false,
        bool _isUseCw = true,
        bool _isLogin = true
    )
    {
        // Same guard, keyed by the reject request name.
        if (!_isForce && isRequest("OrderFriendReject"))
            return;
        setRequest("OrderFriendReject", true);
        // The reject result is cleared before sending.
        Singleton<UserStatus>.GetInstance().orderFriendReject = null;

        Dorbetor.Log.i(name + ": Request OrderFriendReject");

        Hashtable args = new Hashtable();
        args.Add("ids", _ids);

        string strMethod = "friend_data/reject_friend";

        RequestManager.StdCallback<UserStatus> result =
        (_datas, _err, _httpcode, _recon) =>
        {
            // Rejecting stores the reply and lowers the flag. No friend or pending-request list is
            // reloaded here.
            if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
            {
                Singleton<UserStatus>.GetInstance().orderFriendReject = _datas.orderFriendReject;

                setRequest("OrderFriendReject", false);
            }
        };

        if (!isNoHost)
        {
            connectStd<UserStatus>(
                strMethod,
                args,
                _isLogin,
                result,
                15
            );
        }
        else
        {
            // One SUCCESS per rejected id.
            System.Collections.Generic.List<OrderData.FRIEND_RESULT> dummyResult = new System.Collections.Generic.List<OrderData.FRIEND_RESULT>();
            for (int i = 0; i < _ids.Count; i++)
                dummyResult.Add(OrderData.FRIEND_RESULT.SUCCESS);
            Singleton<UserStatus>.GetInstance().orderFriendReject = dummyResult;
            setRequest("OrderFriendReject", false);
        }
    }

    /// <summary>
    /// コールバック受け渡し用(デバッグ用)
    /// </summary>
    public void RequestFunc(string func_name)
    {
        // Unity calls the method named func_name on the MonoBehaviours of this GameObject with no
        // argument. DontRequireReceiver means no error is raised if none of them has that method.
        this.SendMessage(func_name, null, SendMessageOptions.DontRequireReceiver);
    }


    /// <summary>
    /// MUSICALリクエスト:開始
    /// </summary>
    public void RequestOrderSpendByMusical(
        int _musicalId,
        int _deckIndex = 0,
        ulong _friendId = 0,
        int _friend_leader_card_mst_id = 0,
        bool _is_use_tension = false,
        bool _is_user_event_item = false,
        PlayerData.TutorialMainID _main_tutorial_id = PlayerData.TutorialMainID.NONE,
        bool _isForce = true,
        bool _isUseCw = true,
        bool _isLogin = true
    )
    {
        // _isForce defaults to true for this request, so the busy check is skipped unless a caller
        // passes false.
        if (!_isForce && isRequest("OrderSpendByMusical"))
            return;

        // Logged before the flag is set, the reverse of the order used in the other methods.
        Dorbetor.Log.i(name + ": Request OrderSpendByMusical");

        // This flag name is shared with RequestOrderRetryByMusical, so a start and a retry each
        // mark the other as busy.
        setRequest("OrderSpendByMusical", true);

        // The deck index, friend id and friend leader card are sent with the start request, so the
        // server has the full setup for this play.
        Hashtable args = new Hashtable();
        args.Add("musical_id", _musicalId);
        args.Add("deck_index", _deckIndex);
        args.Add("friend_id", _friendId);
        args.Add("friend_leader_card_mst_id", _friend_leader_card_mst_id);
        args.Add("is_use_tension", _is_use_tension);
        // The key is is_use_event_item and is filled from the _is_user_event_item parameter.
        args.Add("is_use_event_item", _is_user_event_item);
        // The tutorial id is sent as the enum value here, while RequestOrderUpdateTutorialMain
        // casts it to int.
        args.Add("main_tutorial_id", _main_tutorial_id);

        // The endpoint that starts a musical play and spends its cost.
        string strMethod = "musical/spend_by_musical";

        // コールバック
        RequestManager.StdCallback<UserStatus> result =
        (_dat, _err, _httpcode, _recon) =>
        {
            // On success, the player's state and this musical's play data are replaced from the
            // reply.
            if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
            {
				// The whole playerState is replaced with the reply, so values such as Sp and
				// SpTime come from the server.
				Singleton<UserStatus>.GetInstance().playerState = _dat.playerState;

				// The locally cached musical entry is looked up by id and updated in place, so
				// references to it held elsewhere see the new values.
				MusicalGameData list2 = Singleton<UserStatus>.GetInstance().GetMusicalGameData(_musicalId);
				// Only the first element of the returned list is read. The reply must hold at
				// least one entry, and it is taken to be this musical.
				list2.mm_comboBorderList = _dat.musicalGameDataList[0].mm_comboBorderList;
				list2.mm_comboRewardList = _dat.musicalGameDataList[0].mm_comboRewardList;
				list2.mm_mcReward = _dat.musicalGameDataList[0].mm_mcReward;
				// The playing log id reset to 0 before sending is replaced here with the server's
				// value.
				list2.md_playingLogId = _dat.musicalGameDataList[0].md_playingLogId;
				list2.md_tensionBonusResult = _dat.musicalGameDataList[0].md_tensionBonusResult;

                // The flag is lowered before the follow-up time sync and notification calls below.
                setRequest("OrderSpendByMusical", false);

                // サーバ通信
                RequestPlayerBasicServerTime(false, true, false);
                // GetInt returns 1 when the key was never saved, so this option counts as on by
                // default.
                if (PlayerPrefs.GetInt("OptionPnoteByApRecover", 1) == 1)
                {
                    // Passes the refreshed SpTime from the new playerState to pNoteSupport.
                    pNoteSupport.localSetMessageTheatreAP(Singleton<UserStatus>.GetInstance().playerState.SpTime);
                }
            }
        };

        if (!isNoHost)
        {
            // Reset before connecting, so a non-zero md_playingLogId seen afterwards comes from
            // this start reply.
            MusicalGameData list = Singleton<UserStatus>.GetInstance().GetMusicalGameData(_musicalId);
            list.md_playingLogId = 0;

            // Sent with _isLogin, whose default here is true.
            connectStd<UserStatus>(
                strMethod,
                args,
                _isLogin,
                result,
                15
            );
        }
        else
        {
            // Locally, 10 is subtracted from Sp when a playerState exists, for example 50 becomes
            // 40. The musical data is not changed.
            if (Singleton<UserStatus>.GetInstance().playerState != null)
                Singleton<UserStatus>.GetInstance().playerState.Sp -= 10;
            setRequest("OrderSpendByMusical", false);
        }
    }

    /// <summary>
    /// MUSICALリクエスト:リトライ開始
    /// </summary>
    public void RequestOrderRetryByMusical(int _musicalId, bool _isForce = true, bool _isUseCw = true, bool _isLogin = false)
    {
        // Guarded and flagged under the start request's name, not a name of its own.
        if (!_isForce && isRequest("OrderSpendByMusical"))
            return;
        setRequest("OrderSpendByMusical", true);

        // Only the musical id is sent, so the retry depends on state the server already holds from
        // the start request.
        Hashtable args = new Hashtable();
        args.Add("musical_id", _musicalId);

        string strMethod = "musical/retry_by_musical";

        // コールバック
        RequestManager.StdCallback<UserStatus> result =
        (_dat, _err, _httpcode, _recon) =>
        {
            if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
            {
                // The reply replaces both the item stock and the player state, as a retry can use
                // items.
                Singleton<UserStatus>.GetInstance().itemStock = _dat.itemStock;
                Singleton<UserStatus>.GetInstance().playerState = _dat.playerState;
                setRequest("OrderSpendByMusical", false);
            }
        };

        if (!isNoHost)
        {
            connectStd<UserStatus>(
                strMethod,
                args,
                _isLogin,
                result,
                15
            );
        }
        else
        {
            // Locally, only the flag is lowered and no state changes.
            setRequest("OrderSpendByMusical", false);
        }
    }

    /// <summary>
    /// MUSICALリクエスト:終了
    /// </summary>
    public void RequestOrderFinishByMusical(
        int _musicalId,
        int _playingLogId,
        int _score,
        int _rank,
        int _combo,
        System.Collections.Generic.List<int> _note,
        int _retry,
        MusicalData.ComboStatus _comboStatu,
        bool _isMcClear,
        int _spFlag = 0,
        ulong _friend_id = 0,
        ulong _friend_card_data_id = 0,
        bool _isForce = true,
        bool _isUseCw = true,
        bool _isLogin = false
    )
    {
        // _isForce defaults to true, so the busy check is normally skipped.
        if (!_isForce && isRequest("OrderFinishByMusical"))
            return;
        setRequest("OrderFinishByMusical", true);

        // The play's result is sent along with the playing log id the start reply supplied, which
        // links the two requests.
        Hashtable args = new Hashtable();
        args.Add("musical_id", _musicalId);
        args.Add("playing_log_id", _playingLogId);
        args.Add("score", _score);
        args.Add("rank", _rank);
        args.Add("combo", _combo);
        // The per-note list is sent as the List object itself.
        args.Add("note_list", _note);
        args.Add("retry", _retry);
        // The combo status is sent as the enum value.
        args.Add("combo_status", _comboStatu);
        args.Add("is_mc_clear", _isMcClear);
        args.Add("special_flag", _spFlag);
        args.Add("friend_id", _friend_id);
        args.Add("friend_card_data_id", _friend_card_data_id);

        string strMethod = "musical/finish_by_musical";

        // コールバック
        RequestManager.StdCallback<UserStatus> result =
        (_dat, _err, _httpcode, _recon) =>
        {
            // On success, the finish result and any main quest clear info are stored before the
            // flag is lowered.
            if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
            {
                Singleton<UserStatus>.GetInstance().musicalFinishResult = _dat.musicalFinishResult;
                // The clear info list is replaced outright with whatever the reply holds, which
                // may be null.
                Singleton<UserStatus>.GetInstance().mainQuestClearInfoList = _dat.mainQuestClearInfoList;
                setRequest("OrderFinishByMusical", false);
                // Both null checks guard the log line, so a reply without a finish result or
                // without a love story list does not throw here.
                if (Singleton<UserStatus>.GetInstance().musicalFinishResult != null && Singleton<UserStatus>.GetInstance().musicalFinishResult.loveStoryList != null)
				{
					// Logs how many love story entries came back.
					UnityEngine.Debug.LogWarning("loveStoryList:" + Singleton<UserStatus>.GetInstance().musicalFinishResult.loveStoryList.Count);
				}
                // サーバ通信
                RequestPlayerBasicServerTime(false, true, false);
            }
        };

        if (!isNoHost)
        {
            connectStd<UserStatus>(
                strMethod,
                args,
                _isLogin,
                result,
                15
            );
        }
        else
        {
            // ダミー
            Singleton<UserStatus>.GetInstance().mainQuestClearInfoList = MainQuestClearDialogController.GetDummy();

			// Locally, a finish result is built field by field so the result screens have values
			// to show.
			Singleton<UserStatus>.GetInstance().musicalFinishResult = new UserStatus.MusicalFinishResult();

			// Both story lists get one entry each, so the code that handles them has something to
			// run on.
			Singleton<UserStatus>.GetInstance().musicalFinishResult.memberStoryList = new System.Collections.Generic.List<string>();
			Singleton<UserStatus>.GetInstance().musicalFinishResult.memberStoryList.Add("ストーリーダミーあいう");
			Singleton<UserStatus>.GetInstance().musicalFinishResult.loveStoryList = new System.Collections.Generic.List<string>();
			Singleton<UserStatus>.GetInstance().musicalFinishResult.loveStoryList.Add("ストーリーダミーあいう");

			// Marked as sent to the present box.
			Singleton<UserStatus>.GetInstance().musicalFinishResult.isGotoPresentBox = true;
			// Event points, rank and item bonus ratios are set to fixed values here.
			Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventPoint = 1000;
			Singleton<UserStatus>.GetInstance().musicalFinishResult.addRankBonusRatio = 1.5f;
			Singleton<UserStatus>.GetInstance().musicalFinishResult.addItemBonusRatio = 1.2f;

			// The event boost fields are also set to fixed values.
			Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventBoostStartTime = 10;
			Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventBoostStartPoint = 1.5f;
			Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventBoostStartTicket = 1.5f;
			Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventBoostActivePoint = 1.5f;
			Singleton<UserStatus>.GetInstance().musicalFinishResult.addEventBoostActiveTicket = 1.5f;

            // The flag is lowered after every field is set.
            setRequest("OrderFinishByMusical", false);
        }
    }

    /// <summary>
    /// デッキリクエスト:デッキ名変更
    /// </summary>
    public void RequestOrderChangeDeckName( int _index, string _name, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true )
    {
        // Same guard, keyed by the rename request name.
        if(!_isForce && isRequest("OrderChangeDeckName"))
            return;
        setRequest("OrderChangeDeckName", true);

        Dorbetor.Log.i(name + ": Request OrderChangeDeckName");

        Hashtable args = new Hashtable();
        // _index counts from 1, so deck 1 is sent as 1 and stored at playerDecks[0].
        args.Add("index", _index);
        args.Add("name", _name);

        // The deck endpoints below each return the affected deck, or all decks, which then replace
        // the cache.
        string strMethod = "card_deck/change_deck_name";

        RequestManager.StdCallback<DeckData> result =
        ( _dat, _err, _httpcode, _recon) =>
        {
            // On success, the whole cached deck is replaced with the reply, not just its name.
            if( !GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) )
            {
                // Converts the 1-based index to the list position. For example, _index 3 writes
                // playerDecks[2].
                int i = _index - 1;
                Singleton<UserStatus>.GetInstance().playerDecks[i] = _dat;
                setRequest("OrderChangeDeckName", false);
            }
        };

        if(!isNoHost)
        {
            connectStd<DeckData>(
                strMethod,
                args,
                _isLogin,
                result,
                15
            );
        }
        else
        {
            int i = _index - 1;
            // Locally, only the name is changed on the existing deck object.
            Singleton<UserStatus>.GetInstance().playerDecks[i].name = _name;
            setRequest("OrderChangeDeckName", false);
        }
    }

    /// <summary>
    /// デッキリクエスト:デッキカード変更
    /// </summary>
    public void RequestOrderChangeDeckCard( int _index, System.Collections.Generic.List<ulong> _cardIds, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true )
    {
        // Same guard, keyed by the card-change request name.
        if(!_isForce && isRequest("OrderChangeDeckCard"))
            return;
        setRequest("OrderChangeDeckCard", true);

        Dorbetor.Log.i(name + ": Request OrderChangeDeckCard");

        Hashtable args = new Hashtable();
        args.Add("index", _index);
        // The card data ids are sent as a list under ids.
        args.Add("ids", _cardIds);

        string strMethod = "card_deck/change_deck_card";

        RequestManager.StdCallback<DeckData> result =
        ( _dat, _err, _httpcode, _recon) =>
        {
            if( !GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) )
            {
                // The 1-based index is converted the same way as in the rename path.
                int i = _index - 1;
                Singleton<UserStatus>.GetInstance().playerDecks[i] = _dat;
                setRequest("OrderChangeDeckCard", false);
            }
        };

        if(!isNoHost)
        {
            connectStd<DeckData>(
                strMethod,
                args,
                _isLogin,
                result,
                15
            );
        }
        else
        {
            // Locally, the card list is written in place.
            int i = _index - 1;
            // Exactly seven slots are copied, so _cardIds must hold at least seven ids and the
            // deck at least seven card entries.
            for(int j = 0; j < 7; j++)
            {
                Singleton<UserStatus>.GetInstance().playerDecks[i].cardList[j].cardDataId = _cardIds[j];
            }
            setRequest("OrderChangeDeckCard", false);
        }
    }
    
    /// <summary>
    /// デッキリクエスト:メインデッキ変更
    /// </summary>
    public void RequestOrderSetMainDeck( int _index, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true )
    {
        // Same guard, keyed by the main-deck request name.
        if(!_isForce && isRequest("OrderSetMainDeck"))
            return;
        setRequest("OrderSetMainDeck", true);

        Dorbetor.Log.i(name + ": Request OrderSetMainDeck");

        Hashtable args = new Hashtable();
        args.Add("index", _index);

        string strMethod = "card_deck/set_main_deck";

		// Here the reply is the full deck list, because changing the main deck affects every
		// deck's flag.
		RequestManager.StdCallback<System.Collections.Generic.List<DeckData>> result =
        ( _dat, _err, _httpcode, _recon) =>
        {
            if( !GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) )
            {
                // The entire cached list is replaced in one assignment.
                Singleton<UserStatus>.GetInstance().playerDecks = _dat;
                setRequest("OrderSetMainDeck", false);
            }
        };

        if(!isNoHost)
        {
            connectStd<System.Collections.Generic.List<DeckData>>(
                strMethod,
                args,
                _isLogin,
                result,
                15
            );
        }
        else
        {
            // Locally, the 1-based index is converted and exactly one of five decks is marked
            // MAIN.
            int index = _index - 1;
            for(int i = 0; i < 5; i++)
            {
                // Only the matching deck becomes MAIN and the others become NONE. For example,
                // _index 2 gives index 1, so playerDecks[1] is MAIN.
                if( index == i)
                    Singleton<UserStatus>.GetInstance().playerDecks[i].mainFlg = DeckData.TYPE.MAIN;
                else
                    Singleton<UserStatus>.GetInstance().playerDecks[i].mainFlg = DeckData.TYPE.NONE;
            }
            setRequest("OrderSetMainDeck", false);
        }
    }

    /// <summary>
    /// デッキリクエスト:デッキ名、カード初期化
    /// </summary>
    public void RequestOrderResetDeck( int _index, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true )
    {
        // Same guard, keyed by the reset request name.
        if(!_isForce && isRequest("OrderResetDeck"))
            return;
        setRequest("OrderResetDeck", true);

        Dorbetor.Log.i(name + ": Request OrderResetDeck");

        Hashtable args = new Hashtable();
        args.Add("index", _index);

        string strMethod = "card_deck/reset_deck";

        RequestManager.StdCallback<DeckData> result =
        ( _dat, _err, _httpcode, _recon) =>
        {
            if( !GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) )
            {
                // On success, the returned reset deck replaces the cached one.
                int i = _index - 1;
                Singleton<UserStatus>.GetInstance().playerDecks[i] = _dat;
                setRequest("OrderResetDeck", false);
            }
        };

        if(!isNoHost)
        {
            connectStd<DeckData>(
                strMethod,
                args,
                _isLogin,
                result,
                15
            );
        }
        else
        {
            // Locally, the deck is reset field by field.
            int i = _index -1;
            // The name uses the 0-based position, so _index 1 gives the name デッキ0.
            Singleton<UserStatus>.GetInstance().playerDecks[i].name ="デッキ" + i;
            Singleton<UserStatus>.GetInstance().playerDecks[i].nickname = string.Empty;
            Singleton<UserStatus>.GetInstance().playerDecks[i].toughnessRank = 0;
            Singleton<UserStatus>.GetInstance().playerDecks[i].performanceRank = 0;
            // All seven card slots are set to 0.
            for(int j = 0; j < 7; j++)
            {
                Singleton<UserStatus>.GetInstance().playerDecks[i].cardList[j].cardDataId = 0;
            }
            setRequest("OrderResetDeck", false);
        }
    }


    /// <summary>
    /// デッキリクエスト:自動編成
    /// </summary>
    public void RequestOrderAutoDeck( int _index, DeckData.AUTO _auto, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true )
    {
        // Same guard, keyed by the auto-deck request name.
        if(!_isForce && isRequest("OrderAutoDeck"))
            return;
        setRequest("OrderAutoDeck", true);

        Dorbetor.Log.i(name + ": Request OrderAutoDeck");

        Hashtable args = new Hashtable();
        args.Add("index", _index);
        // The auto-build mode is sent as the enum value under type.
        args.Add("type", _auto);

        string strMethod = "card_deck/auto_deck";

        RequestManager.StdCallback<DeckData> result =
        ( _dat, _err, _httpcode, _recon) =>
        {
            if( !GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) )
            {
                // On success, the server-built deck replaces the cached one.
                int i = _index - 1;
                Singleton<UserStatus>.GetInstance().playerDecks[i] = _dat;
                setRequest("OrderAutoDeck", false);
            }
        };

        if(!isNoHost)
        {
            connectStd<DeckData>(
                strMethod,
                args,
                _isLogin,
                result,
                15
            );
        }
        else
        {
            // Locally, fixed names and ranks are written, and cards are taken from stock in order.
            int i = _index -1;
            Singleton<UserStatus>.GetInstance().playerDecks[i].name ="デッキ" + i;
            Singleton<UserStatus>.GetInstance().playerDecks[i].nickname = string.Empty;
            Singleton<UserStatus>.GetInstance().playerDecks[i].toughnessRank = 1;
            Singleton<UserStatus>.GetInstance().playerDecks[i].performanceRank = 2;
            // The deck is filled from the first seven entries of cardStock, so the stock must hold
            // at least seven cards.
            for(int j = 0; j < 7; j++)
            {
                Singleton<UserStatus>.GetInstance().playerDecks[i].cardList[j].cardDataId = Singleton<UserStatus>.GetInstance().cardStock[j].dataId;
                // Slot indexes are written as 1-based: slot 0 gets index 1.
                Singleton<UserStatus>.GetInstance().playerDecks[i].cardList[j].index = j + 1;
            }
            setRequest("OrderAutoDeck", false);
        }
    }

    /// <summary>
    /// スタミナ回復リクエスト
    /// </summary>
    public void RequestOrderHealStamina(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        // Same guard, keyed by the stamina request name.
        if (!_isForce && isRequest("OrderHealStamina"))
            return;
        setRequest("OrderHealStamina", true);
        Dorbetor.Log.i(name + ": Request OrderHealStamina");

        // Sent with no arguments; the server decides how the heal is applied.
        Hashtable args = new Hashtable();

        string strMethod = "user_data/heal_stamina";

        RequestManager.StdCallback<PlayerData.State> result =
        (_dat, _err, _httpcode, _recon) =>
        {
            // The reply is a PlayerData.State that replaces playerState outright.
            if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
            {
                Singleton<UserStatus>.GetInstance().playerState = _dat;
                setRequest("OrderHealStamina", false);
                // A server time sync follows, with the same arguments as the musical requests.
                RequestPlayerBasicServerTime(false, true, false);
                // When Sp reaches SpMax or more after healing, pNoteSupport.localClearSetting is
                // called.
                if (Singleton<UserStatus>.GetInstance().playerState.Sp >= Singleton<UserStatus>.GetInstance().playerState.SpMax)
                    pNoteSupport.localClearSetting();
            }
        };

        if (!isNoHost)
        {
            connectStd<PlayerData.State>(strMethod, args, _isLogin, result, 15);
        }
        else
        {
            // Locally, stamina is set straight to its maximum.
            Singleton<UserStatus>.GetInstance().playerState.Sp = Singleton<UserStatus>.GetInstance().playerState.SpMax;
            setRequest("OrderHealStamina", false);
        }
    }

    /// <summary>
    /// TUTORIAL_MAINリクエスト: submain
    /// </summary>
    public void RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID _tutorialMainID = PlayerData.TutorialMainID.NONE, bool _isForce = false, bool _isUseCw = true, bool _isLogin = false)
    {
        // _isLogin defaults to false for this request.
        if (!_isForce && isRequest("OrderUpdateTutorialMain"))
            return;
        setRequest("OrderUpdateTutorialMain", true);
        Dorbetor.Log.i(name + ": Request OrderUpdateTutorialMain");

        Hashtable args = new Hashtable();
        // The enum is cast to int before sending.
        args.Add("tutorialMainID", (int)_tutorialMainID);

        string strMethod = "user_data/update_tutorial_main";

        // The time since startup is recorded when the request is sent and truncated to whole
        // seconds. For example, 12.7 becomes 12.
        int sendTime = (int)UnityEngine.Time.realtimeSinceStartup;

        RequestManager.StdCallback<PlayerData.Basic> result =
        (_dat, _err, _httpcode, _recon) =>
        {
            // On success, the send time is written into the reply before it replaces playerBasic.
            if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
            {
                // The lambda captures sendTime, so localTime marks when the request was sent, not
                // when the reply arrived.
                _dat.localTime = sendTime;
                Singleton<UserStatus>.GetInstance().playerBasic = _dat;
                // A server time sync follows the store.
                RequestPlayerBasicServerTime(false, true, false);

                setRequest("OrderUpdateTutorialMain", false);
            }
        };

        if (!isNoHost)
        {
            connectStd<PlayerData.Basic>(strMethod, args, _isLogin, result, 15);
        }
        else
        {
            // Locally, only the flag is lowered and the tutorial state is not changed.
            setRequest("OrderUpdateTutorialMain", false);
        }
    }

}
