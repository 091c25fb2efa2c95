/*
 * Fetches player data from the game server for gacha, presents, decks, shops, takeover data,
 * quests, event rankings, event stories and player names, and stores each result in the shared
 * UserStatus singleton. Every method raises a named flag through setRequest before sending and
 * clears that stored field where it has one. The connectStd callback stores the result and clears
 * the flag only when GetErrorResponce returns false. When isNoHost is true, no connection is made:
 * placeholder or empty values are written and the flag is cleared at once. Some methods skip the
 * call unless forced, when data is already cached or their flag is still raised.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
 * 通信リクエスト
 * [Singleton化]
 */
public partial class RequestManager : MonoSingleton<RequestManager>
{
    /**
     * フラグをたてて最新化予約する
     * @param	_isForce		isNewItem強制更新
     */
	public void RequestIsNewItem( bool _isForce = true, bool _isUseCw = true, bool _isLogin = true )
	{
		// Returns when _isForce is false, so passing false makes the call a no-op whatever the
		// cached state; the default true always sends.
		if (!_isForce)
			return;

        // The flag is raised before the reset and the send, so a check on "IsNewGiftItem" sees the
        // request as pending until the callback succeeds; after an error it stays raised.
        setRequest("IsNewGiftItem", true);
        // Reset to false so an earlier true is not read while the new answer is pending.
        Singleton<UserStatus>.GetInstance().isNewGiftItem = false;

		Dorbetor.Log.i(base.name + ": Request IsNewGiftItem");

		// The endpoint is sent with an empty parameter table.
		System.Collections.Hashtable parameterList = new System.Collections.Hashtable();
		string strMethod = "backstage/is_new_present";
		if (!isNoHost)
		{
			this.connectStd<bool>(strMethod, parameterList, _isLogin, delegate(bool _datas, ErrorResponse _err, int _httpcode, Reconnector _recon)
			{
				// Only a response that GetErrorResponce does not flag as an error is stored;
				// _isUseCw and strMethod are passed along to it.
				if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
				{
                    Singleton<UserStatus>.GetInstance().isNewGiftItem = _datas;
					setRequest("IsNewGiftItem", false);
				}
			}, 15);
		}
		else 
		{
            // With no host there is never a new gift.
            Singleton<UserStatus>.GetInstance().isNewGiftItem = false;
			setRequest("IsNewGiftItem", false);
		}
	}

    /**
     * ガチャ一覧を最新化予約する
     * @param	_isForce		gachaDataList強制更新
     */
	public void RequestGachaDataList(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		// No cache or flag guard here, so every call sends again.
		setRequest("GachaDataList", true);
		// Cleared before sending; a null list therefore means not loaded yet, or the last attempt
		// failed.
		Singleton<UserStatus>.GetInstance().gachaDataList = null;

		Dorbetor.Log.i(base.name + ": Request GachaDataList");

		System.Collections.Hashtable parameterList = new System.Collections.Hashtable();
		string strMethod = "gacha/get_gacha_list";
		if (!isNoHost)
		{
			this.connectStd<List<GachaData>>(strMethod, parameterList, _isLogin, delegate(List<GachaData> _datas, ErrorResponse _err, int _httpcode, Reconnector _recon)
			{
				if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
				{
                    Singleton<UserStatus>.GetInstance().gachaDataList = _datas;
					setRequest("GachaDataList", false);
				}
			}, 60);
		}
		else 
		{
			List<GachaData> tmpList = new List<GachaData>();
			// With no host, four default-constructed GachaData entries stand in for the list.
			for (int cnt = 0; cnt < 4; cnt++)
			{
				GachaData tmpGachaData = new GachaData();
				tmpList.Add(tmpGachaData);
			}
            Singleton<UserStatus>.GetInstance().gachaDataList = tmpList;
			setRequest("GachaDataList", false);
		}
	}

