/*
 * Sends the player's comment, card, item, gift and theatre requests to the game server and stores
 * each reply in the shared UserStatus singleton. Each request has a busy flag keyed by name:
 * isRequest checks it and setRequest sets it before sending and clears it when the request
 * finishes. The parameters go into a Hashtable, which connectStd posts to an endpoint path. The
 * callback treats the call as successful when GetErrorResponce returns false, then writes the
 * result into UserStatus, sometimes starts follow-up requests, and clears the flag. When isNoHost
 * is set, no request is sent; the method fills UserStatus with local placeholder data and clears
 * the flag at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Dorbetor;

/// <summary>
/// リクエスト管理クラス
/// ★★★ 注意！！ リクエストの追加をする場合には RequestManagerにも条件を追加してください ★★★
/// </summary>
public partial class RequestManager : MonoSingleton<RequestManager>
{
	/******************************
	 * Dorbetor.I3.DORBETOR.SSS.Network.RequestManagerNetwork.cs
	 * スーパースターシアター：リクエスト管理
	 *****************************/

	/* =====================================================
	 * マイコメント変更
	 * -----------------------------------------------------
	 * <料理長のリクエストコメントを更新します>
	 * 料理長の一言コメント更新の際に使用します。
	 * _isForce	    : パラメータ ... 多重リクエスト処理を行想定（使用しなければfalseで固定）
	 * _isUseCw     : パラメータ ... Cwダイアログを使用するか否か（使用しなければfalseで固定）
	 * _isLogin     : パラメータ ... ログイン確認をするか否か（使用しなければfalseで固定）
	 */
	public void RequestOrderEntryPlayerMyselfComment(string _comment, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		// リクエスト中にリクエスト要求が来た場合は直前のリクエストはキャンセルされます
		if (!_isForce && isRequest("OrderEntryPlayerMyselfComment"))
		{
			// While this name is flagged busy and the call is not forced, the method returns here
			// without sending anything, so this call's comment is dropped and the request already
			// in flight keeps running.
			return;
		}
		// The flag is cleared only in the success path of the callback or in the offline branch,
		// so a reply that GetErrorResponce reports as an error leaves the name flagged busy.
		setRequest("OrderEntryPlayerMyselfComment", true);

		Log.i(name + ": Request OrderEntryPlayerMyselfComment");

		Hashtable ohash = new Hashtable();
		// The key "myself" decides which comment field the server updates; the three comment
		// methods share one endpoint and differ only in this key.
		ohash.Add("myself",		            _comment);

		// The same endpoint path is used by RequestOrderEntryPlayerThxComment and
		// RequestOrderEntryPlayerComment.
		string strMethod = "user_data/entry_player_comment";
		// Whole seconds since the app started, taken when the request is sent rather than when the
		// reply arrives; for example, 1234.8 seconds becomes 1234.
		int sendTime = (int)Time.realtimeSinceStartup;

		// isNoHost chooses between a real server call and the local placeholder branch below.
		if (!isNoHost)
		{
			// connectStd turns the reply into a PlayerData.Basic and calls the lambda with the
			// data, the error, the HTTP status and the reconnect value.
			connectStd<PlayerData.Basic>(strMethod, ohash, _isLogin, (_dat, _err, _httpcode, _recon) => {
				// GetErrorResponce returns true when the reply is an error, and it gets _isUseCw
				// to decide how to report it; only a false result reaches the update below.
				if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
				{
					// 受信時に送信時間の更新（リクエストマネージャ標準のサーバー時間取得機能で更新されるのを意図的に潰す）
					_dat.localTime = sendTime;
					// The whole playerBasic object is replaced by the reply instead of being
					// merged field by field.
					UserStatus.GetInstance().playerBasic = _dat;

					// 開始基礎情報更新
					RequestPlayerBasicServerTime(false, true, false);

					// The flag is cleared after the follow-up basic-info request has been started,
					// not after that request has finished.
					setRequest("OrderEntryPlayerMyselfComment", false);
				}
			}, 15);
		}
		else
		{
			// The offline branch creates playerBasic only when it is missing, so any other fields
			// already loaded are kept.
			if (UserStatus.GetInstance().playerBasic == null)
			{
				UserStatus.GetInstance().playerBasic = new PlayerData.Basic();
			}
			// Offline, a fixed text stands in for the server's value, and the _comment argument is
			// not used.
			UserStatus.GetInstance().playerBasic.myselfComment = "よろしくお願いします。";

			setRequest("OrderEntryPlayerMyselfComment", false);
		}
	}
	/* =====================================================
	 * ありがとうコメント変更
	 * -----------------------------------------------------
	 * <最後にありがとうございますコメントを送ったキャストに向けた料理長の一言コメントを更新します>
	 * 料理長の一言コメント更新の際に使用します。
	 * _isForce	    : 固定 : true（上記引数を、多重リクエスト処理を行わないで固定で使用）
	 * _isUseCw     : 固定 : false（Cwダイアログを使用しないで固定で使用）
	 * _isLogin     : 固定 : false（ログイン確認をしないで固定で使用）
	 */
	public void RequestOrderEntryPlayerThxComment(string _comment, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		// リクエスト中にリクエスト要求が来た場合は直前のリクエストはキャンセルされます
		if (!_isForce && isRequest("OrderEntryPlayerThxComment"))
		{
			return;
		}
		setRequest("OrderEntryPlayerThxComment", true);

		Log.i(name + ": Request OrderEntryPlayerThxComment");

		Hashtable ohash = new Hashtable();
		// The key "thx" makes the shared endpoint update the thank-you comment.
		ohash.Add("thx", _comment);

		string strMethod = "user_data/entry_player_comment";
		int sendTime = (int)Time.realtimeSinceStartup;

		if (!isNoHost)
		{
			connectStd<PlayerData.Basic>(strMethod, ohash, _isLogin, (_dat, _err, _httpcode, _recon) => {
				if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
				{
					// 受信時に送信時間の更新（リクエストマネージャ標準のサーバー時間取得機能で更新されるのを意図的に潰す）
					_dat.localTime = sendTime;
					// The reply replaces playerBasic as a whole, with localTime overwritten by
					// this call's send time.
					UserStatus.GetInstance().playerBasic = _dat;

					// 開始基礎情報更新
					RequestPlayerBasicServerTime(false, true, false);

					setRequest("OrderEntryPlayerThxComment", false);
				}
			}, 15);
		}
		else
		{
			if (UserStatus.GetInstance().playerBasic == null)
			{
				UserStatus.GetInstance().playerBasic = new PlayerData.Basic();
			}
			// Only thxComment is set offline; the other comment fields keep their current values.
			UserStatus.GetInstance().playerBasic.thxComment = "来てくれてありがとう！";

			setRequest("OrderEntryPlayerThxComment", false);
		}
	}
	/* =====================================================
	 * キャストコメント変更
	 * -----------------------------------------------------
	 * <キャスト一覧のリクエストコメント（基本誘うタイミングで料理長のプレイヤーがキャストに送るコメント）を更新します>
	 * キャスト一覧のリクエストコメント（基本誘うタイミングで料理長のプレイヤーがキャストに送るコメント）更新の際に使用します。
	 * 他プレイヤー用の料理長に向けた一言コメントではない
	 * _isForce	    : 固定 : true（上記引数を、多重リクエスト処理を行わないで固定で使用）
	 * _isUseCw     : 固定 : false（Cwダイアログを使用しないで固定で使用）
	 * _isLogin     : 固定 : false（ログイン確認をしないで固定で使用）
	 */
	public void RequestOrderEntryPlayerComment(string _comment, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		// リクエスト中にリクエスト要求が来た場合は直前のリクエストはキャンセルされます
		if (!_isForce && isRequest("OrderEntryPlayerComment"))
		{
			return;
		}
		setRequest("OrderEntryPlayerComment", true);

		Log.i(name + ": Request OrderEntryPlayerComment");

		Hashtable ohash = new Hashtable();
		// The key "comment" makes the shared endpoint update the comment sent to casts from the
		// cast list.
		ohash.Add("comment", _comment);

		string strMethod = "user_data/entry_player_comment";
		int sendTime = (int)Time.realtimeSinceStartup;

		if (!isNoHost)
		{
			connectStd<PlayerData.Basic>(strMethod, ohash, _isLogin, (_dat, _err, _httpcode, _recon) => {
				if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
				{
					// 受信時に送信時間の更新（リクエストマネージャ標準のサーバー時間取得機能で更新されるのを意図的に潰す）
					_dat.localTime = sendTime;
					// Same replace-then-refresh order as the other comment requests.
					UserStatus.GetInstance().playerBasic = _dat;

					// 開始基礎情報更新
					RequestPlayerBasicServerTime(false, true, false);
					// 報酬確認（キャストにコメントを送信した場合）
					RequestGetRewardQuest(false, true, true);

					// The flag is cleared after both follow-ups have been started; of the three
					// comment requests, only this one also asks for quest rewards.
					setRequest("OrderEntryPlayerComment", false);
				}
			}, 15);
		}
		else
		{
			if (UserStatus.GetInstance().playerBasic == null)
			{
				UserStatus.GetInstance().playerBasic = new PlayerData.Basic();
			}
			// Offline, only the comment field is set, again to fixed text.
			UserStatus.GetInstance().playerBasic.comment = "遊びにきたよ！";

			setRequest("OrderEntryPlayerComment", false);
		}
	}
	/* =====================================================
	 * カード合成
	 * -----------------------------------------------------
	 * <カードにカードを合成します>
	 * カード一覧やカードホルダ画面でカードを合体させる際に使用します
	 * _cardId		: 指定 : カードデータID
	 * _matIds		: 指定 : 素材として使用するカードIDリスト
	 * _isForce	    : 固定 : true（上記引数を、多重リクエスト処理を行わないで固定で使用）
	 * _isUseCw     : 指定 : true / false（Cwダイアログを使用するか）
	 * _isLogin     : 固定 : false（ログイン確認をしないで固定で使用）
	 */
	public void RequestOrderCardMerg(ulong _cardId, List<ulong> _matIds, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
			// リクエスト中にリクエスト要求が来た場合は直前のリクエストはキャンセルされます
			if (!_isForce && isRequest("OrderCardMerg"))
			{
				return;
			}
			// orderMerg is cleared just after this, so code that reads it sees null until a
			// successful reply fills it; after an error it stays null.
			setRequest("OrderCardMerg", true);

			// 結果データ初期化
			UserStatus.GetInstance().orderMerg = null;

			Log.i(name + ": Request OrderCardMerg");

			Hashtable ohash = new Hashtable();
			// The id of the base card that receives the merge.
			ohash.Add("base_id", _cardId);
			// The list of material card ids is sent as a list under "ids".
			ohash.Add("ids", _matIds);

			string strMethod = "card_data/merg_card_list";

			if (!isNoHost)
			{
				// The reply is turned into an OrderData.Merg, which holds at least the resulting
				// afterCard.
				connectStd<OrderData.Merg>(strMethod, ohash, _isLogin, (_dat, _err, _httpcode, _recon) => {
					if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
					{
						//結果データ
						UserStatus.GetInstance().orderMerg = _dat;
						//レベルが壊れると洒落にならないので
						if (_dat.afterCard.isMaxParameter)
						{
							// castingMergBaseCardDataId is reset to 0 only when the merged card
							// has reached its maximum parameters; otherwise the stored base id
							// stays, so the same base can be merged again.
							UserStatus.GetInstance().castingMergBaseCardDataId = 0;
						}
						// The flag is cleared after the result is stored and the base id has been
						// handled.
						setRequest("OrderCardMerg", false);
					}
				}, 15);
			}
			else
			{
				// The offline result is a new Merg whose afterCard comes from
				// CardData.getTestData(0).
				UserStatus.GetInstance().orderMerg = new OrderData.Merg();
				UserStatus.GetInstance().orderMerg.afterCard = CardData.getTestData(0);
				setRequest("OrderCardMerg", false);
			}
	}
	/* =====================================================
	 * カード進化
	 * -----------------------------------------------------
	 * <カードに別のカードを融合させる＝進化(アウェイク)させる>
	 * カード一覧やカードホルダ画面でカードを進化させる
	 * _baseCardId		: 指定 : カードデータID
	 * _fusionCardId	: 指定 : カードデータID
	 * _isForce	        : 固定 : true（上記引数を、多重リクエスト処理を行わないで固定で使用）
	 * _isUseCw         : 指定 : true / false（Cwダイアログを使用するか）
	 * _isLogin         : 固定 : false（ログイン確認をしないで固定で使用）
	 */
	public void RequestOrderCardAwake(ulong _baseCardId, ulong _fusionCardId, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
			// リクエスト中にリクエスト要求が来た場合は直前のリクエストはキャンセルされます
			if (!_isForce && isRequest("OrderCardAwake"))
			{
				return;
			}
			// orderAwake is set to null next, so until a successful reply arrives it reads as
			// null.
			setRequest("OrderCardAwake", true);

			// 結果データ初期化
			UserStatus.GetInstance().orderAwake = null;

			Log.i(name + ": Request OrderEvo");

			Hashtable ohash = new Hashtable();
			// Base card to be awakened.
			ohash.Add("base_id", _baseCardId);
			// Card fused into the base card.
			ohash.Add("fusion_id", _fusionCardId);

			string strMethod = "card_data/awake_card_list";

			if (!isNoHost)
			{
				connectStd<OrderData.Awake>(strMethod, ohash, _isLogin, (_dat, _err, _httpcode, _recon) => {
					if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
					{
						//結果データ
						UserStatus.GetInstance().orderAwake = _dat;
						//素材か併合元だったら結果表示に戻る
						ulong castingId = UserStatus.GetInstance().castingMergBaseCardDataId;
						// The stored base id is reset when either card in the awakening matches
						// it. For example, a stored id of 500 with base 500 and fusion 600 resets
						// it to 0, while base 700 with fusion 600 leaves 500 in place.
						if (_baseCardId == castingId || _fusionCardId == castingId)
						{
							// 0 is the reset value, the same one RequestOrderCardMerg uses.
							UserStatus.GetInstance().castingMergBaseCardDataId = 0;
						}
						setRequest("OrderCardAwake", false);
					}
				}, 15);
			}
			else
			{
				// Offline, the awaken result also uses test card data 0.
				UserStatus.GetInstance().orderAwake = new OrderData.Awake();
				UserStatus.GetInstance().orderAwake.afterCard = CardData.getTestData(0);
				setRequest("OrderCardAwake", false);
			}
	}
	/* =====================================================
	 * カード保護変更
	 * -----------------------------------------------------
	 * <カードのロック状態を変更>
	 * カードの個別在庫ロック情報を変更します。
	 * _cardDataId	: 指定 : カードデータID
	 * _isProtected : 指定 :  0：解除 / 1：ロック
	 * _isForce	    : 固定 : true（上記引数を、多重リクエスト処理を行わないで固定で使用）
	 * _isUseCw     : 指定 : true / false（Cwダイアログを使用するか）
	 * _isLogin     : 固定 : false（ログイン確認をしないで固定で使用）
	 */
	public void RequestOrderCardChangeProtected(ulong _cardDataId, int _isProtected, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
			// リクエスト中にリクエスト要求が来た場合は直前のリクエストはキャンセルされます
			if (!_isForce && isRequest("OrderCardChangeProtected"))
			{
				return;
			}
			setRequest("OrderCardChangeProtected", true);

			Log.i(name + ": Request OrderCardChangeProtected");

			Hashtable ohash = new Hashtable();
			ohash.Add("data_id", _cardDataId);
			// The int sent as "flg" is stored unchanged in the card's isLock field once the
			// request succeeds (0 unlocks, 1 locks, as documented above).
			ohash.Add("flg", _isProtected);

			string strMethod = "card_data/change_protected";

			if (!isNoHost)
			{
				// The reply is typed as bool but is not read; the cached card is updated from the
				// argument instead.
				connectStd<bool>(strMethod, ohash, _isLogin, (_dat, _err, _httpcode, _recon) => {
					if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
					{
						// The card is looked up in the UserStatus cache by its data id and changed
						// in place.
						CardData card = UserStatus.GetInstance().GetCardData(_cardDataId);
						card.isLock = _isProtected;
						setRequest("OrderCardChangeProtected", false);
					}
				}, 15);
			}
			else
			{
				// Offline, the same local change is made without a server call.
				CardData card = UserStatus.GetInstance().GetCardData(_cardDataId);
				card.isLock = _isProtected;
				setRequest("OrderCardChangeProtected", false);
			}
	}
	/* =====================================================
	 * カード表示タイプ変更
	 * -----------------------------------------------------
	 * <カードを、表示(デフォルト)するか、マイベストにするかを変更>
	 * カードの個別在庫デコ情報を変更します。
	 * 表示(デフォルト)かマイベスト設定を出来ます。
	 * _cardDataId	: 指定 : カードデータID
	 * _isShowType	: 指定 :  デフォルトで表示か（常に表示可）/ マイベスト設定
	 * _isForce	    : 固定 : true（上記引数を、多重リクエスト処理を行わないで固定で使用）
	 * _isUseCw     : 指定 : true / false（Cwダイアログを使用するか）
	 * _isLogin     : 固定 : false（ログイン確認をしないで固定で使用）
	 */
	public void RequestOrderCardChangeShowType(ulong _cardDataId, int _isShowType, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
			// リクエスト中にリクエスト要求が来た場合は直前のリクエストはキャンセルされます
			if (!_isForce && isRequest("OrderCardChangeShowType"))
			{
				return;
			}
			setRequest("OrderCardChangeShowType", true);

			Log.i(name + ": Request OrderCardChangeShowType");

			Hashtable ohash = new Hashtable();
			ohash.Add("data_id", _cardDataId);
			// The int is sent as "type" and later stored unchanged as the card's showType.
			ohash.Add("type", _isShowType);

			string strMethod = "card_data/change_showtype";

			if (!isNoHost)
			{
				// As with the protect request, the bool reply is ignored and only success counts.
				connectStd<bool>(strMethod, ohash, _isLogin, (_dat, _err, _httpcode, _recon) => {
					if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
					{
						CardData card = UserStatus.GetInstance().GetCardData(_cardDataId);
						// The cached card's showType is updated in place after a successful reply.
						card.showType = _isShowType;
						setRequest("OrderCardChangeShowType", false);
					}
				}, 15);
			}
			else
			{
				// Offline, the same in-place update is made.
				CardData card = UserStatus.GetInstance().GetCardData(_cardDataId);
				card.showType = _isShowType;
				setRequest("OrderCardChangeShowType", false);
			}
	}
	/* =====================================================
	 * アイテム使用
	 * -----------------------------------------------------
	 * <アイテムを使用>
	 * アイテム使用処理を行います
	 * _itemId	            : 指定 : アイテムID
	 * _num	    			: 指定 : 個数
	 * _isForce	            : 指定 : 上記を繰り返し使用する場合に使用（通常使用時３回まで）
	 * _isUseCw             : 固定 : true
	 * _isLogin				: 固定 : true（ログイン確認を行う）
	 */
	public void RequestOrderUseItem(int _itemId, int _num = 1, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
			// リクエスト中にリクエスト要求が来た場合は直前のリクエストはキャンセルされます
			if (!_isForce && isRequest("OrderUseItem"))
			{
				return;
			}

			// Here the log line comes before the busy flag is set, while most requests above set
			// the flag first; the flag is still set before anything is sent.
			Log.i(name + ": Request OrderUseItem");

			setRequest("OrderUseItem", true);

			Hashtable ohash = new Hashtable();
			ohash.Add("item_id", _itemId);
			// _num defaults to 1, so one item is used unless the caller passes another count.
			ohash.Add("num", _num);

			string strMethod = "item_data/use_item";

			if (!isNoHost)
			{
				// The reply is turned into a PlayerData.State, the player's state after the item
				// is used.
				connectStd<PlayerData.State>(strMethod, ohash, _isLogin, (_dat, _err, _httpcode, _recon) => {
					if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
					{
						// The whole playerState is replaced by the reply.
						UserStatus.GetInstance().playerState = _dat;

						// Unlike the comment requests, this flag is cleared before the basic-info
						// refresh is started.
						setRequest("OrderUseItem", false);

						// 基礎情報更新
						RequestPlayerBasicServerTime(false, true, false);
					}
				}, 15);
			}
			else
			{
				// Offline, the flag is only cleared; no item or state data changes.
				setRequest("OrderUseItem", false);
			}
	}
	/* =====================================================
	 * アイテム売却
	 * -----------------------------------------------------
	 * <アイテムを売却>
	 * アイテム売却処理を行います
	 * _itemStdId           : 指定 : アイテム固有のID
	 * _num	    			: 指定 : 個数
	 * _isForce	            : 指定 : 上記を繰り返し使用する場合に使用
	 * _isUseCw             : 指定 : true/false
	 * _isLogin				: 指定 : true/false（ログイン確認を行う）
	 */
	public void RequestOrderSellItem(int _itemStdId, int _num, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
			// リクエスト中にリクエスト要求が来た場合は直前のリクエストはキャンセルされます
			if (!_isForce && isRequest("OrderSellItem"))
			{
				return;
			}

			Log.i(name + ": Request OrderSellItem");

			setRequest("OrderSellItem", true);

			Hashtable ohash = new Hashtable();
			ohash.Add("iid", _itemStdId);
			ohash.Add("num", _num);

			string strMethod = "sell_item";

			setRequest("OrderSellItem", false);
	}
	/* =====================================================
	 * キャストへのギフト実行
	 * -----------------------------------------------------
	 * <キャストにギフトを送る>
	 * ギフト送信演出時に送信＆ギフト結果を受信します。
	 * _charaID             : 指定 : キャラクターID
	 * _itemStdId    		: 指定 : ギフト固有のID
	 * _num	    			: 固定 : 1
	 * _isForce	            : 固定 : true（上記引数を、多重リクエスト処理を行わないで固定で使用）
	 * _isUseCw             : 固定 : true
	 * _isLogin				: 固定 : false（ログイン確認をしないで固定で使用）
	 */
	public void RequestOrderGiftItem(int _charaID, int _itemStdId, int _num = 0, bool _isForce = true, bool _isUseCw = true, bool _isLogin = true)
	{
			// リクエスト中にリクエスト要求が来た場合は直前のリクエストはキャンセルされます
			if (!_isForce && isRequest("OrderGiftItem"))
			{
				// _isForce defaults to true here, so the busy check applies only when a caller
				// passes false.
				return;
			}

			Log.i(name + ": Request OrderGiftItem");

			setRequest("OrderGiftItem", true);

			Hashtable ohash = new Hashtable();
			ohash.Add("char_id", _charaID);
			ohash.Add("present_id", _itemStdId);
			// _num defaults to 0 and is sent as given.
			ohash.Add("num", _num);

			string strMethod = "backstage/send_present";

			if (!isNoHost)
			{
				// The reply is turned into a GiftData.GiftResult, stored whole in giftResult and
				// also used to update the cast's cached data.
				connectStd<GiftData.GiftResult>(strMethod, ohash, _isLogin, (_dat, _err, _httpcode, _recon) => {
					if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
					{
						UserStatus.GetInstance().giftResult = _dat;

						// The cast's data is taken from the cache by id; presentNum goes up by
						// exactly one for each successful send, whatever _num is.
						CharacterData charaData = UserStatus.GetInstance().GetCharaData(_charaID);
						charaData.presentNum ++;
						// The affection fields are copied from the reply only when love_up is
						// positive; otherwise the cached values stay as they are.
						if (_dat.love_up > 0)
						{
							charaData.lovelyExp = _dat.lovelyExp;
							charaData.lovelyExpMax = _dat.lovelyExpMax;
							charaData.lovelyExpTotal = _dat.lovelyExpTotal;
							charaData.lovelyLvNum = _dat.lovelyLvNum;
						}
						// The cached maximum affection level is written into the stored result, so
						// code that reads giftResult also gets the cap; the tutorial version does
						// not do this.
						_dat.lovelyLvMax = charaData.lovelyLvMax;
						// The changed cast data is written back to the cache through SetCharaData.
						UserStatus.GetInstance().SetCharaData(charaData);

						setRequest("OrderGiftItem", false);
					}
				}, 15);
			}
			else
			{
				// demo用
				GiftData.GiftResult giftData = new GiftData.GiftResult();

				// 4種類の結果からランダムに決める
				int resRandom = UnityEngine.Random.Range(0, 4);
				// With integer arguments, UnityEngine.Random.Range leaves out the upper bound, so
				// resRandom is 0 to 3 and is cast straight to a result type.
				giftData.result = (GiftData.GiftResult.RESULT_TYPE)resRandom;

				// 2/3の確率で親愛度が成長したことにする
				giftData.love_before = UnityEngine.Random.Range(0, 9900);
				// love_after starts equal to love_before and grows only if the random check below
				// passes.
				giftData.love_after = giftData.love_before;
				// Range(0, 3) returns 0, 1 or 2, so the growth branch runs in two of three cases.
				if (UnityEngine.Random.Range(0, 3) > 0)
				{
					// The growth amount is 50 to 99.
					giftData.love_up = UnityEngine.Random.Range(50, 100);
					giftData.love_after += giftData.love_up;
				}

				// 変える文字実装
				giftData.love_storyList = new List<string>();
				// Integer division by 100 compares hundreds bands. For example, 1470 growing by 60
				// gives 1530, and 15 > 14 adds the two story entries; 1410 growing by 50 gives
				// 1460 and adds none.
				if (giftData.love_after / 100 > giftData.love_before / 100)
				{
					giftData.love_storyList.Add("ときめきの予感");
					giftData.love_storyList.Add("衝撃の告白！？");
				}

				// 緊張度は乱数で決める。
				giftData.tension_before = UnityEngine.Random.Range(0, 100);
				// Tension starts at 0 to 99 and rises by 10 to 19.
				giftData.tension_after = giftData.tension_before + UnityEngine.Random.Range(10, 20);
				if (giftData.tension_after > 100)
				{
					// The cap keeps tension at 100 or less; for example, 95 plus 15 gives 110,
					// which is set to 100.
					giftData.tension_after = 100;
				}

				// The script id is the cast id times 1000 plus the result index plus one; for
				// example, cast 12 with resRandom 2 gives 12003.
				giftData.result_script_id = _charaID * 1000 + (resRandom+1);

				// The placeholder result goes into the same field the server path fills.
				UserStatus.GetInstance().giftResult = giftData;

				setRequest("OrderGiftItem", false);
			}
	}


	/* =====================================================
	 * キャストへのギフト実行(チュートリアル専用)
	 * -----------------------------------------------------
	 * <キャストにギフトを送る>
	 * ギフト送信演出時に送信＆ギフト結果を受信します。
	 * _charaID             : 指定 : キャラクターID
	 * _itemStdId    		: 指定 : ギフト固有のID
	 * _num	    			: 固定 : 1
	 * _isForce	            : 固定 : true（上記引数を、多重リクエスト処理を行わないで固定で使用）
	 * _isUseCw             : 固定 : true
	 * _isLogin				: 固定 : false（ログイン確認をしないで固定で使用）
	 */
	public void RequestOrderGiftItemTutorial(int _charaID, int _itemStdId, int _num = 0, bool _isForce = true, bool _isUseCw = true, bool _isLogin = true)
	{
			// リクエスト中にリクエスト要求が来た場合は直前のリクエストはキャンセルされます
			if (!_isForce && isRequest("OrderGiftItemTutorial"))
			{
				return;
			}

			Log.i(name + ": Request OrderGiftItemTutorial");

			// The tutorial request uses its own busy-flag name, so it does not block the normal
			// gift request or get blocked by it.
			setRequest("OrderGiftItemTutorial", true);

			Hashtable ohash = new Hashtable();
			ohash.Add("char_id", _charaID);
			ohash.Add("present_id", _itemStdId);
			ohash.Add("num", _num);

			// Tutorial endpoint; the parameters match RequestOrderGiftItem.
			string strMethod = "backstage/send_present_tutorial";

			if (!isNoHost)
			{
				connectStd<GiftData.GiftResult>(strMethod, ohash, _isLogin, (_dat, _err, _httpcode, _recon) => {
					if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
					{
						UserStatus.GetInstance().giftResult = _dat;

						CharacterData charaData = UserStatus.GetInstance().GetCharaData(_charaID);
						charaData.presentNum ++;
						if (_dat.love_up > 0)
						{
							charaData.lovelyExp = _dat.lovelyExp;
							charaData.lovelyExpMax = _dat.lovelyExpMax;
							charaData.lovelyExpTotal = _dat.lovelyExpTotal;
							charaData.lovelyLvNum = _dat.lovelyLvNum;
						}
						// Write-back as in the normal gift request, but the reply's lovelyLvMax is
						// not set here.
						UserStatus.GetInstance().SetCharaData(charaData);

						setRequest("OrderGiftItemTutorial", false);
					}
				}, 15);
			}
			else
			{
				// demo用
				GiftData.GiftResult giftData = new GiftData.GiftResult();

				// 4種類の結果からランダムに決める
				int resRandom = UnityEngine.Random.Range(0, 4);
				// The placeholder logic repeats RequestOrderGiftItem's offline branch step for
				// step.
				giftData.result = (GiftData.GiftResult.RESULT_TYPE)resRandom;

				// 2/3の確率で親愛度が成長したことにする
				giftData.love_before = UnityEngine.Random.Range(0, 9900);
				giftData.love_after = giftData.love_before;
				if (UnityEngine.Random.Range(0, 3) > 0)
				{
					giftData.love_up = UnityEngine.Random.Range(50, 100);
					giftData.love_after += giftData.love_up;
				}

				// 変える文字実装
				giftData.love_storyList = new List<string>();
				if (giftData.love_after / 100 > giftData.love_before / 100)
				{
					giftData.love_storyList.Add("ときめきの予感");
					giftData.love_storyList.Add("衝撃の告白！？");
				}

				// 緊張度は乱数で決める。
				giftData.tension_before = UnityEngine.Random.Range(0, 100);
				giftData.tension_after = giftData.tension_before + UnityEngine.Random.Range(10, 20);
				if (giftData.tension_after > 100)
				{
					giftData.tension_after = 100;
				}

				// Same script id formula as the normal gift placeholder.
				giftData.result_script_id = _charaID * 1000 + (resRandom+1);

				UserStatus.GetInstance().giftResult = giftData;

				// The flag is cleared under the tutorial name only.
				setRequest("OrderGiftItemTutorial", false);
			}
	}

	/* =====================================================
	 * カード売却
	 * -----------------------------------------------------
	 * <複数枚のカードを売却>
	 * _cards			    : 指定 : カード売却のデータID
	 * _isForce	    		: 固定 : true（上記引数を、多重リクエスト処理を行わないで固定で使用）
	 * _isUseCw             : 指定 : true
	 * _isLogin             : 固定 : false（ログイン確認をしないで固定で使用）
	 */
	public void RequestOrderCardSell(List<ulong> _cards, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
			// リクエスト中にリクエスト要求が来た場合は直前のリクエストはキャンセルされます
			if (!_isForce && isRequest("OrderCardSell"))
			{
				return;
			}

			Log.i(name + ": Request OrderCardSell");

			setRequest("OrderCardSell", true);

			Hashtable ohash = new Hashtable();
			// The card ids to sell are sent as a list under "ids".
			ohash.Add("ids", _cards);

			string strMethod = "card_data/buy_card_list";

			if (!isNoHost)
			{
				// The reply is turned into a PlayerData.State, the player's state after the sale.
				connectStd<PlayerData.State>(strMethod, ohash, _isLogin, (_dat, _err, _httpcode, _recon) => {
					if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
					{
						// 売却結果取得
						UserStatus.GetInstance().playerState = _dat;

						// The flag is cleared only after playerState has been replaced.
						setRequest("OrderCardSell", false);
					}
				}, 15);
			}
			else
			{
				// Offline, no cards are removed and the state is not changed.
				setRequest("OrderCardSell", false);
			}
	}
	/* =====================================================
	 * シアター：ニューバッジOFFリクエスト
	 * -----------------------------------------------------
	 * ニューバッジをOFFにするリクエストを送信。
	 * _isForce	            : 指定 : 上記を繰り返し使用する場合に使用
	 * _isUseCw             : 指定 : true/false
	 * _isLogin				: 指定 : true/false（ログイン確認を行う）
	 */
	public void RequestOrderCloseTheatreAvatarNewbie(bool _isForce = true, bool _isUseCw = true, bool _isLogin = true)
	{
			// リクエスト中にリクエスト要求が来た場合は直前のリクエストはキャンセルされます
			if (!_isForce && isRequest("OrderCloseTheatreAvatarNewbie"))
			{
				return;
			}
			// This request defaults to forced, like the gift requests.
			setRequest("OrderCloseTheatreAvatarNewbie", true);

			Log.i(name + ": Request OrderCloseTheatreAvatarNewbie");

			// The Hashtable stays empty; the request sends no parameters.
			Hashtable ohash = new Hashtable();
			string strMethod = "theatre_avatar/close_new_avatar";

			if (!isNoHost)
			{
				// The bool reply is ignored; a successful reply only clears the flag.
				connectStd<bool>(strMethod, ohash, _isLogin, (_dat, _err, _httpcode, _recon) => {
					if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
					{
						setRequest("OrderCloseTheatreAvatarNewbie", false);
					}
				}, 15);
			}
			else
			{
				setRequest("OrderCloseTheatreAvatarNewbie", false);
			}
	}

	/* =====================================================
	 * シアター：シアターアバター設定変更
	 * -----------------------------------------------------
	 * <シアターアバター設定変更を行う場合にリクエストを送信>
	 * _stage				: 指定 : 設定変更（ステージ）
	 * _wall	    		: 指定 : 設定変更（壁紙）
	 * _floor				: 指定 : 設定変更（床）
	 * _chair				: 指定 : 設定変更（座席）
	 * _interiors			: 指定 : 設定変更（インテリア※最大３つ）
	 * _buyList（必要に応じて追加）
	 * →　課金：0円シアターアバターのインテリアスタンプを良く購入するデータのみ送信する（レイアウト／リスト）
	 * _deckIndex           : 指定 : アバターデッキ ナンバー（通常１固定）
	 * _isForce	            : 指定 : 上記を繰り返し使用する場合に使用
	 * _isUseCw             : 指定 : true/false
	 * _isLogin				: 指定 : true/false（ログイン確認を行う）
	 */
	public void RequestOrderChangeTheatreAvatar(int _stage, int _wall, int _floor, int _chair, List<int> _interiors, List<int> _buyList = null, int _deckIndex = 1, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
			// リクエスト中にリクエスト要求が来た場合は直前のリクエストはキャンセルされます
			if (!_isForce && isRequest("OrderChangeTheatreAvatar"))
			{
				return;
			}
			setRequest("OrderChangeTheatreAvatar", true);

			Log.i(name + ": Request OrderChangeTheatreAvatar");

			Hashtable ohash = new Hashtable();
			// _deckIndex defaults to 1.
			ohash.Add("deck_index",	    _deckIndex);
			ohash.Add("stage_id",	    _stage);
			ohash.Add("wall_id",	    _wall);
			ohash.Add("floor_id",	    _floor);
			ohash.Add("chair_id",	    _chair);
			ohash.Add("interior_list",	_interiors);
			// A null list and an empty list both leave "buy_list" out of the request, so the key
			// is sent only when there is something to buy.
			if (_buyList != null && _buyList.Count > 0)
			{
				ohash.Add("buy_list",	_buyList);
			}
			string strMethod = "theatre_avatar/change_avatar_deck";

			if (!isNoHost)
			{
				// The reply is turned into a separate UserStatus object; only parts of it are
				// copied into the singleton, which is never replaced.
				connectStd<UserStatus>(strMethod, ohash, _isLogin, (_dat, _err, _httpcode, _recon) => {
					if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
					{
						// シアターアバター更新（ステージ部分のみ紐付けして返す）
						UserStatus.GetInstance().stageList			= _dat.stageList;
						UserStatus.GetInstance().wallList			= _dat.wallList;
						UserStatus.GetInstance().floorList			= _dat.floorList;
						UserStatus.GetInstance().chairList			= _dat.chairList;
						UserStatus.GetInstance().interiorList		= _dat.interiorList;
						// When no local playerState exists, the reply's whole state is used;
						// otherwise only emotional and jewel are copied, and the other local
						// fields stay as they are.
						if (UserStatus.GetInstance().playerState == null)
						{
							UserStatus.GetInstance().playerState = _dat.playerState;
						}
						else
						{
							UserStatus.GetInstance().playerState.emotional	= _dat.playerState.emotional;
							UserStatus.GetInstance().playerState.jewel		= _dat.playerState.jewel;
						}
						// 基礎情報更新
						RequestPlayerBasicServerTime(false, true, false);
						// 報酬取得
						RequestGetRewardQuest(false, true, true);

						// The flag is cleared after both follow-up requests have been started.
						setRequest("OrderChangeTheatreAvatar", false);
					}
				}, 15);
			}
			else
			{
				// Offline, the chosen parts are not stored locally.
				setRequest("OrderChangeTheatreAvatar", false);
			}
	}

	/* =====================================================
	 * シアター：集客ハーベストリクエスト
	 * -----------------------------------------------------
	 * 集客情報を收穫する。ユーザーが手動でタッチしていた場合の収穫リクエスト
	 * _isForce	            : 指定 : 上記を繰り返し使用する場合に使用
	 * _isUseCw             : 指定 : true/false
	 * _isLogin				: 指定 : true/false（ログイン確認を行う）
	 */
	public void RequestOrderHarvestSpectator(List<int> _indexs, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
			// リクエスト中にリクエスト要求が来た場合は直前のリクエストはキャンセルされます
			if (!_isForce && isRequest("OrderHarvestSpectator"))
			{
				return;
			}
			setRequest("OrderHarvestSpectator", true);

			Log.i(name + ": Request OrderHarvestSpectator");

			Hashtable ohash = new Hashtable();
			// The list of indexes is sent as given under "index_list".
			ohash.Add("index_list",	_indexs);
			string strMethod = "theatre_visitor/harvest_spectator_list";

			if (!isNoHost)
			{
				// The reply is parsed but not read; the callback refreshes the player state
				// through RequestPlayerState instead. The badge refresh after connectStd sits
				// outside this callback, so it is started once connectStd returns, whatever the
				// reply turns out to be. This call passes 60 as its last argument where the other
				// requests pass 15.
				connectStd<UserStatus>(strMethod, ohash, _isLogin, (_dat, _err, _httpcode, _recon) => {
					if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
					{
						// 所持している可能性があるシアターのリクエストは発行して情報を更新
						RequestPlayerState(true, true, true, true);
						// 報酬取得（実績に報酬がある場合も報酬取得するようになった）
						RequestGetRewardQuest(false, true, true);

						// The flag is cleared after the state and reward requests have been
						// started.
						setRequest("OrderHarvestSpectator", false);
					}
				}, 60);
				// 受け取ったのでバッジ情報を更新
				RequestPlayerBadgeState(false, true, false);
			}
			else
			{
				// Offline, neither follow-up request nor the badge refresh is started.
				setRequest("OrderHarvestSpectator", false);
			}
	}


	/* =====================================================
	 * シアター：他プレイヤーのシアター訪問リクエスト
	 * -----------------------------------------------------
	 * 他プレイヤーのシアターに訪問をした雰囲気情報収集の機能です
	 * _friendUid	        : 指定 : フレンドUID
	 * _isForce	            : 指定 : 上記を繰り返し使用する場合に使用
	 * _isUseCw             : 指定 : true/false
	 * _isLogin				: 指定 : true/false（ログイン確認を行う）
	 */
	public void RequestOrderVisitFriendTheatre(int _friendUid, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
			// リクエスト中にリクエスト要求が来た場合は直前のリクエストはキャンセルされます
			if (!_isForce && isRequest("OrderVisitFriendTheatre"))
			{
				return;
			}
			setRequest("OrderVisitFriendTheatre", true);

			Log.i(name + ": Request OrderVisitFriendTheatre");

			Hashtable ohash = new Hashtable();
			// The only parameter is the visited player's id.
			ohash.Add("friend_uid",	_friendUid);
			string strMethod = "theatre_friend/visit_friend_theatre";

			if (!isNoHost)
			{
				// The reply only decides whether the flag is cleared; nothing is stored.
				connectStd<bool>(strMethod, ohash, _isLogin, (_dat, _err, _httpcode, _recon) => {
					if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
					{
						setRequest("OrderVisitFriendTheatre", false);
					}
				}, 15);
			}
			else
			{
				setRequest("OrderVisitFriendTheatre", false);
			}
	}


	/* =====================================================
	 * シアター：シアター観客応援
	 * -----------------------------------------------------
	 * <指定のスタンプ名でお気に入り演者のスタンプをもらいに行く>
	 * friendUid_			: 指定 : 訪問したシアターのプレイヤーUID
	 * stampMstId_			: 指定 : お気に入り演者のランダムスタンプコードの値（スタンプ名）
	 * stampPosX_			: 指定 : スタンプの実際に表示する表示位置X座標指定
	 * stampPosY_			: 指定 : スタンプの実際に表示する表示位置Y座標指定
	 * _isForce	            : 指定 : 上記を繰り返し使用する場合に使用
	 * _isUseCw             : 指定 : true/false
	 * _isLogin				: 指定 : true/false（ログイン確認を行う）
	 */
	public void RequestOrderCheerFriendTheatre(
		int friendUid_,
		int stampMstId_,
		float stampPosX_,
		float stampPosY_,
		bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
			// リクエスト中にリクエスト要求が来た場合は直前のリクエストはキャンセルされます
			if (!_isForce && isRequest("OrderCheerFriendTheatre"))
			{
				return;
			}
			// orderCheer is set to null next, so readers see null until a successful reply or the
			// offline placeholder fills it.
			setRequest("OrderCheerFriendTheatre", true);

			// 結果データ初期化
			UserStatus.GetInstance().orderCheer = null;

			Log.i(name + ": Request OrderCheerFriendTheatre");

			Hashtable ohash = new Hashtable();
			ohash.Add("friend_uid",     friendUid_);
			ohash.Add("stamp_mst_id",   stampMstId_);
			// Stamp positions are sent as floats, as given.
			ohash.Add("stamp_pos_x",    stampPosX_);
			ohash.Add("stamp_pos_y",    stampPosY_);
			string strMethod = "theatre_friend/cheer_friend_theatre";

			if (!isNoHost)
			{
				// The reply is turned into an OrderData.TheatreCheerRewardData and stored whole.
				connectStd<OrderData.TheatreCheerRewardData>(strMethod, ohash, _isLogin, (_dat, _err, _httpcode, _recon) => {
					if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
					{
						//結果データ
						UserStatus.GetInstance().orderCheer = _dat;


						setRequest("OrderCheerFriendTheatre", false);
					}
				}, 15);
			}
			else
			{
				// 応援結果データレスポンス　ダミー
				UserStatus.GetInstance().orderCheer = new OrderData.TheatreCheerRewardData();
				// The offline placeholder has an empty, non-null assets list, so code that goes
				// through the rewards finds nothing.
				UserStatus.GetInstance().orderCheer.assets = new List<AssetData.Asset>();

				setRequest("OrderCheerFriendTheatre", false);
			}
	}

	/* =====================================================
	 * シアター：シアター訪問お土産（スタンプリスト）の取得
	 * -----------------------------------------------------
	 * <指定のスタンプ名でお気に入り演者のスタンプをもらいに行く>
	 * _isForce	            : 指定 : 上記を繰り返し使用する場合に使用
	 * _isUseCw             : 指定 : true/false
	 * _isLogin				: 指定 : true/false（ログイン確認を行う）
	 */
	public void RequestGetCheerStampList(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
			// リクエスト中にリクエスト要求が来た場合は直前のリクエストはキャンセルされます
			if (!_isForce && isRequest("GetCheerStampList"))
			{
				return;
			}
			// cheerStampList is set to null next, so it reads as null until this request succeeds.
			setRequest("GetCheerStampList", true);

			// 応援スタンプ結果データ初期化
			UserStatus.GetInstance().cheerStampList = null;

			Log.i(name + ": Request GetCheerStampList");

			Hashtable ohash = new Hashtable();
			string strMethod = "theatre_friend/get_cheer_stamp_list";

			if (!isNoHost)
			{
				// The reply is turned into a list of CheerStampData, which replaces the whole
				// cached list.
				connectStd<List<CheerStampData>>(strMethod, ohash, _isLogin, (_dat, _err, _httpcode, _recon) => {
					if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
					{
						//結果データ
						UserStatus.GetInstance().cheerStampList = _dat;


						setRequest("GetCheerStampList", false);
					}
				}, 15);
			}
			else
			{
				// Offline, the result is an empty list rather than null.
				UserStatus.GetInstance().cheerStampList = new List<CheerStampData>();

				setRequest("GetCheerStampList", false);
			}
	}

	/* =====================================================
	 * シアター：シアター訪問お土産（スタンプリスト）のアイテム取得
	 * -----------------------------------------------------
	 * <指定のスタンプ名でお気に入り演者のスタンプをもらいに行く>
	 * _isForce	            : 指定 : 上記を繰り返し使用する場合に使用
	 * _isUseCw             : 指定 : true/false
	 * _isLogin				: 指定 : true/false（ログイン確認を行う）
	 */
	public void RequestGetCheerStampAssetList(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
			// リクエスト中にリクエスト要求が来た場合は直前のリクエストはキャンセルされます
			if (!_isForce && isRequest("GetCheerStampAssetList"))
			{
				return;
			}
			// cheerStampAssetList is cleared next, in the same way as cheerStampList above.
			setRequest("GetCheerStampAssetList", true);

			// 応援スタンプ結果データ初期化
			UserStatus.GetInstance().cheerStampAssetList = null;

			Log.i(name + ": Request GetCheerStampAssetList");

			Hashtable ohash = new Hashtable();
			string strMethod = "theatre_friend/get_cheer_stamp_asset_list";

			if (!isNoHost)
			{
				// The reply is turned into a list of CheerStampAssetData and stored whole.
				connectStd<List<CheerStampAssetData>>(strMethod, ohash, _isLogin, (_dat, _err, _httpcode, _recon) => {
					if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
					{
						//結果データ
						UserStatus.GetInstance().cheerStampAssetList = _dat;

						setRequest("GetCheerStampAssetList", false);
					}
				}, 15);
			}
			else
			{
				// Offline, an empty list marks the request as finished with no assets.
				UserStatus.GetInstance().cheerStampAssetList = new List<CheerStampAssetData>();

				setRequest("GetCheerStampAssetList", false);
			}
	}
}
