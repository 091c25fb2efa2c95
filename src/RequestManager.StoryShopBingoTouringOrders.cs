/*
 * Sends player, story, shop, bingo, touring-theater and gacha requests to the game server and
 * writes each reply into the shared UserStatus or MasterStatus singletons. Each method marks a
 * named busy flag with setRequest(name, true), builds a Hashtable payload and calls connectStd
 * with a callback. The callback acts only when GetErrorResponce returns false, then updates cached
 * state and clears the flag. Some methods first skip the call while their flag is set, unless
 * forced. When isNoHost is set, the else branch writes fixed local values, makes no network call
 * and clears the flag at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ralnezo;


public partial class RequestManager : MonoSingleton<RequestManager>
{
    /// <summary>
    /// Reports a finished mini tutorial to the server and replaces the cached PlayerData.Basic with
    /// the reply; the default NONE id is still sent, cast to int.
    /// </summary>
    public void RequestOrderUpdateTutorialMini(PlayerData.TutorialMiniID _tutorialMiniID = PlayerData.TutorialMiniID.NONE
        , bool _isForce = false, bool _isUseCw = true, bool _isLogin = false)
    {
		// The same string names the flag in every setRequest call below; a second call made while
		// the first is still pending returns here unless _isForce is true.
		if(!_isForce && isRequest("OrderUpdateTutorialMini")) {
			return;
		}

		setRequest("OrderUpdateTutorialMini", true);
		Dorbetor.Log.i(this.name + ": Request OrderUpdateTutorialMini");
		Hashtable eventData = new Hashtable();
		eventData.Add("tutorialMiniID", (int)_tutorialMiniID);
		string strMethod = "user_data/update_tutorial_mini";
		// The send time is captured before the call and truncated to whole seconds, so 123.9
		// seconds since startup becomes 123; the callback uses this value, not the time the reply
		// arrives.
		int sendTime = (int)UnityEngine.Time.realtimeSinceStartup;
		if (!isNoHost)
		connectStd<PlayerData.Basic>(strMethod, eventData, _isLogin,
			(_dat, _err, _httpcode, _recon)=> {
				if( !GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) ) {
					// localTime is set on the new Basic before it replaces the cached one, and
					// RequestPlayerBasicServerTime is called only after the replacement.
					_dat.localTime = sendTime;
					Singleton<UserStatus>.GetInstance().playerBasic = _dat;
					RequestPlayerBasicServerTime();
					setRequest("OrderUpdateTutorialMini", false);
				}
			});
		else
		{
			// With no host, the existing cached playerBasic is changed in place, so it must
			// already exist.
			Singleton<UserStatus>.GetInstance().playerBasic.tutorialMiniFlag = -1;
			setRequest("OrderUpdateTutorialMini", false);
		}
	}

	/// <summary>
	/// Sends the heal value and takes a full PlayerData.State back; this request defaults to
	/// _isLogin true, unlike the tutorial request above.
	/// </summary>
	public void RequestOrderHealGiftSendNum(int _heal = 0
        , bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
		if(!_isForce && isRequest("OrderHealGiftSendNum")) {
			return;
		}

		setRequest("OrderHealGiftSendNum", true);
		Dorbetor.Log.i(this.name + ": Request OrderHealGiftSendNum");
		Hashtable eventData = new Hashtable();
		eventData.Add("heal", _heal);
		string strMethod = "user_data/heal_gift_send_num";
		if (!isNoHost)
		connectStd<PlayerData.State>(strMethod, eventData, _isLogin,
			(_dat, _err, _httpcode, _recon)=> {
				if( !GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) ) {
					// The whole cached playerState object is swapped for the reply, so any local
					// change made to the old object is lost.
					Singleton<UserStatus>.GetInstance().playerState = _dat;
					setRequest("OrderHealGiftSendNum", false);
				}
			});
		else
		{
			// With no host only giftSendNum is set; the rest of playerState keeps its cached
			// values.
			Singleton<UserStatus>.GetInstance().playerState.giftSendNum = 5;
			setRequest("OrderHealGiftSendNum", false);
		}
	}

	/// <summary>
	/// Opens a story on the server; the reply is parsed as a UserStatus object, but only its
	/// orderDramaStart is kept.
	/// </summary>
	public void RequestOrderStartStory(DramaData.STORY_TYPE _storyType, int _storyId
        , bool _isForce = false, bool _isUseCw = true, bool _isLogin = false)
    {
		if(!_isForce && isRequest("OrderStartStory")) {
			return;
		}

		setRequest("OrderStartStory", true);
		Dorbetor.Log.i(this.name + ": Request OrderStartStory");
		Hashtable eventData = new Hashtable();
		eventData.Add("story_type", _storyType);
		eventData.Add("story_id", _storyId);
		string strMethod = "story_data/start_story";
		if (!isNoHost)
		connectStd<UserStatus>(strMethod, eventData, _isLogin,
			(_dat, _err, _httpcode, _recon) => {
				if( !GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) ) {
					// RequestOrderFinishStory later reads this orderDramaStart to credit the story
					// asset, so start must succeed before finish for that asset to be granted.
					Singleton<UserStatus>.GetInstance().orderDramaStart = _dat.orderDramaStart;
					setRequest("OrderStartStory", false);
				}
			});
		else
		{
			// With no host an empty DramaStartData is stored, so a later finish finds no asset to
			// credit.
			Singleton<UserStatus>.GetInstance().orderDramaStart = new OrderData.DramaStartData();
			setRequest("OrderStartStory", false);
		}
	}

	/// <summary>
	/// Closes a story, takes its finish data and main-quest clear list from the reply, and can
	/// credit rewards locally and refresh badges.
	/// </summary>
	public void RequestOrderFinishStory(DramaData.STORY_TYPE _storyType, int _storyId
        , bool _isForce = false, bool _isUseCw = true, bool _isLogin = false, bool _isBadgeUpdate = true)
    {
		if(!_isForce && isRequest("OrderFinishStory")) {
			return;
		}

		setRequest("OrderFinishStory", true);
		Dorbetor.Log.i(this.name + ": Request OrderFinishStory");
		Hashtable eventData = new Hashtable();
		eventData.Add("story_type", _storyType);
		eventData.Add("story_id", _storyId);
		string strMethod = "story_data/finish_story";
		if (!isNoHost)
		connectStd<UserStatus>(strMethod, eventData, _isLogin,
			(_dat, _err, _httpcode, _recon)=> {
				if( !GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) ) {
					// Both cached fields are overwritten before the reward checks, so the loop
					// below walks the freshly returned list.
					Singleton<UserStatus>.GetInstance().orderDramaFinish = _dat.orderDramaFinish;
					Singleton<UserStatus>.GetInstance().mainQuestClearInfoList = _dat.mainQuestClearInfoList;
					// Rewards are credited only when the returned readNum equals 1; any other
					// value skips both the story asset and the quest assets.
					if(_dat.orderDramaFinish.readNum == 1) {
						// The asset comes from the cached start data, not from this reply; null
						// start data or a null asset skips the credit.
						OrderData.DramaStartData stryData = Singleton<UserStatus>.GetInstance().orderDramaStart;
						if(stryData != null && stryData.asset != null) {
							Singleton<UserStatus>.GetInstance().AddPlayerAsset(stryData.asset);
						}

						// A null clear list skips the loop; an empty list runs it zero times.
						if(Singleton<UserStatus>.GetInstance().mainQuestClearInfoList != null)
						for(int mainQuestClearInfoListCount = Singleton<UserStatus>.GetInstance().mainQuestClearInfoList.Count, mainQuestClearInfoListCounter = 0; mainQuestClearInfoListCounter < mainQuestClearInfoListCount; mainQuestClearInfoListCounter++) {
							PlayerData.MainQuestInfo info = Singleton<UserStatus>.GetInstance().mainQuestClearInfoList[mainQuestClearInfoListCounter];
							// Only PRESENT_ASSET_ITEM entries with a non-null asset are credited,
							// so other reward types are left untouched here.
							if(info.rewardType == PlayerData.MainQuestInfo.RewardType.PRESENT_ASSET_ITEM && info.asset != null) {
								Singleton<UserStatus>.GetInstance().AddPlayerAsset(info.asset);
							}
						}
					}
					setRequest("OrderFinishStory", false);
					// The badge request is sent after the flag is cleared, and only when
					// _isBadgeUpdate is true.
					if(_isBadgeUpdate) {
            			RequestPlayerBadgeState();
					}
				}
			});
		else
		{
			Singleton<UserStatus>.GetInstance().orderDramaFinish = new OrderData.DramaFinishData();
			setRequest("OrderFinishStory", false);
		}
	}

	/// <summary>
	/// Buys goods-shop items; the server answers with a bool, and the ticket cost and item asset
	/// are applied locally.
	/// </summary>
	public void RequestOrderBuyGoodsShopItem(int _id, int _num = 1
        , bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
		if(!_isForce && isRequest("OrderBuyGoodsShopItem")) {
			return;
		}
		setRequest("OrderBuyGoodsShopItem", true);
		Dorbetor.Log.i(this.name + ": Request OrderBuyGoodsShopItem");
		Hashtable eventData = new Hashtable();
		eventData.Add("id", _id);
		eventData.Add("num", _num);
		string strMethod = "goods_shop/buy_goods";
		if (!isNoHost)
		connectStd<bool>(strMethod, eventData, _isLogin,
			(_datas, _err, _httpcode, _recon) => {
				if( !GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) ) {
					// A false reply still clears the flag, but no tickets are taken and no asset
					// is added.
					if( _datas) {
						GoodsShopData goodsShopData = Singleton<UserStatus>.GetInstance().GetGoodsShopItem(_id);
						// The cost is price times count: a price of 300 with _num 2 takes 600
						// tickets. The price is read from the cached shop entry before
						// BuyGoodsShopItem runs.
						Singleton<UserStatus>.GetInstance().playerState.ticket -= goodsShopData.price * _num;
						// Only a non-null result from BuyGoodsShopItem adds its asset to the
						// player.
						GoodsShopData buyGoodsShopData = Singleton<UserStatus>.GetInstance().BuyGoodsShopItem(_id, _num);
						if(buyGoodsShopData != null) {
							Singleton<UserStatus>.GetInstance().AddPlayerAsset(buyGoodsShopData.asset);
						}
					}
					setRequest("OrderBuyGoodsShopItem", false);
				}
			});
		else
		{
			setRequest("OrderBuyGoodsShopItem", false);
		}
	}

	/// <summary>
	/// Claims a reward-quest reward. No isRequest check is made, so each call sends a new request
	/// whatever _isForce is.
	/// </summary>
	public void RequestOrderRewardQuestGet(int manager_mst_id_, int mst_id_
        , bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
		setRequest("OrderRewardQuestGet", true);
		Dorbetor.Log.i(this.name + ": Request OrderRewardQuestGet");
		Hashtable eventData = new Hashtable();
		eventData.Add("manager_mst_id", manager_mst_id_);
		eventData.Add("mst_id", mst_id_);
		string strMethod = "quest/order_reward_quest_get";
		if (!isNoHost)
		connectStd<bool>(strMethod, eventData, _isLogin,
			(_dat, _err, _httpcode, _recon) => {
				if( !GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) ) {
					RewardQuestData rewardQuestData = Singleton<UserStatus>.GetInstance().rewardQuestData;
					// The reward is credited only when the cached rewardQuestData belongs to the
					// same manager id that was sent; otherwise only the flag is cleared.
					if( rewardQuestData.manager_mst_id == manager_mst_id_)
					{
						// Find returns the first status whose mst_id matches, or null, in which
						// case nothing is credited.
						RewardQuestData.RewardQuestStatus rewardQuestList = rewardQuestData.status_list.Find(item => item.mst_id == mst_id_);
						if(rewardQuestList != null)
						{
							Singleton<UserStatus>.GetInstance().AddPlayerAsset(rewardQuestList.reward);
						}
					}
					setRequest("OrderRewardQuestGet", false);
				}
			});
		else
		{
			setRequest("OrderRewardQuestGet", false);
		}
	}

	/// <summary>
	/// Sends a take-over id and password with device details and the cached login uuid; the bool
	/// reply is not read and no cached state changes.
	/// </summary>
	public void RequestOrderTakeOverUser(string _takeOverId, string _password
        , bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
		setRequest("OrderTakeOverUser", true);
		Dorbetor.Log.i(this.name + ": Request OrderTakeOverUser");
		Hashtable eventData = new Hashtable();
		eventData.Add("take_over_id", _takeOverId);
		eventData.Add("password", _password);
		// Android OSバージョン・端末内部メーカ・端末名を取得
		var os_version = SystemInfo.operatingSystem;
		// The parts are joined with colons, so an operating system "A", model "B" and processor
		// "C" give "A:B:C".
		os_version += ":" + SystemInfo.deviceModel;
		os_version += ":" + SystemInfo.processorType;
		eventData.Add("os_version", os_version);
		// lKey is read from UserStatus before the call, so it must already be set.
		Ralnezo.CmnAccount.LoginKey lKey = Singleton<UserStatus>.GetInstance().lKey;
		eventData.Add("uuid", lKey.uuid);
		string strMethod = "user_data/take_over_user";
		if (!isNoHost)
		connectStd<bool>(strMethod, eventData, _isLogin,
			(_dat, _err, _httpcode, _recon) => {
				if( !GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) ) {
					setRequest("OrderTakeOverUser", false);
				}
			});
		else
		{
			setRequest("OrderTakeOverUser", false);
		}
	}

	/// <summary>
	/// Asks the server to cancel a purchase of the given product. _isForce defaults to true, so the
	/// busy check below is skipped unless a caller passes false.
	/// </summary>
	public void RequestOrderCancelBuyPayment(PurchaseItemTypeData productData_
        , bool _isForce = true, bool _isUseCw = true, bool _isLogin = false)
    {
		if(!_isForce && isRequest("OrderCancelBuyPayment")) {
			return;
		}

		setRequest("OrderCancelBuyPayment", true);
		Hashtable eventData = new Hashtable();
		string strMethod = "purchase/cancel_buy_payment";
		eventData.Add("purchase_item_data_id", productData_.purchase_item_data_id);
		eventData.Add("item_identifier", productData_.item_identifier);
		if (!isNoHost)
		connectStd<bool>(strMethod, eventData, _isLogin,
			(_dat, _err, _httpcode, _recon)=> {
				if( !GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) ) {
					setRequest("OrderCancelBuyPayment", false);
				}
			});
		else
		{
			setRequest("OrderCancelBuyPayment", false);
		}
	}
	
	/// <summary>
	/// Fetches the commercial list. The error dialog and login flags are fixed locals, and no busy
	/// check is made.
	/// </summary>
	public void RequestSdCommercial()
    {
        bool _isUseCw = true;
        bool _isLogin = true;

        setRequest("RequestSdCommercial", true);
        Hashtable eventData = new Hashtable();
        string strMethod = "/common/sdcommercial/list";
        if (!isNoHost)
        connectStd<List<SdCommercialData>
            >(strMethod, eventData, _isLogin
            , (_dat, _err, _httpcode, _recon) => {
                if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                {
                    // The list is handed to SetSdCommercialDataList as received, with no null
                    // check here.
                    Singleton<UserStatus>.GetInstance().SetSdCommercialDataList(_dat);
                    setRequest("RequestSdCommercial", false);
                }
            });
        else
        {
            setRequest("RequestSdCommercial", false);
        }
    }

    /// <summary>
    /// Reports that the commercial with this master id has ended; the bool reply is not read.
    /// </summary>
    public void RequestSdCommercialEnd(long master_id)
    {
        bool _isUseCw = true;
        bool _isLogin = true;

        setRequest("RequestSdCommercialEnd", true);
        Hashtable eventData = new Hashtable();
        string strMethod = "/common/sdcommercial/end";
        eventData.Add("master_id", master_id);

        if (!isNoHost)
        connectStd<bool>(strMethod, eventData, _isLogin
            , (sucess, _err, _httpcode, _recon) => {
                if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                {
                    setRequest("RequestSdCommercialEnd", false);
                }
            });
        else
        {
            setRequest("RequestSdCommercialEnd", false);
        }
    }

    /// <summary>
    /// Sets the leader character on the server; the cached leaderCharacter changes only after a
    /// successful reply.
    /// </summary>
    public void RequestOrderSetLeaderChar(int _charMstId, bool _isForce = false
        , bool _isUseCw = true, bool _isLogin = true)
    {
		setRequest("OrderSetLeaderChar", true);
		Dorbetor.Log.i(this.name + ": Request OrderSetLeaderChar");
		Hashtable eventData = new Hashtable();
		eventData.Add("char_id", _charMstId);
		string strMethod = "user_data/set_leader_char";
		if (!isNoHost)
		connectStd<bool>(strMethod, eventData, _isLogin,
			(_dat, _err, _httpcode, _recon) => {
				if( !GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) ) {
					// The local value is the id that was sent, not a value read back from the
					// reply.
					Singleton<UserStatus>.GetInstance().playerState.leaderCharacter = _charMstId;
					setRequest("OrderSetLeaderChar", false);
				}
			});
		else
		{
			setRequest("OrderSetLeaderChar", false);
		}
	}

	/// <summary>
	/// Sets the leader card on the server under the key "date_id"; no cached state is updated on
	/// success.
	/// </summary>
	public void RequestOrderSetLeaderCard(ulong _cardDataId, bool _isForce = false
        , bool _isUseCw = true, bool _isLogin = true)
	{
		setRequest("OrderSetLeaderCard", true);
		Dorbetor.Log.i(this.name + ": Request OrderSetLeaderCard");
		Hashtable eventData = new Hashtable();
		eventData.Add("date_id", _cardDataId);
		string strMethod = "user_data/set_leader_card";
		if (!isNoHost)
		connectStd<bool>(strMethod, eventData, _isLogin,
			(_dat, _err, _httpcode, _recon) => {
				if( !GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) ) {
					setRequest("OrderSetLeaderCard", false);
				}
			});
		else
		{
			setRequest("OrderSetLeaderCard", false);
		}
	}

	/// <summary>
	/// Fetches the current commercial story, if any, into UserStatus.commercialStroryData.
	/// </summary>
	public void RequestCommercialStory(bool _isForce = true, bool _isUseCw = true, bool _isLogin = false)
    {
        setRequest("RequestCommercialStory", true);
        Hashtable eventData = new Hashtable();
        string strMethod = "/story_data/get_commercial_story_data";
        if (!isNoHost)
        connectStd<DramaData.CommercialStory
            >(strMethod, eventData, _isLogin
            , (_data, _err, _httpcode, _recon) => {
                if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                {
                    // The cached value is cleared first, so a null reply or one whose id is 0
                    // leaves it null rather than keeping an older story.
                    Singleton<UserStatus>.GetInstance().commercialStroryData = null;
                    if (_data != null && _data.id != 0)
                    {
                        Singleton<UserStatus>.GetInstance().commercialStroryData = _data;
                    }
                    setRequest("RequestCommercialStory", false);
                }
            });
        else
        {
            setRequest("RequestCommercialStory", false);
        }
    }

    /// <summary>
    /// Fetches the list of active bingo cards, which RequestGetBingoCardData later searches for
    /// each card's size.
    /// </summary>
    public void RequestgetActiveBingoCardList(bool isBingoScene = false, bool _isForce = false
        , bool _isUseCw = true, bool _isLogin = true)
    {
		setRequest("RequestgetActiveBingoCardList", true);
		Dorbetor.Log.i(this.name + ": Request RequestgetActiveBingoCardList");
		Hashtable eventData = new Hashtable();
		// The bool goes out as an int: true sends 1 and false sends 0.
		eventData.Add("is_bingocard_scene", (isBingoScene == true ? 1 : 0));
		string strMethod = "bingocard/get_active_bingo_card_list";
		if (!isNoHost)
		connectStd<List<BingoCardInfo>>(strMethod, eventData, _isLogin,
			(_list, _err, _httpcode, _recon) => {
				if( !GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) ) {
					// The cached list is replaced as received and may be null if the reply is.
					Singleton<UserStatus>.GetInstance().bingoCardInfoList = _list;
					setRequest("RequestgetActiveBingoCardList", false);
				}
			});
		else
		{
			setRequest("RequestgetActiveBingoCardList", false);
		}
	}

	/// <summary>
	/// Fetches one bingo card's cells and stores or updates it in bingoCardDataList.
	/// bingoCardInfoList must already be filled by RequestgetActiveBingoCardList.
	/// </summary>
	public void RequestGetBingoCardData(int _manager_mst_id, bool _isForce = false
        , bool _isUseCw = true, bool _isLogin = true)
    {
		setRequest("RequestGetBingoCardData", true);
		Dorbetor.Log.i(this.name + ": Request RequestGetBingoCardData");
		Hashtable eventData = new Hashtable();
		eventData.Add("manager_mst_id", _manager_mst_id);
		string strMethod = "bingocard/get_bingo_card_data";
		if (!isNoHost)
		connectStd<BingoCardData>(strMethod, eventData, _isLogin,
			(_dat, _err, _httpcode, _recon) => {
				if( !GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) ) {
					// If no active card matches the manager id, the reply is dropped and only the
					// flag is cleared.
					BingoCardInfo info = Singleton<UserStatus>.GetInstance().bingoCardInfoList.Find(data => data.manager_mst_id == _manager_mst_id);
					if ( info != null )
                    {
						// The row and column limits are copied from the active-card entry onto the
						// reply, which the code treats as lacking them.
						_dat.line_max = info.line_max;
						_dat.column_max = info.column_max;
						BingoCardData currentCardData = Singleton<UserStatus>.GetInstance().bingoCardDataList.Find(data => data.manager_mst_id == _manager_mst_id);
						// An existing cached card for this manager id is updated; otherwise the
						// reply is added as a new entry, so the list holds one card per id.
						if ( currentCardData != null )
						{
							Singleton<UserStatus>.GetInstance().UpdateBingoCardData(_dat);
						}
                        else
                        {
							Singleton<UserStatus>.GetInstance().AddBingoCardData(_dat);
						}
					}
					setRequest("RequestGetBingoCardData", false);
				}
			} );
		else
		{
			setRequest("RequestGetBingoCardData", false);
		}
	}

	/// <summary>
	/// Claims the reward for one cell, given by line and column indexes, on a bingo card. The
	/// payload keys here are camelCase, unlike the snake_case keys of the other bingo requests.
	/// </summary>
	public void RequestOrderRewardBingoCardGet(int _manager_mst_id, int _indexLine, int _indexColumn
        , bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
		setRequest("RequestOrderRewardBingoCardGet", true);
		Dorbetor.Log.i(this.name + ": Request RequestOrderRewardBingoCardGet");
		Hashtable eventData = new Hashtable();
		eventData.Add("managerMstId", _manager_mst_id);
		eventData.Add("indexLine", _indexLine);
		eventData.Add("indexColumn", _indexColumn);
        string strMethod = "bingocard/order_reward_bingo_card_get";
        if (!isNoHost)
		connectStd<OrderData.BingoCardRewardData>(strMethod, eventData, _isLogin,
			(_dat, _err, _httpcode, _recon) => {
				if( !GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) ) {
					// The reward data is stored for other code to read; no asset is added to the
					// player here.
					Singleton<UserStatus>.GetInstance().bingoCardRewardData = _dat;
					setRequest("RequestOrderRewardBingoCardGet", false);
				}
			});
		else
		{
			setRequest("RequestOrderRewardBingoCardGet", false);
		}
	}

	/// <summary>
	/// Loads the touring-theater master data and the player's touring state from one reply.
	/// </summary>
	public void RequestTouringTheaterList(bool _isForce = true, bool _isUseCw = true, bool _isLogin = false)
    {
        setRequest("RequestTouringTheaterList", true);
        Hashtable eventData = new Hashtable();
        string strMethod = "/touring/list";
        if (!isNoHost)
        connectStd<TouringTheaterMst>(strMethod, eventData, _isLogin
            , (_data, _err, _httpcode, _recon) => {
                if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                {
                    if (_data != null)
                    {
                        // The master part goes to MasterStatus and the user part to UserStatus;
                        // both happen only when the reply is not null.
                        Singleton<MasterStatus>.GetInstance().SetTouringTheaterMst(_data);
                        List<TouringTheaterMenu> ret = Singleton<MasterStatus>.GetInstance().GetTouringTheaterMstAll();
                        Singleton<UserStatus>.GetInstance().SetTouringTheaterUserDataList(_data.toruing_user_data);
                    }
                    setRequest("RequestTouringTheaterList", false);
                }
            });
        else
        {
            setRequest("RequestTouringTheaterList", false);
        }
    }


    /// <summary>
    /// Starts a touring run for a term and deck; the reply carries touring state, used assets,
    /// player state and basic data.
    /// </summary>
    public void RequestTouringTheaterStart(long terms_id, int deck_index, bool _isForce = true, bool _isUseCw = true, bool _isLogin = false)
    {
        setRequest("RequestTouringTheaterStart", true);
        Hashtable eventData = new Hashtable();
        eventData.Add("terms_id", terms_id);
        eventData.Add("deck_index", deck_index);
        string strMethod = "/touring/start";
        // Captured before the call and truncated to whole seconds, then passed to
        // updateBasicServerTime with the returned basic data.
        int sendTime = (int)UnityEngine.Time.realtimeSinceStartup;
        if (!isNoHost)
        connectStd<TouringTheaterStartResultData>(strMethod, eventData, _isLogin
            , (_data, _err, _httpcode, _recon) => {
                if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                {
                    if (_data != null)
                    {
                        Singleton<UserStatus>.GetInstance().SetTouringTheaterUserDataList(_data.toruing_user_data);
                        // Each used asset is subtracted one at a time through UsedPlayerAsset.
                        foreach (AssetData.Asset x in _data.usedAssets)
                        {
                            Singleton<UserStatus>.GetInstance().UsedPlayerAsset(x);
                        }
                        // playerState is replaced before the notification check below, which reads
                        // SpTime from the new state.
                        Singleton<UserStatus>.GetInstance().playerState = _data.playerState;

                        updateBasicServerTime(sendTime, _data.playerBasic);

                        // A missing preference defaults to 1, so the local notification is
                        // scheduled unless the option was saved with another value.
                        if (UnityEngine.PlayerPrefs.GetInt("OptionPnoteByApRecover", 1) == 1)
                        {
                            pNoteSupport.localSetMessageTheatreAP(Singleton<UserStatus>.GetInstance().playerState.SpTime);
                        }
                    }
                    setRequest("RequestTouringTheaterStart", false);
                }
            });
        else
        {
            setRequest("RequestTouringTheaterStart", false);
        }
    }

    /// <summary>
    /// Refreshes the touring state; it uses the same result type as start but reads only the
    /// touring user data.
    /// </summary>
    public void RequestTouringTheaterCheck(bool _isForce = true, bool _isUseCw = true, bool _isLogin = false)
    {
        setRequest("RequestTouringTheaterCheck", true);
        Hashtable eventData = new Hashtable();
        string strMethod = "/touring/check";
        if (!isNoHost)
        connectStd<TouringTheaterStartResultData>(strMethod, eventData, _isLogin
            , (_data, _err, _httpcode, _recon) => {
                if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                {
                    if (_data != null)
                    {
                        Singleton<UserStatus>.GetInstance().SetTouringTheaterUserDataList(_data.toruing_user_data);
                    }
                    setRequest("RequestTouringTheaterCheck", false);
                }
            });
        else
        {
            setRequest("RequestTouringTheaterCheck", false);
        }
    }

    /// <summary>
    /// Ends a touring run. It uses UpdateTouringTheaterUserDataList rather than the Set method used
    /// by list, start and check.
    /// </summary>
    public void RequestTouringTheaterEnd(long terms_id, int deck_index, bool _isForce = true, bool _isUseCw = true, bool _isLogin = false)
    {
        setRequest("RequestTouringTheaterEnd", true);
        Hashtable eventData = new Hashtable();
        string strMethod = "/touring/end";
        eventData.Add("terms_id", terms_id);
        eventData.Add("deck_index", deck_index);
        if (!isNoHost)
        connectStd<TouringTheaterEnd>(strMethod, eventData, _isLogin
            , (_data, _err, _httpcode, _recon) => {
                if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                {
                    if (_data != null)
                    {
                        Singleton<UserStatus>.GetInstance().UpdateTouringTheaterUserDataList(_data.toruing_user_data);
                    }
                    setRequest("RequestTouringTheaterEnd", false);
                }
            });
        else
        {
            setRequest("RequestTouringTheaterEnd", false);
        }
    }

    /// <summary>
    /// Cancels a touring run; the payload, reply type and local update match
    /// RequestTouringTheaterEnd.
    /// </summary>
    public void RequestTouringTheaterCancel(long terms_id, int deck_index, bool _isForce = true, bool _isUseCw = true, bool _isLogin = false)
    {
        setRequest("RequestTouringTheaterCancel", true);
        Hashtable eventData = new Hashtable();
        string strMethod = "/touring/cancel";
        eventData.Add("terms_id", terms_id);
        eventData.Add("deck_index", deck_index);
        if (!isNoHost)
        connectStd<TouringTheaterEnd>(strMethod, eventData, _isLogin
            , (_data, _err, _httpcode, _recon) => {
                if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod))
                {
                    if (_data != null)
                    {
                        Singleton<UserStatus>.GetInstance().UpdateTouringTheaterUserDataList(_data.toruing_user_data);
                    }
                    setRequest("RequestTouringTheaterCancel", false);
                }
            });
        else
        {
            setRequest("RequestTouringTheaterCancel", false);
        }
    }

    /// <summary>
    /// Fetches the gacha list. No busy check is made, so every call sends again.
    /// </summary>
    public void RequestGachaV2DataList(
        bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
		setRequest("GachaV2DataList", true);
		// The cached list is nulled before the request, so readers see null until a successful
		// reply arrives.
		Singleton<UserStatus>.GetInstance().gachaDataList = null;
		Dorbetor.Log.i(this.name + ": Request GachaV2DataList");
		Hashtable eventData = new Hashtable();
		string strMethod = "gacha/get_gacha_list";
		if (!isNoHost)
		connectStd<List<GachaData>>(strMethod, eventData, _isLogin,
			(_datas, _err, _httpcode, _recon)=> {
				if( !GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) ) {
					Singleton<UserStatus>.GetInstance().gachaDataList = _datas;
					setRequest("GachaV2DataList", false);
				}
			}, 60);
		else
		{
			// With no host four default-constructed GachaData entries are stored.
			List<GachaData> gachaData = new List<GachaData>();
			for (int i = 0; i < 4; i++)
			{
				GachaData vData = new GachaData();
				gachaData.Add(vData);
			}
			Singleton<UserStatus>.GetInstance().gachaDataList = gachaData;
			setRequest("GachaV2DataList", false);
		}
	}

	/// <summary>
	/// Draws from a gacha lineup and adds the returned cards to the player's collection.
	/// </summary>
	public void RequestOrderGachaV2Result(int _gachaID, int _lineupID, int _drawCount = 1
        , bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
		if(!_isForce && isRequest("OrderGachaV2Result")) {
			return;
		}

		setRequest("OrderGachaV2Result", true);
		Dorbetor.Log.i(this.name + ": Request RequestOrderGachaV2");
		// The previous result is cleared at once, so readers can tell a new result from an old one
		// only after this request succeeds.
		Singleton<UserStatus>.GetInstance().orderGachaResult = null;
		Hashtable eventData = new Hashtable();
		eventData.Add("gacha_id", _gachaID);
		eventData.Add("lineup_id", _lineupID);
		eventData.Add("draw_count", _drawCount);
		string strMethod = "gacha/draw_gacha";
		if (!isNoHost)
		connectStd<OrderData.GachaResultData>(strMethod, eventData, _isLogin,
			(_dat, _err, _httpcode, _recon) => {
				if( !GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod) ) {
					Singleton<UserStatus>.GetInstance().orderGachaResult = _dat;
					// A null result or a null getBox skips adding cards, but the result is still
					// stored and the flag cleared.
					if(_dat != null && _dat.getBox != null) {
						foreach(OrderData.GachaResultData.GetBox obtainCardData in _dat.getBox) {
							
							CardData cardData = obtainCardData.card;
							
							// Cards sent to the present box are not added to owned cards, but
							// every card, wherever it went, is recorded in the pictorial.
							if(!obtainCardData.isGotoPresentBox) {
								Singleton<UserStatus>.GetInstance().AddCardData(cardData);
							}
							Singleton<UserStatus>.GetInstance().AddCardPictorial(cardData);
						}
					}
					
					GachaData currentGachaData = Singleton<UserStatus>.GetInstance().GetGachaDataByMstId(_gachaID);
					setRequest("OrderGachaV2Result", false);
				}
			}, 60);
		else
		{
			// With no host the result holds ten default-constructed GetBox entries, and no card is
			// added.
			OrderData.GachaResultData gachaResultData = new OrderData.GachaResultData();
			gachaResultData.getBox = new List<OrderData.GachaResultData.GetBox>();
			for (int i = 0; i < 10; i++)
			{
				OrderData.GachaResultData.GetBox vData = new OrderData.GachaResultData.GetBox();
				gachaResultData.getBox.Add(vData);
			}
			Singleton<UserStatus>.GetInstance().orderGachaResult = gachaResultData;
			setRequest("OrderGachaV2Result", false);
		}
	}
}