    /**
     * デッキ一覧を最新化予約する
     * @param	_isForce		playerDecks強制更新
     */
	public void RequestGetDeckList(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		// Skips the call when decks are cached and the call is not forced; for example a second
		// call after a successful load returns here unless _isForce is true.
		if (!_isForce && Singleton<UserStatus>.GetInstance().playerDecks != null)
			return;
		setRequest("CardDeckList", true);
        // Nulled so the cache guard above lets the next call through if this one fails.
        Singleton<UserStatus>.GetInstance().playerDecks = null;

		Dorbetor.Log.i(base.name + ": Request CardDeckList");

		System.Collections.Hashtable parameterList = new System.Collections.Hashtable();
		string strMethod = "card_deck/get_deck_list";
		if (!isNoHost)
		{
			this.connectStd<List<DeckData>>(strMethod, parameterList, _isLogin, delegate(List<DeckData> _dat, ErrorResponse _err, int _httpcode, Reconnector _recon)
			{
				if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
				{
                    Singleton<UserStatus>.GetInstance().playerDecks = _dat;
					setRequest("CardDeckList", false);
				}
			}, 15);
		}
		else 
		{
			List<DeckData> tmpList = new List<DeckData>();
			int cnt;
			// Builds one test deck per TYPE value from 0 up to RANKING inclusive, so each list
			// index equals its enum value, which the tmpList[cnt] lookups below rely on.
			for (cnt = 0; cnt < (int)DeckData.TYPE.RANKING + 1; cnt++)
			{
				tmpList.Add(DeckData.getTestData(cnt));
				// The deck at the MAIN index is marked as the main deck.
				if (cnt == (int)DeckData.TYPE.MAIN)
				{
					tmpList[cnt].mainFlg = DeckData.TYPE.MAIN;
				}
				// Every card in the BATTLE deck gets cardDataId 0.
				if (cnt == (int)DeckData.TYPE.BATTLE)
				{
					foreach (DeckData.DeckDetail tmpDetail in tmpList[cnt].cardList)
					{
						tmpDetail.cardDataId = 0;
					}
				}
			}
            Singleton<UserStatus>.GetInstance().playerDecks = tmpList;
			setRequest("CardDeckList", false);
		}
	}

    /**
     * プレゼントボックスを最新化予約する
     * @param	_isForce		presentBoxList強制更新
     */
	public void RequestGetPresentBoxList(int _offset = 0, int _limit = 300, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		// Same cache guard as the deck list: a non-null presentBoxList means no request unless
		// forced.
		if (!_isForce && Singleton<UserStatus>.GetInstance().presentBoxList != null)
			return;
		setRequest("PresentBoxList", true);
        Singleton<UserStatus>.GetInstance().presentBoxList = null;

		Dorbetor.Log.i(base.name + ": Request PresentBoxList");

		System.Collections.Hashtable parameterList = new System.Collections.Hashtable();
        // With the defaults, offset 0 and limit 300 ask for the first 300 entries.
        parameterList.Add("offset", _offset);
        parameterList.Add("limit", _limit);
		string strMethod = "present_box/get_list";
		if (!isNoHost)
		{
			this.connectStd<List<PresentBoxData>>(strMethod, parameterList, _isLogin, delegate(List<PresentBoxData> _dat, ErrorResponse _err, int _httpcode, Reconnector _recon)
			{
				if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
				{
                    Singleton<UserStatus>.GetInstance().presentBoxList = _dat;
					setRequest("PresentBoxList", false);
				}
			}, 15);
		}
		else 
		{
			// An empty list rather than null, so the cache guard treats the box as loaded.
			List<PresentBoxData> tmpList = new List<PresentBoxData>();
            Singleton<UserStatus>.GetInstance().presentBoxList = tmpList;
			setRequest("PresentBoxList", false);
		}
	}

    /**
     * プレゼントボックスの件数を取得を最新化予約する
     * @param	_isForce		presentBoxListNum強制更新
     */
	public void RequestGetPresentBoxListNum(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		// A count has no null state, so this guard checks the pending flag instead: a call while
		// the flag is still raised is dropped unless forced, and after an error the flag stays
		// raised, so only a forced call sends again.
		if (!_isForce && isRequest("PresentBoxListNum"))
			return;
		setRequest("PresentBoxListNum", true);
        // Count reset to 0 while the request is pending.
        Singleton<UserStatus>.GetInstance().presentBoxListNum = 0;

		Dorbetor.Log.i(base.name + ": Request PresentBoxListNum");

		System.Collections.Hashtable parameterList = new System.Collections.Hashtable();
		string strMethod = "present_box/get_list_num";
		if (!isNoHost)
		{
			this.connectStd<int>(strMethod, parameterList, _isLogin, delegate(int _dat, ErrorResponse _err, int _httpcode, Reconnector _recon)
			{
				if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
				{
                    Singleton<UserStatus>.GetInstance().presentBoxListNum = _dat;
					setRequest("PresentBoxListNum", false);
				}
			}, 15);
		}
		else 
		{
			List<PresentBoxData> tmpList = new List<PresentBoxData>();
            // With no host the count is 0.
            Singleton<UserStatus>.GetInstance().presentBoxListNum = 0;
			setRequest("PresentBoxListNum", false);
		}
	}

