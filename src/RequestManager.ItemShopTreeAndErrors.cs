/*
 * Sends item shop, card-capacity, collection tree and test requests to the server, and applies
 * each successful reply to the shared UserStatus singleton. It also builds placeholder friends and
 * declares the error and callback types the requests use. Each request marks its name busy with
 * setRequest(name, true), builds a Hashtable of POST fields, and hands connectStd a method path
 * plus an anonymous delegate shaped like StdCallback. When GetErrorResponce returns false for the
 * reply, the delegate updates UserStatus and then clears the busy flag. When isNoHost is set, no
 * connection is made and the flag is cleared at once.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;


///////////////////////////////////////////////////////////

//	リクエストマネージャ

///////////////////////////////////////////////////////////

/// <summary>
/// リクエストマネージャー
/// </summary>
public partial class RequestManager : MonoSingleton<RequestManager>
{
    #region ---Request

    #region ---アイテムショップ関連

    /// <summary>
    /// Callback shapes keyed by the request's method name; the failed form also carries the
    /// server's ErrorResponse.
    /// </summary>
    public delegate void onRequestCompletedCallback(string _method);
    public delegate void onRequestFailedCallback(string _method, ErrorResponse _error);

    /// <summary>
    /// リクエストを送信する
    /// </summary>
    /// <param name='_isForce'>上書きするかどうか</param>
    /// <param name='_isUseCw'>企業WiFi対策を使うかどうか</param>
    /// <param name='_isLogin'>ログイン時の呼び出しの際は認証不要とする</param>
    public void RequestGetItemShopList(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        // A non-null cached list counts as already loaded, so the call returns without sending;
        // _isForce bypasses this and refetches.
        if (!_isForce && Singleton<UserStatus>.GetInstance().itemShopItemList != null)
        {
            return;
        }

        setRequest("GetItemShopList", true);

        // Clearing the cache before sending means readers see null until a good reply arrives, and
        // a later non-forced call will send again if this one never stores a list.
        Singleton<UserStatus>.GetInstance().itemShopItemList = null;

        Dorbetor.Log.i(name + ": Request GetItemShopList");

        Hashtable post = new Hashtable();

        const string strMethod = "item_shop/get_item_list";
        // With isNoHost set, the list stays null and the busy flag is cleared without contacting
        // the server.
        if (!isNoHost) {
            connectStd<List<ItemShopData>>(strMethod, post, _isLogin, delegate (List<ItemShopData> _dat, ErrorResponse _err, Int32 _httpcode, Reconnector _recon) {
                // Only a reply that GetErrorResponce does not flag stores the list and clears the
                // busy flag; for a flagged reply, this delegate does neither.
                if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) {
                    Singleton<UserStatus>.GetInstance().itemShopItemList = _dat;
                    var datas = Singleton<UserStatus>.GetInstance().itemShopItemList.ToArray();
                    setRequest("GetItemShopList", false);
                }
            }, 15);
        }
        else {
            Singleton<UserStatus>.GetInstance().itemShopItemList = null;
            setRequest("GetItemShopList", false);
        }
    }

    /// <summary>
    /// Same flow as RequestGetItemShopList, but the list comes from item_shop/get_commercial_list
    /// and is cached in itemShopCMList.
    /// </summary>
    public void RequestGetItemCommercialList(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        if (!_isForce && Singleton<UserStatus>.GetInstance().itemShopCMList != null)
        {
            return;
        }

        setRequest("GetItemCommercialList", true);

        Singleton<UserStatus>.GetInstance().itemShopCMList = null;

        Dorbetor.Log.i(name + ": Request GetItemCommercialList");

        Hashtable post = new Hashtable();

        const string strMethod = "item_shop/get_commercial_list";
        if (!isNoHost) {
            connectStd<List<ItemShopData>>(strMethod, post, _isLogin, delegate (List<ItemShopData> _dat, ErrorResponse _err, Int32 _httpcode, Reconnector _recon) {
                if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) {
                    Singleton<UserStatus>.GetInstance().itemShopCMList = _dat;
                    var datas = Singleton<UserStatus>.GetInstance().itemShopCMList.ToArray();
                    setRequest("GetItemCommercialList", false);
                }
            }, 15);
        }
        else {
            Singleton<UserStatus>.GetInstance().itemShopCMList = null;
            setRequest("GetItemCommercialList", false);
        }
    }

    /// <summary>
    /// アイテムショップでの購入処理
    /// </summary>
    /// <param name="_id">商品ID</param>
    /// <param name="_num">購入個数</param>
    /// <param name="_isForce">上書きするかどうか</param>
    /// <param name="_isUseCw">企業WiFi対策を使うかどうか</param>
    /// <param name="_isLogin">ログイン時の呼び出しの際は認証不要とする</param>
    public void RequestOrderBuyItemShopItem(int _id, int _num = 1, bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        // The guard uses the in-flight flag rather than a cache, so a second purchase is dropped
        // while one is pending unless _isForce is set.
        if (!_isForce && isRequest("OrderBuyItemShopItem"))
        {
            return;
        }

        setRequest("OrderBuyItemShopItem", true);

        Dorbetor.Log.i(name + ": Request OrderBuyItemShopItem");

        Hashtable post = new Hashtable();

        // The server receives only the product id and quantity; the jewel totals below are
        // recomputed from the cached shop entry rather than read from the reply.
        post.Add("id", _id);
        post.Add("num", _num);

        const string strMethod = "item_shop/buy_item";
        if (!isNoHost) {
            connectStd<bool>(strMethod, post, _isLogin, delegate (bool _datas, ErrorResponse _err, Int32 _httpcode, Reconnector _recon) {
                if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) {
                    // A true reply means the purchase went through, and the local jewel counts are
                    // then adjusted to mirror it.
                    if (_datas == true) {
                        ItemShopData shop_data = Singleton<UserStatus>.GetInstance().GetItemShopItem(_id);
                        // Worked example: price 50 and _num 3 give sum 150, so jewel drops by 150
                        // whichever pool pays.
                        int sum = shop_data.price * _num;
                        Singleton<UserStatus>.GetInstance().playerState.jewel -= sum;
                        // A buy_type of 1 charges paid jewels only. Any other value spends free
                        // jewels first and takes the shortfall from paid ones; e.g. jewelFree 100
                        // and sum 150 leave jewelFree 0 and take 50 from jewelBuy.
                        if(shop_data.buy_type == 1) {
                            Singleton<UserStatus>.GetInstance().playerState.jewelBuy -= sum;
                        }
                        else {
                            if(Singleton<UserStatus>.GetInstance().playerState.jewelFree >= sum) {
                                Singleton<UserStatus>.GetInstance().playerState.jewelFree -= sum;
                            }
                            else {
                                int diff = sum - Singleton<UserStatus>.GetInstance().playerState.jewelFree;
                                Singleton<UserStatus>.GetInstance().playerState.jewelFree = 0;
                                Singleton<UserStatus>.GetInstance().playerState.jewelBuy -= diff;
                            }
                        }

                        // The entry returned by BuyItemShopItem supplies the assets to grant; a
                        // null result grants nothing, although the jewels are already deducted by
                        // then.
                        ItemShopData data = Singleton<UserStatus>.GetInstance().BuyItemShopItem(_id, _num);
                        if (data != null) {
                            foreach (AssetData.Asset asset in data.asset) {
                                Singleton<UserStatus>.GetInstance().AddPlayerAsset(asset);
                            }
                        }
                    }
                    // Cleared whether _datas was true or false, as long as the reply passed the
                    // error check.
                    setRequest("OrderBuyItemShopItem", false);
                }
            }, 15);
        }
        else {
            setRequest("OrderBuyItemShopItem", false);
        }
    }

    /// <summary>
    /// Buys extra card capacity. Nothing is posted; the price and the increment come from the
    /// master data row for the current server time.
    /// </summary>
    public void RequestOrderAddCardHavingShopItem(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true)
    {
        if (!_isForce && isRequest("OrderAddCardHavingShopItem"))
        {
            return;
        }

        setRequest("OrderAddCardHavingShopItem", true);

        Dorbetor.Log.i(name + ": Request OrderAddCardHavingShopItem");

        Hashtable post = new Hashtable();

        const string strMethod = "item_shop/add_card_having";
        if (!isNoHost) {
            connectStd<bool>(strMethod, post, _isLogin, delegate (bool _datas, ErrorResponse _err, Int32 _httpcode, Reconnector _recon) {
                if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) {
                    if (_datas == true) {
                        // The row is looked up with playerBasic.now() when the reply arrives, so
                        // the local charge uses the values in effect at that moment.
                        MasterData.UserDataSystem addCardHavingData = Singleton<MasterStatus>.GetInstance().GetUserDataSystem(Singleton<UserStatus>.GetInstance().playerBasic.now());
                        int price = addCardHavingData.add_card_having_price;				// 増設価格
                        int num = addCardHavingData.add_card_having_num;					// 増設数
                        // The total jewel count is reduced, spending free gems first and taking
                        // the rest from paid gems.
                        Singleton<UserStatus>.GetInstance().playerState.jewel -= price;
                        if(Singleton<UserStatus>.GetInstance().playerState.jewelFree >= price) {
                            Singleton<UserStatus>.GetInstance().playerState.jewelFree -= price;
                        }
                        else {
                            int diff = price - Singleton<UserStatus>.GetInstance().playerState.jewelFree;
                            Singleton<UserStatus>.GetInstance().playerState.jewelFree = 0;
                            Singleton<UserStatus>.GetInstance().playerState.jewelBuy -= diff;
                        }
                        // Worked example: price 100, num 10 and jewelFree 40 give jewel -100,
                        // jewelFree 0, jewelBuy -60 and cardAdd +10.
                        Singleton<UserStatus>.GetInstance().playerState.cardAdd += num;
                    }
                    setRequest("OrderAddCardHavingShopItem", false);
                }
            }, 15);
        }
        else {
            setRequest("OrderAddCardHavingShopItem", false);
        }
    }
    #endregion

    #region ---コレクションツリー

    /// <summary>
    /// 解放済みコレクションリンク一覧取得
    /// </summary>
    public void RequestCollectionTreeUnlockList(bool _isForce = false, bool _isUseCw = true, bool _isLogin = true) {
        // There is no _isForce or isRequest check here, so every call sends; _isForce is accepted
        // but not consulted.
        setRequest("RequestGetCollectionTreeUnlockList", true);

        Hashtable post = new Hashtable();

        const string strMethod = "/collectiontree/user";
        if (!isNoHost) {
            connectStd<CollectionTreeUnlockListClass>(strMethod, post, _isLogin, delegate (CollectionTreeUnlockListClass _data, ErrorResponse _err, Int32 _httpcode, Reconnector _recon) {
                if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) {
                    // A null payload leaves the stored list untouched. Otherwise each unlocked id
                    // becomes a new CollectionTreeAssetUserData holding only that id, and the
                    // whole list replaces the stored one.
                    if (_data != null) {
                        List<long> unLockAssetList = _data.collection_asset_mst_id;
                        List<CollectionTreeAssetUserData> unLockAsseUserDatatList = new List<CollectionTreeAssetUserData>();
                        foreach (long id in unLockAssetList) {
                            CollectionTreeAssetUserData csrc = new CollectionTreeAssetUserData();
                            csrc.collection_asset_mst_id = id;
                            unLockAsseUserDatatList.Add(csrc);
                        }
                        Singleton<UserStatus>.GetInstance().SetCollectionTreeAssetUserDataList(unLockAsseUserDatatList);
                    }
                    setRequest("RequestGetCollectionTreeUnlockList", false);
                }
            }, 15);
        }
        else {
            setRequest("RequestGetCollectionTreeUnlockList", false);
        }
    }

    /// <summary>
    /// コレクションの開放リクエスト 
    /// </summary>
    public void RequestCollectionTreeUnlock(int group_id,int group_id_index, int index,bool _isForce = false, bool _isUseCw = true, bool _isLogin = true) {
        // Posts the three coordinates of one tree cell; on success, the key items that cell
        // consumes are subtracted from the local item stock.
        setRequest("RequestCollectionTreeUnlock", true);

        Hashtable post = new Hashtable();
        post.Add("group_id", group_id);
        post.Add("group_id_index", group_id_index);
        post.Add("index", index);

        const string strMethod = "/collectiontree/unlock";
        if (!isNoHost) {
            connectStd<bool>(strMethod, post, _isLogin, delegate (bool _data, ErrorResponse _err, Int32 _httpcode, Reconnector _recon) {
                if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) {
                    if (_data) {
                        // group_id and group_id_index pick the cell group from the tree data; the
                        // cell itself is then found by a linear match on index.
                        List<FolderTreeCellState> cellStateList= CollectionTreeData.GetCollectionTreeDataList()[group_id].folderTreeCellStateGroupHash[group_id_index];
                        FolderTreeCellState cellstate = null;
                        foreach (var state in cellStateList) {
                            if( state.index == index) {
                                cellstate = state;
                                break;
                            }
                        }
                        // If no cell matches, the error is logged and the flag is cleared before
                        // returning, so the stock is left unchanged.
                        if(cellstate == null) {
                            Debug.LogError("collection tree get state not found.");
                            setRequest("RequestCollectionTreeUnlock", false);
                            return;
                        }
                        // Ten slots, one for each key asset id in the switch below, hold how many
                        // of that key the cell needs. Ids not listed are ignored, and a repeated
                        // id keeps its last assetNum rather than a sum.
                        int[] keyAssetNum = new int[10]; 
                        foreach (var asset in cellstate.lock_key_asset) {
                            switch (asset.assetId) {
                                case 7001: keyAssetNum[0] = asset.assetNum; break;
                                case 7002: keyAssetNum[1] = asset.assetNum; break;
                                case 7003: keyAssetNum[2] = asset.assetNum; break;
                                case 7004: keyAssetNum[3] = asset.assetNum; break;
                                case 7005: keyAssetNum[4] = asset.assetNum; break;
                                case 7006: keyAssetNum[5] = asset.assetNum; break;
                                case 7007: keyAssetNum[6] = asset.assetNum; break;
                                case 7101: keyAssetNum[7] = asset.assetNum; break;
                                case 7102: keyAssetNum[8] = asset.assetNum; break;
                                case 7103: keyAssetNum[9] = asset.assetNum; break;
                            }
                        }
                        // Only TREE_KEY items are charged. Each stock entry whose mstId matches a
                        // listed key loses that slot's count, so keys the cell does not need
                        // subtract zero.
                        foreach (var item in Singleton<UserStatus>.GetInstance().itemStock) {
                            if(item.type != ItemData.TYPE.TREE_KEY) {
                                continue;
                            }
                            switch (item.mstId) {
                                case 7001:  item.num -= keyAssetNum[0]; break;
                                case 7002:  item.num -= keyAssetNum[1]; break;
                                case 7003:  item.num -= keyAssetNum[2]; break;
                                case 7004:  item.num -= keyAssetNum[3]; break;
                                case 7005:  item.num -= keyAssetNum[4]; break;
                                case 7006:  item.num -= keyAssetNum[5]; break;
                                case 7007:  item.num -= keyAssetNum[6]; break;
                                case 7101:  item.num -= keyAssetNum[7]; break;
                                case 7102:  item.num -= keyAssetNum[8]; break;
                                case 7103:  item.num -= keyAssetNum[9]; break;
                            }
                        }
                    }
                    setRequest("RequestCollectionTreeUnlock", false);
                }
            }, 15);
        }
        else {
            setRequest("RequestCollectionTreeUnlock", false);
        }
    }
    #endregion

    /// <summary>
    /// Memcacheのテスト用関数
    /// </summary>
    /// <param name='_isForce'>上書きするかどうか</param>
    /// <param name='_isUseCw'>企業WiFi対策を使うかどうか</param>
    /// <param name='_isLogin'>ログイン時の呼び出しの際は認証不要とする</param>
    public void RequestTestMemcache(bool _isForce = true, bool _isUseCw = true, bool _isLogin = true)
    {
        // _isForce defaults to true here, so the in-flight guard is skipped unless a caller passes
        // false.
        if (!_isForce && isRequest("TestMemcache"))
        {
            return;
        }

        setRequest("TestMemcache", true);

        Hashtable post = new Hashtable();

        const string strMethod = "test/test_memcache";
        if (!isNoHost) {
            // The reply is decoded as a whole UserStatus, but only its itemStock and playerState
            // are copied into the live singleton.
            connectStd<UserStatus>(strMethod, post, _isLogin, delegate (UserStatus _dat, ErrorResponse _err, Int32 _httpcode, Reconnector _recon) {
                if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) {
                    Singleton<UserStatus>.GetInstance().itemStock = _dat.itemStock;
                    Singleton<UserStatus>.GetInstance().playerState = _dat.playerState;
                    setRequest("TestMemcache", false);
                }
            }, 15);
        }

        else {
            setRequest("TestMemcache", false);
        }
    }

    /// <summary>
    /// APCのテスト用関数
    /// </summary>
    /// <param name='_isForce'>上書きするかどうか</param>
    /// <param name='_isUseCw'>企業WiFi対策を使うかどうか</param>
    /// <param name='_isLogin'>ログイン時の呼び出しの際は認証不要とする</param>
    public void RequestTestApc(bool _isForce = true, bool _isUseCw = true, bool _isLogin = true)
    {
        // Behaves the same as RequestTestMemcache, but against test/test_apc.
        if (!_isForce && isRequest("TestApc"))
        {
            return;
        }

        setRequest("TestApc", true);

        Hashtable post = new Hashtable();

        const string strMethod = "test/test_apc";
        if (!isNoHost) {
            connectStd<UserStatus>(strMethod, post, _isLogin, delegate (UserStatus _dat, ErrorResponse _err, Int32 _httpcode, Reconnector _recon) {
                if (!GetErrorResponce(_err, _httpcode, _recon, _isUseCw, strMethod)) {
                    Singleton<UserStatus>.GetInstance().itemStock = _dat.itemStock;
                    Singleton<UserStatus>.GetInstance().playerState = _dat.playerState;
                    setRequest("TestApc", false);
                }
            }, 15);
        }

        else {
            setRequest("TestApc", false);
        }
    }
    #endregion

    #region ---Status

    /// <summary>
    /// Builds a fake friend whose fields vary with index; e.g. index 6 gives id 6, time
    /// 10*60*(6%4)=1200, level (6%5)+1=2 and isNew true.
    /// </summary>
    private static PlayerData.Friend GetDummyFriend(int index)
    {
        PlayerData.Friend targetFriend = new PlayerData.Friend();
        targetFriend.id = (ulong)index;
        targetFriend.name = "偽フレンド" + index.ToString();
        targetFriend.leaderCardData = CardData.getTestData(0);
        targetFriend.message = "あいうえおかきくけこさしすせそたちつてと";
        targetFriend.time = 10 * 60 * (index % 4);
        targetFriend.level = (index % 5) + 1;

        // These three CharacterData entries are fixed and identical for every index.
        List<CharacterData> danceList = new List<CharacterData>();
        danceList.Add(new CharacterData(1, string.Empty, string.Empty, string.Empty, string.Empty, 10, 5, 0, null));
        danceList.Add(new CharacterData(2, string.Empty, string.Empty, string.Empty, string.Empty, 20, 3, 0, null));
        danceList.Add(new CharacterData(3, string.Empty, string.Empty, string.Empty, string.Empty, 30, 1, 0, null));

        targetFriend.lovelyRanking = danceList;
        targetFriend.isNew = (index % 2 == 0);
        return targetFriend;
    }

	/// <summary>
	/// Takes the leader card from the first deck of the given UserStatus, so us.playerDecks needs
	/// at least one deck with a leader card; a new CardData is built from that card's master row.
	/// </summary>
	public static PlayerData.Friend GetOutSideDummyFriend(UserStatus us)
	{
		PlayerData.Friend targetFriend = new PlayerData.Friend();
		targetFriend.id = 0; // 渡してはいけないIDのためダミー
		targetFriend.name = "シャイニング";
		MasterData.CardMst cardMst = Singleton<MasterStatus>.GetInstance().GetCardMst(us.playerDecks[0].leaderDeckDetail.cardData.mstId);
		targetFriend.leaderCardData = new CardData(cardMst);
        targetFriend.message = "よろしくお願いします";
        targetFriend.time = Singleton<UserStatus>.GetInstance().playerBasic.now() - 600;
        targetFriend.level = 1;

        List<CharacterData> danceList = new List<CharacterData>();
        danceList.Add(new CharacterData(1, string.Empty, string.Empty, string.Empty, string.Empty, 10, 5, 0, null));
        danceList.Add(new CharacterData(2, string.Empty, string.Empty, string.Empty, string.Empty, 20, 3, 0, null));
        danceList.Add(new CharacterData(3, string.Empty, string.Empty, string.Empty, string.Empty, 30, 1, 0, null));

        targetFriend.lovelyRanking = danceList;

        return targetFriend;
    }
    #endregion

    #region ---ErrorResponse

    public class ErrorResponse
    {
        /// <summary>
        /// By default numbering, NONE is 0, CANCEL 1, RETRY 2, REBOOT 3 and MAX 4.
        /// </summary>
        public enum TYPE {
            NONE,
            CANCEL,
            RETRY,
            REBOOT,
            MAX
        };

        /// <summary>
        /// Plain data holder for an error reply: a numeric code, an int type, and a title and
        /// message.
        /// </summary>
        public int code;
        public int type;
        public string title;
        public string msg;
    }

    public delegate void Reconnector();


    /// <summary>
    /// Shape of the delegates handed to connectStd: the decoded data, the error, the HTTP status
    /// code and a Reconnector.
    /// </summary>
    public delegate void StdCallback<DataType>(DataType data, ErrorResponse err, int status_code, Reconnector recon);

    #endregion
}