    /**
     * プレゼントボックスのログを最新化予約する
     * @param	_isForce		presentBoxLog強制更新
     */
	public void RequestGetPresentBoxLog(int _offset = 0, int _limit = 300, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		// Cache guard on presentBoxLog, as with the present box list.
		if (!_isForce && Singleton<UserStatus>.GetInstance().presentBoxLog != null)
			return;
		setRequest("PresentBoxLog", true);
        Singleton<UserStatus>.GetInstance().presentBoxLog = null;

		Dorbetor.Log.i(base.name + ": Request PresentBoxLog");

		System.Collections.Hashtable parameterList = new System.Collections.Hashtable();
        // offset and limit default to 0 and 300, as for the box list.
        parameterList.Add("offset", _offset);
        parameterList.Add("limit", _limit);
		string strMethod = "present_box/get_log";
		if (!isNoHost)
		{
			this.connectStd<List<PresentBoxData>>(strMethod, parameterList, _isLogin, delegate(List<PresentBoxData> _dat, ErrorResponse _err, int _httpcode, Reconnector _recon)
			{
				if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
				{
                    Singleton<UserStatus>.GetInstance().presentBoxLog = _dat;
					setRequest("PresentBoxLog", false);
				}
			}, 15);
		}
		else 
		{
			// Empty log list, so later unforced calls see it as loaded.
			List<PresentBoxData> tmpList = new List<PresentBoxData>();
            Singleton<UserStatus>.GetInstance().presentBoxLog = tmpList;
			setRequest("PresentBoxLog", false);
		}
	}

    /**
     * プレゼントを受け取る予約する
     * @param	_ids	プレゼントデータの配列
     */
	public void RequestOrderPresentBoxAccept(List<ulong> _ids, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		// Guards against sending a second accept while one is still flagged as pending.
		if (!_isForce && isRequest("OrderPresentBoxAccept"))
			return;
		setRequest("OrderPresentBoxAccept", true);

		Dorbetor.Log.i(base.name + ": Request OrderPresentBoxAccept");

		System.Collections.Hashtable parameterList = new System.Collections.Hashtable();
		// The list of present ids is passed as is inside the parameter table.
		parameterList.Add("ids", _ids);
		string strMethod = "present_box/accept_present";
		if (!isNoHost)
		{
			this.connectStd<List<ulong>>(strMethod, parameterList, _isLogin, delegate(List<ulong> _datas, ErrorResponse _err, int _httpcode, Reconnector _recon)
			{
				if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
				{
					// The server answers with the ids it accepted; when that list is null or
					// empty, nothing is removed and no cache is dropped.
					if (_datas != null && _datas.Count > 0)
					{
	                    Singleton<UserStatus>.GetInstance().RemovePresentBox(_datas);	// 受け取ったアイテムをローカルで削除

						// ローカルデータを最新化
	                    Singleton<UserStatus>.GetInstance().cardStock = null;	// GUTS受取時Deck画面でカードリスト引っ掛り
	                    // These caches are nulled so that code treating null as not loaded, such
	                    // as the cache guards in this class, fetches them again after the accept.
	                    Singleton<UserStatus>.GetInstance().itemStock = null;
	                    Singleton<UserStatus>.GetInstance().cardPictorialList = null;
	                    Singleton<UserStatus>.GetInstance().cardPictorialTable = null;
	                    Singleton<UserStatus>.GetInstance().giftItemList = null;
	                    Singleton<UserStatus>.GetInstance().stageList = null;
	                    Singleton<UserStatus>.GetInstance().floorList = null;
	                    Singleton<UserStatus>.GetInstance().wallList = null;
	                    Singleton<UserStatus>.GetInstance().chairList = null;
	                    Singleton<UserStatus>.GetInstance().interiorList = null;
					}

					// The flag is cleared on any successful response, even one with no accepted
					// ids.
					setRequest("OrderPresentBoxAccept", false);
				}
			}, 15);
		}
		else 
		{
			// With no host, nothing is removed from the local present box.
			setRequest("OrderPresentBoxAccept", false);
		}
	}////


    /**
     * ショップアイテム一覧を最新化予約する
     * @param	_isForce		SetShopDataList強制更新
     */
	public void RequestGetGoodsShopList(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		// Cache guard on goodsShopItemList; only a forced call refetches a loaded list.
		if (!_isForce && Singleton<UserStatus>.GetInstance().goodsShopItemList != null)
			return;

		setRequest("GetGoodsShopList", true);
        Singleton<UserStatus>.GetInstance().goodsShopItemList = null;

		Dorbetor.Log.i(base.name + ": Request GetGoodsShopList");

		System.Collections.Hashtable parameterList = new System.Collections.Hashtable();
		string strMethod = "goods_shop/get_goods_list";
		if (!isNoHost)
		{
			this.connectStd<List<GoodsShopData>>(strMethod, parameterList, _isLogin, delegate(List<GoodsShopData> _dat, ErrorResponse _err, int _httpcode, Reconnector _recon)
			{
				if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
				{
                    Singleton<UserStatus>.GetInstance().goodsShopItemList = _dat;

					GoodsShopData[] items = Singleton<UserStatus>.GetInstance().goodsShopItemList.ToArray();

					setRequest("GetGoodsShopList", false);
				}
			}, 15);
		}
		else 
		{
            // With no host the list stays null, so the guard above never skips in that mode.
            Singleton<UserStatus>.GetInstance().goodsShopItemList = null;
			setRequest("GetGoodsShopList", false);
		}
	}

    /**
     * ショップアイテム一覧を最新化予約する
     * @param	_isForce		SetShopDataList強制更新
     */
    public void RequestGetGoodsCommercialList(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        // Same cache guard as the goods list, on goodsShopCMList.
        if (!_isForce && Singleton<UserStatus>.GetInstance().goodsShopCMList != null)
            return;

        setRequest("GetGoodsCommercialList", true);
        Singleton<UserStatus>.GetInstance().goodsShopCMList = null;

        Dorbetor.Log.i(base.name + ": Request GetGoodsCommercialList");

        System.Collections.Hashtable parameterList = new System.Collections.Hashtable();
        string strMethod = "goods_shop/get_commercial_list";
        if (!isNoHost)		
        {
            this.connectStd<List<GoodsShopData>>(strMethod, parameterList, _isLogin, delegate(List<GoodsShopData> _dat, ErrorResponse _err, int _httpcode, Reconnector _recon)
            {
                if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                {
                    Singleton<UserStatus>.GetInstance().goodsShopCMList = _dat;

                    GoodsShopData[] items = Singleton<UserStatus>.GetInstance().goodsShopCMList.ToArray();

                    setRequest("GetGoodsCommercialList", false);
                }
            }, 15);
        }
        else
        {
            // With no host the list stays null, so every call runs this branch again.
            Singleton<UserStatus>.GetInstance().goodsShopCMList = null;
            setRequest("GetGoodsCommercialList", false);
        }
    }

	/**
     * 引継ぎパスワードを取得予約
     */
	public void RequestGetTakeOverData(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		// No guard: each call sends and clears playerTakeOver first.
		setRequest("GetTakeOverData", true);
        Singleton<UserStatus>.GetInstance().playerTakeOver = null;

		Dorbetor.Log.i(base.name + ": Request GetTakeOverData");

		System.Collections.Hashtable parameterList = new System.Collections.Hashtable();
		string strMethod = "user_data/get_take_over_data";
		if (!isNoHost)
		{
			this.connectStd<OrderData.TakeOverPassword>(strMethod, parameterList, _isLogin, delegate(OrderData.TakeOverPassword _dat, ErrorResponse _err, int _httpcode, Reconnector _recon)
			{
				if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
				{
                    Singleton<UserStatus>.GetInstance().playerTakeOver = _dat;
					setRequest("GetTakeOverData", false);
				}
			}, 15);
		}
		else 
		{
            // With no host an empty TakeOverPassword object is stored, so playerTakeOver is never
            // null afterwards.
            Singleton<UserStatus>.GetInstance().playerTakeOver = new OrderData.TakeOverPassword();
			setRequest("GetTakeOverData", false);
		}
	}

    /**
     * 依頼（ラヴカ依頼・ユーザー依頼）を取得を最新化予約
     */
	public void RequestGetRewardQuest(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		// No guard; rewardQuestData is null from here until a successful response.
		setRequest("GetRewardQuest", true);
        Singleton<UserStatus>.GetInstance().rewardQuestData = null;

		Dorbetor.Log.i(base.name + ": Request GetRewardQuest");

		System.Collections.Hashtable parameterList = new System.Collections.Hashtable();
		string strMethod = "quest/get_reward_quest";
		if (!isNoHost)
		{
			this.connectStd<RewardQuestData>(strMethod, parameterList, _isLogin, delegate(RewardQuestData _dat, ErrorResponse _err, int _httpcode, Reconnector _recon)
			{
				if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
				{
                    Singleton<UserStatus>.GetInstance().rewardQuestData = _dat;
					setRequest("GetRewardQuest", false);
				}
			}, 30);
		}
		else 
		{
            // With no host rewardQuestData stays null.
            Singleton<UserStatus>.GetInstance().rewardQuestData = null;
			setRequest("GetRewardQuest", false);
		}
	}

	/**
     * イベントポイント個人ランキングを取得を最新化予約
     * @param _eventId     イベントID
     * @param _index       開始位置
     * @param _offset       pt_verの取得開始位置（デフォルト：0 常に最初から）
     * @param _limit       取得件数
     */
    public void RequestGetEventPointUserRankingForTop(int _eventId, int _index = 0, int _offset = 0, int _limit = 100, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        // Each ranking method uses its own flag, so different rankings can be pending at once.
        setRequest("GetEventPointUserRankingForTop", true);
        Singleton<UserStatus>.GetInstance().rewardQuestData = null;

        Dorbetor.Log.i(base.name + ": Request GetEventPointUserRankingForTop");

        System.Collections.Hashtable parameterList = new System.Collections.Hashtable();
        parameterList.Add("event_id", _eventId);
        parameterList.Add("char_id", (int)(CharacterData.ID.NONE)); // 個人ランキング
        parameterList.Add("index", _index);
        // With the default offset 0, pt_ver is read from the start.
        parameterList.Add("offset", _offset);
        parameterList.Add("limit", _limit);
        string strMethod = "event_common/get_user_ranking_top";
        if (!isNoHost)
        {
            this.connectStd<List<EventAllRankingBase.SCORE_PT_RANKING_DATA>>(strMethod, parameterList, _isLogin, delegate(List<EventAllRankingBase.SCORE_PT_RANKING_DATA> _dat, ErrorResponse _err, int _httpcode, Reconnector _recon)
            {
                if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                {
                    // This method and the ForUser variant both write eventRankingUserUserList, so
                    // whichever response arrives last replaces the other.
                    Singleton<UserStatus>.GetInstance().eventRankingUserUserList = _dat;
                    setRequest("GetEventPointUserRankingForTop", false);
                }
            }, 30);
        }
        else
        {
            // With no host the ranking list is null.
            Singleton<UserStatus>.GetInstance().eventRankingUserUserList = null;
            setRequest("GetEventPointUserRankingForTop", false);
        }
    }

	/**
     * イベントポイント個人ランキングを取得を最新化予約
     * @param _eventId     イベントID
     * @param _index       開始位置
     * @param _limit       取得件数
     */
    public void RequestGetEventPointUserRankingForUser(int _eventId, int _index = 0, int _limit = 100, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        // Same request shape as the ForTop variant, but without an offset.
        setRequest("GetEventPointUserRankingForUser", true);
        Singleton<UserStatus>.GetInstance().rewardQuestData = null;

        Dorbetor.Log.i(base.name + ": Request GetEventPointUserRankingForUser");

        System.Collections.Hashtable parameterList = new System.Collections.Hashtable();
        parameterList.Add("event_id", _eventId);
        parameterList.Add("char_id", (int)(CharacterData.ID.NONE)); // 個人ランキング
        parameterList.Add("index", _index);
        parameterList.Add("limit", _limit);
        // Only the endpoint and the missing offset differ from the ForTop variant; the result goes
        // to the same field.
        string strMethod = "event_common/get_user_ranking_user";
        if (!isNoHost)
        {
            this.connectStd<List<EventAllRankingBase.SCORE_PT_RANKING_DATA>>(strMethod, parameterList, _isLogin, delegate(List<EventAllRankingBase.SCORE_PT_RANKING_DATA> _dat, ErrorResponse _err, int _httpcode, Reconnector _recon)
            {
                if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                {
                    // Overwrites whatever the ForTop variant stored.
                    Singleton<UserStatus>.GetInstance().eventRankingUserUserList = _dat;
                    setRequest("GetEventPointUserRankingForUser", false);
                }
            }, 30);
        }
        else
        {
            // With no host the ranking list is null.
            Singleton<UserStatus>.GetInstance().eventRankingUserUserList = null;
            setRequest("GetEventPointUserRankingForUser", false);
        }
    }

    /**
     * イベントポイント愛子別ランキングを取得を最新化予約
     * @param _eventId     イベントID
     * @param _charaId     キャラクターID
     * @param _index       開始位置
     * @param _offset      offset何位からスタートか
     * @param _limit       取得件数
     */
    public void RequestGetEventPointCharRankingForTop(int _eventId, CharacterData.ID _charaId = CharacterData.ID.NONE, int _index = 0, int _offset = 0, int _limit = 100, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        setRequest("GetEventPointCharRankingForTop", true);
        Singleton<UserStatus>.GetInstance().rewardQuestData = null;

        Dorbetor.Log.i(base.name + ": Request GetEventPointCharRankingForTop");

        System.Collections.Hashtable parameterList = new System.Collections.Hashtable();
        parameterList.Add("event_id", _eventId);
        // char_id is added as the CharacterData.ID enum value itself, where the personal-ranking
        // methods cast to int.
        parameterList.Add("char_id", _charaId);
        parameterList.Add("index", _index);
        parameterList.Add("offset", _offset);
        parameterList.Add("limit", _limit);
        string strMethod = "event_common/get_char_ranking_top";
        if (!isNoHost)
        {
            this.connectStd<List<EventAllRankingBase.SCORE_PT_RANKING_DATA>>(strMethod, parameterList, _isLogin, delegate(List<EventAllRankingBase.SCORE_PT_RANKING_DATA> _dat, ErrorResponse _err, int _httpcode, Reconnector _recon)
            {
                if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                {
                    // The closure captures _charaId, so the list is filed under the character that
                    // was requested, even if other character requests finish in between.
                    Singleton<UserStatus>.GetInstance().SetEventRankingCharUserList(_charaId, _dat);
                    setRequest("GetEventPointCharRankingForTop", false);
                }
            }, 30);
        }
        else
        {
            // With no host nothing is stored; only the flag is cleared.
            setRequest("GetEventPointCharRankingForTop", false);
        }
    }

	/**
     * イベントポイント愛子別ランキングを取得を最新化予約
     * @param _eventId     イベントID
     * @param _charaId     キャラクターID
     * @param _limit       取得件数
     */
    public void RequestGetEventPointCharRankingForUser(int _eventId, CharacterData.ID _charaId = CharacterData.ID.NONE, int _index = 0, int _limit = 100, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        setRequest("GetEventPointCharRankingForUser", true);
        Singleton<UserStatus>.GetInstance().rewardQuestData = null;

        Dorbetor.Log.i(base.name + ": Request GetEventPointCharRankingForUser");

        System.Collections.Hashtable parameterList = new System.Collections.Hashtable();
        parameterList.Add("event_id", _eventId);
        // char_id is passed as the enum value, as in the ForTop variant.
        parameterList.Add("char_id", _charaId);
        parameterList.Add("index", _index);
        parameterList.Add("limit", _limit);
        string strMethod = "event_common/get_char_ranking_user";
        if (!isNoHost)
        {
            this.connectStd<List<EventAllRankingBase.SCORE_PT_RANKING_DATA>>(strMethod, parameterList, _isLogin, delegate(List<EventAllRankingBase.SCORE_PT_RANKING_DATA> _dat, ErrorResponse _err, int _httpcode, Reconnector _recon)
            {
                if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                {
                    // Stored through the same setter and key as the ForTop variant.
                    Singleton<UserStatus>.GetInstance().SetEventRankingCharUserList(_charaId, _dat);
                    setRequest("GetEventPointCharRankingForUser", false);
                }
            }, 30);
        }
        else
        {
            // With no host nothing is stored; only the flag is cleared.
            setRequest("GetEventPointCharRankingForUser", false);
        }
    }

    /**
     * イベントポイント愛子別ランキングを取得を最新化予約
     * @param _eventId     イベントID
     * @param _index       開始位置
     */
    public void RequestGetEventPointCharRankingForChar(int _eventId, int _index = 0, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        setRequest("GetEventPointCharRankingForChar", true);
        Singleton<UserStatus>.GetInstance().rewardQuestData = null;

        Dorbetor.Log.i(base.name + ": Request GetEventPointCharRankingForChar");

        System.Collections.Hashtable parameterList = new System.Collections.Hashtable();
        // No char_id or limit is sent; only the event id and start index.
        parameterList.Add("event_id", _eventId);
        parameterList.Add("index", _index);
        string strMethod = "event_common/get_char_ranking_char";
        if (!isNoHost)
        {
            // This endpoint returns FAVORITE_PT_RANKING_DATA entries rather than the SCORE_PT
            // entries of the other rankings.
            this.connectStd<List<EventAllRankingBase.FAVORITE_PT_RANKING_DATA>>(strMethod, parameterList, _isLogin, delegate(List<EventAllRankingBase.FAVORITE_PT_RANKING_DATA> _dat, ErrorResponse _err, int _httpcode, Reconnector _recon)
            {
                if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                {
                    Singleton<UserStatus>.GetInstance().eventRankingCharCharList = _dat;
                    setRequest("GetEventPointCharRankingForChar", false);
                }
            }, 30);
        }
        else
        {
            // With no host an empty list is stored, so the field is not null.
            Singleton<UserStatus>.GetInstance().eventRankingCharCharList = new List<EventAllRankingBase.FAVORITE_PT_RANKING_DATA>();
            setRequest("GetEventPointCharRankingForChar", false);
        }
    }

    /**
     * イベント用追加ストーリーページ取得を最新化予約
     * @param _eventId     イベントID
     */
    public void RequestGetEventStoryContentsList(int _eventId, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        setRequest("GetEventStoryContentsList", true);
        // Cleared before sending, so null means not loaded or failed.
        Singleton<UserStatus>.GetInstance().eventStoryContents = null;

        Dorbetor.Log.i(base.name + ": Request GetEventStoryContentsList");

        System.Collections.Hashtable parameterList = new System.Collections.Hashtable();
        parameterList.Add("event_id", _eventId);
        string strMethod = "event_story/get_contents_list";
        if (!isNoHost)
        {
            this.connectStd<DramaData.EventStory>(strMethod, parameterList, _isLogin, delegate(DramaData.EventStory _dat, ErrorResponse _err, int _httpcode, Reconnector _recon)
            {
                if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                {
                    Singleton<UserStatus>.GetInstance().eventStoryContents = _dat;
                    setRequest("GetEventStoryContentsList", false);
                }
            }, 30);
        }
        else
        {
            // With no host an empty EventStory object is stored.
            Singleton<UserStatus>.GetInstance().eventStoryContents = new DramaData.EventStory();
            setRequest("GetEventStoryContentsList", false);
        }
    }


    /**
     * デッキを作成（スターター）する
     * @param	_isForce		playerDecks強制更新
     * @param	_charId			大原則　愛子のCharaId←カードやデッキのキャラクターIDを公開用IDとしているが実は内部IDのものがあるためそれ用の変数、引数→ゲームサーバー側で不要判断
     */
	public void RequestOrderCreateCardDeck(int _charId, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		// Guards against a second create while one is still flagged as pending.
		if (!_isForce && isRequest("OrderCreateCardDeck"))
			return;
		// Valid ids run from 1 to MAX minus 1; for example 0 or the value of MAX returns here
		// without raising the flag or sending.
		if (_charId <= 0 || _charId >= (int)CharacterData.ID.MAX)
			return;

		setRequest("OrderCreateCardDeck", true);

		Dorbetor.Log.i(base.name + ": Request OrderCreateCardDeck");

		System.Collections.Hashtable parameterList = new System.Collections.Hashtable();
		parameterList.Add("char_id", _charId);
		string strMethod = "card_deck/create_starter";
		if (!isNoHost)
		{
			this.connectStd<List<DeckData>>(strMethod, parameterList, _isLogin, delegate(List<DeckData> _dat, ErrorResponse _err, int _httpcode, Reconnector _recon)
			{
				if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
				{
					// The server's deck list replaces the local one directly, without a separate
					// deck-list request.
					Singleton<UserStatus>.GetInstance().playerDecks = _dat;
					// Card data is refetched with force so the cards given by the starter deck are
					// loaded; the create flag is cleared only after this request has been issued.
					RequestCardList(true, true, true);
					setRequest("OrderCreateCardDeck", false);
				}
			}, 15);
		}
		else 
		{
			// With no host decks are not changed; only the flag is cleared.
			setRequest("OrderCreateCardDeck", false);
		}
	}

    /**
     * 名前の登録
     * @param	_name		名前
     */
	public void RequestOrderEntryPlayerName(string _name, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		// Guards against a second name entry while one is still pending.
		if (!_isForce && isRequest("OrderEntryPlayerName"))
			return;
		setRequest("OrderEntryPlayerName", true);

		Dorbetor.Log.i(base.name + ": Request OrderEntryPlayerName");

		System.Collections.Hashtable parameterList = new System.Collections.Hashtable();
		parameterList.Add("name", _name);
		string strMethod = "user_data/entry_player_name";
		// Taken before sending and cut to whole seconds; for example 12.8 seconds since startup
		// becomes 12. The callback stores it in localTime.
		int sendTime = (int)Time.realtimeSinceStartup;		// 送信時の時間
		if (!isNoHost)
		{
			this.connectStd<PlayerData.Basic>(strMethod, parameterList, _isLogin, delegate(PlayerData.Basic _dat, ErrorResponse _err, int _httpcode, Reconnector _recon)
			{
				// On success the returned Basic record replaces playerBasic and a server-time
				// request follows; on error playerBasic is left as it was.
				if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
				{
					// 2012/12/04 ローカル時間を記録
					_dat.localTime = sendTime;
					// localUserDataにパースする
					Singleton<UserStatus>.GetInstance().playerBasic = _dat;
					// サーバー時間を補正
					RequestPlayerBasicServerTime(false, true, false);

					// Cleared after the server-time request has been issued.
					setRequest("OrderEntryPlayerName", false);
				}
			}, 15);
		}
		else 
		{
			// Creates playerBasic when it is missing, so the name can be written in no-host mode.
			if ( Singleton<UserStatus>.GetInstance().playerBasic == null )
			{
				Singleton<UserStatus>.GetInstance().playerBasic = new PlayerData.Basic();
			}
			Singleton<UserStatus>.GetInstance().playerBasic.name = _name;
            Singleton<UserStatus>.GetInstance().playerBasic.canChangeName = false; // ゲーム中ではこれで確定
			setRequest("OrderEntryPlayerName", false);
		}
	}////

    /**
     * リアル名の登録
     * @param	_name			名前
     */
	public void RequestOrderEntryPlayerNameReal(string _name, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		// Same pending-flag guard as the name entry, under its own flag.
		if (!_isForce && isRequest("OrderEntryPlayerNameReal"))
			return;
		setRequest("OrderEntryPlayerNameReal", true);

		Dorbetor.Log.i(base.name + ": Request OrderEntryPlayerNameReal");

		System.Collections.Hashtable parameterList = new System.Collections.Hashtable();
		parameterList.Add("name", _name);
		string strMethod = "user_data/entry_player_name_real";
		// Captured before sending, as in the name entry, and written to localTime on success.
		int sendTime = (int)Time.realtimeSinceStartup;		// 送信時の時間
		if (!isNoHost)
		{
			this.connectStd<PlayerData.Basic>(strMethod, parameterList, _isLogin, delegate(PlayerData.Basic _dat, ErrorResponse _err, int _httpcode, Reconnector _recon)
			{
				// Success handling matches the name entry: store the record, request server time,
				// then clear the flag.
				if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
				{
					// 2012/12/04 ローカル時間を記録
					_dat.localTime = sendTime;
					// localUserDataにパースする
					Singleton<UserStatus>.GetInstance().playerBasic = _dat;
					// サーバー時間を補正
					RequestPlayerBasicServerTime(false, true, false);

					setRequest("OrderEntryPlayerNameReal", false);
				}
			}, 15);
		}
		else
		{
			if ( Singleton<UserStatus>.GetInstance().playerBasic == null )
			{
				Singleton<UserStatus>.GetInstance().playerBasic = new PlayerData.Basic();
			}
			// Only nameReal is set here; name and canChangeName are left as they were.
			Singleton<UserStatus>.GetInstance().playerBasic.nameReal = _name;
			setRequest("OrderEntryPlayerNameReal", false);
		}
	}////

    /**
     * 名前とリアル名の登録
     * @param	_name			名前
     */
	public void RequestOrderEntryPlayerNameBoth(string _name, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
	{
		// Own pending-flag guard, separate from the name and real-name flags.
		if (!_isForce && isRequest("OrderEntryPlayerNameBoth"))
			return;
		setRequest("OrderEntryPlayerNameBoth", true);

		Dorbetor.Log.i(base.name + ": Request OrderEntryPlayerNameBoth");

		System.Collections.Hashtable parameterList = new System.Collections.Hashtable();
		// A single value is sent; the endpoint name and the no-host branch show it is used for
		// both names.
		parameterList.Add("name", _name);
		string strMethod = "user_data/entry_player_name_both";
		int sendTime = (int)Time.realtimeSinceStartup;		// 送信時の時間
		if (!isNoHost)
		{
			this.connectStd<PlayerData.Basic>(strMethod, parameterList, _isLogin, delegate(PlayerData.Basic _dat, ErrorResponse _err, int _httpcode, Reconnector _recon)
			{
				// Success handling matches the other name entries.
				if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
				{
					// 2012/12/04 ローカル時間を記録
					_dat.localTime = sendTime;
					// localUserDataにパースする
					Singleton<UserStatus>.GetInstance().playerBasic = _dat;
					// サーバー時間を補正
					RequestPlayerBasicServerTime(false, true, false);

					setRequest("OrderEntryPlayerNameBoth", false);
				}
			}, 15);
		}
		else
		{
			if ( Singleton<UserStatus>.GetInstance().playerBasic == null )
			{
				Singleton<UserStatus>.GetInstance().playerBasic = new PlayerData.Basic();
			}
			// With no host the same string is written to both nameReal and name; canChangeName is
			// not changed, unlike in the plain name entry.
			Singleton<UserStatus>.GetInstance().playerBasic.nameReal = _name;
			Singleton<UserStatus>.GetInstance().playerBasic.name = _name;
			setRequest("OrderEntryPlayerNameBoth", false);
		}
	}////
}
