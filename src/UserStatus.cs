/*
 * Holds the client's cached copy of the player's server-side data as one shared instance: login
 * keys, status, cards, decks, items, gifts, presents, friends, gacha, musical games, theatre
 * avatars, shops and bingo cards. Most fields are public and are filled in by other code. The
 * helper methods search these lists, edit them in place, and keep paired structures in step, such
 * as characterList with characterTable. AddPlayerAsset and UsedPlayerAsset route a reward or cost
 * by its asset type: they change items, jewels or coins locally, or ask RequestManager to fetch
 * the data again. Item count changes raise a flag that ItemListHasChanged reads and clears.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Shared through Singleton&lt;UserStatus&gt;. Code in this class also reaches itself through
/// Singleton&lt;UserStatus&gt;.GetInstance(), for example in GetVacantPresentBox.
/// </summary>
public class UserStatus : Singleton<UserStatus>
{
	///----- Player StatusList

	//----- ログイン情報: Session / Account -----
	public Ralnezo.CmnAccount.LoginKey lKey = null;
	public Ralnezo.CmnAccount.SessionKey sKey = null;

	//----- プレイヤーステータス（RES_STATUS）-----
	public PlayerData.State playerState = null;
	//----- プレイヤーステータス（バッジ情報）-----
	public PlayerData.BadgeInfo badgeInfo = null;

	//----- プレイヤー基本情報（RES_BASIC_DATA）-----
	public PlayerData.Basic playerBasic = null;

	//----- ログインボーナス情報 -----
	public PlayerData.LoginBonusData loginBonus = null;

	//----- プレイヤーアバター情報: Avatar / Greeting -----
	public PlayerData.Avatar playerAvatar = null;

	//----- プレイヤーモバイルハウス情報: Home -----
	public PlayerData.Home playerHome = null;

	//----- フレンド一覧情報: Friends -----
	public List<PlayerData.Friend> playerFriends = null;				//  承認済みフレンド
	public List<PlayerData.Friend> playerGhosts = null;
	public List<PlayerData.Friend> findFriends = null;					// 検索済みプレイヤー
	public List<PlayerData.Friend> playerRequestFriends = null;			// 申請中フレンド(送信済み申請)
	public List<PlayerData.Friend> playerAcceptFriends = null;			// 申請された(受信)

	//----- 詳細情報:player detail -----
	public PlayerData.Detail playerDetail = null;

	//----- バナー情報:banner -----
	public List<PlayerData.BannerInfo> bannerList = null;

	//----- タケオーバー情報:take over -----
	public OrderData.TakeOverPassword playerTakeOver = null;

	//----- 劇場来場者一覧:theater visitor -----
	public List<PlayerData.Friend> playerTheatreVisitor = null;
	public List<PlayerData.Friend> otherTheatreVisitor = null;

	//----- 新規:2012/12/06:チアスタンプ情報 -----
	public List<CheerStampData> cheerStampList = null;
	public List<CheerStampAssetData> cheerStampAssetList = null;		// 紐付けアイテムＩＤリスト

	//----- 所持カードデータ -----
	public List<CardData> cardStock = null;

	/// <summary>
	/// Returns 0 instead of throwing while cardStock has not been loaded yet.
	/// </summary>
	public int CardStockNum {
		get {
			return cardStock == null ? 0 : cardStock.Count;
		}
	}

	//----- PC解放情報:購入済みCM状態 -----
	public ArrayList purchaseCommercialList = null;

	//----- 所持アイテムデータ -----
	//----- ジェム、ガチャチケット等である。
	public List<ItemData> itemStock = null;

	/// <summary>
	/// Sums num over every stack with this master id, because the list can hold more than one entry
	/// per id. Example: stacks of 3 and 2 for id 50 give 5. A null itemStock gives 0.
	/// </summary>
	public int GetItemStockNumByMstId(int mstId) {
		if (itemStock == null) {
			return 0;
		}
		int result = 0;
		foreach (var i in itemStock) {
			if (i.mstId == mstId) {
				result += i.num;
			}
		}
		return result;
	}

	/// <summary>
	/// Same summing as GetItemStockNumByMstId, but it matches on the item type, so different master
	/// ids of one type add together.
	/// </summary>
	public int GetItemStockNumByType(ItemData.TYPE type) {
		if (itemStock == null) {
			return 0;
		}
		int result = 0;
		foreach (var i in itemStock) {
			if (i.type == type) {
				result += i.num;
			}
		}
		return result;
	}

	//------ デッキ情報 -----
	public List<DeckData> playerDecks = null;

	/// <summary>
	/// Clears each deck slot whose card id is in the list by setting it to 0, the value the loops
	/// treat as an empty slot. The slot itself stays in place, so other slots keep their positions.
	/// Slots that are already 0 are skipped before the id list is scanned.
	/// </summary>
	public void RemoveDeckDetailCards(List<ulong> _cardIdList) {
		if (playerDecks == null || _cardIdList == null)
			return;

		for (int i = 0; i < playerDecks.Count; ++i) {
			DeckData _deckData = playerDecks[i];
			if (_deckData == null || _deckData.cardList == null)
				continue;

			for (int j = 0; j < _deckData.cardList.Count; ++j) {
				ulong _cardDataId = _deckData.cardList[j].cardDataId;
				if (_cardDataId == 0)
					continue;

				for (int k = 0; k < _cardIdList.Count; ++k) {
					if (_cardDataId == _cardIdList[k]) {
						playerDecks[i].cardList[j].cardDataId = 0; //編成無しにする
					}
				}
			}
		}
	}

	/// <summary>
	/// Builds a set of every card id placed in any deck, using a Hashtable whose keys are the boxed
	/// ulong ids and whose values are a dummy 0. An empty slot's id 0 is not skipped here, so it
	/// appears as key 0 whenever some deck has an empty slot.
	/// </summary>
	public System.Collections.Hashtable GetCardDataIdListByDeckIn()
	{
		System.Collections.Hashtable _cardDataIdList = new System.Collections.Hashtable();

		if (playerDecks != null)
		{

			for (int cnt = 0; cnt < playerDecks.Count; cnt++)
			{
				DeckData _deckData = playerDecks[cnt];

				for (int i = 0; i < _deckData.cardList.Count; i++)
				{
					DeckData.DeckDetail _detail = _deckData.cardList[i];

					// Hashtable.Add throws on a duplicate key, so the same card in two decks must
					// be skipped here.
					if (_cardDataIdList.ContainsKey(_detail.cardDataId))
					{
						continue;
					}

					_cardDataIdList.Add(_detail.cardDataId, 0);
				}
			}
		}

		return _cardDataIdList;
	}

	/// <summary>
	/// Replaces the old card id with the new one in every deck. Either id being 0 makes this a
	/// no-op, so it cannot be used to empty a slot.
	/// </summary>
	public void ChangeDeckDetailCard(ulong _beforeCardId, ulong _afterCardId)
	{
		if (playerDecks == null || _beforeCardId == 0 || _afterCardId == 0)
			return;

		for (int i = 0; i < playerDecks.Count; ++i) {
			DeckData _deckData = playerDecks[i];
			if (_deckData == null || _deckData.cardList == null)
				continue;

			for (int j = 0; j < _deckData.cardList.Count; ++j) {
				ulong _cardDataId = _deckData.cardList[j].cardDataId;
				if (_cardDataId == 0)
					continue;

				if (_cardDataId == _beforeCardId) {
					playerDecks[i].cardList[j].cardDataId = _afterCardId;	//変更したカードＩＤで再編成する
					// Stops after the first matching slot in this deck, then the outer loop
					// continues with the next deck.
					break;
				}
			}
		}
	}

	//----- カード図鑑情報:カード図鑑 -----
	public List<CardData> cardPictorialList = null;
	/// <summary>
	/// Keyed by the card's int mstId, with a CardData value whose totalNum counts how many times
	/// that card was obtained. Lookups must pass an int key, because a boxed long with the same
	/// value would not match.
	/// </summary>
	public System.Collections.Hashtable cardPictorialTable = null;

	/**
	 * カードを手持ち数問わず獲得したことがあるか.
	 * @param _cardMstId  カードマスタId
	 * @retun 図鑑に登録されていたら、true
	 */
	public bool IsAlreadyObtainedCard(int _cardMstId)
	{
		// cardPictorialTable has to be set before this is called; the method reads it without a
		// null check.
		if (! cardPictorialTable.ContainsKey(_cardMstId)) {
			return false;
		}

		CardData _cdata = (CardData)cardPictorialTable[_cardMstId];

		// A table entry alone is not enough: totalNum must be above 0 for the card to count as
		// obtained.
		return _cdata.totalNum > 0;
	}

	public CardData GetCardPictorial(int _cardMstId)
	{
		if (! cardPictorialTable.ContainsKey(_cardMstId)) {
			return null;
		}

		CardData _cdata = (CardData)cardPictorialTable[_cardMstId];

		return _cdata;
	}

	/// <summary>
	/// On the first sighting of a master id, the passed CardData itself is stored with totalNum set
	/// to 1, so the caller's object becomes the table entry. Later calls only increment that stored
	/// entry's totalNum. Example: two additions of mstId 30 leave totalNum 2.
	/// </summary>
	public void AddCardPictorial(CardData _data)
	{
		
		if (cardPictorialTable == null) {

		Debug.LogError("Error:cardPictorialTable is null @ AddCardPictorial");
		}

		int _cardMstId = _data.mstId;

		// Remove then Add puts back the same object reference, so the table ends up unchanged
		// except for the incremented count.
		if (cardPictorialTable.ContainsKey(_cardMstId)) {
			CardData _cardData = (CardData)cardPictorialTable[_cardMstId];
			cardPictorialTable.Remove (_cardMstId);
			_cardData.totalNum++;
			cardPictorialTable.Add(_cardMstId, _cardData);
		}else{
			_data.totalNum = 1;
			cardPictorialTable.Add(_cardMstId, _data);
		}
	}

	//----- プレゼントBOX情報: PresentBox -----
	//プレゼント関係
	public List<GiftData.GiftChar> giftCharList = null;			// 貢ぎキャラリスト
	public List<GiftData.GiftItem> giftItemList = null;			// 貢ぎアイテムリスト

	/// <summary>
	/// An existing entry with the same stdId gets quantity added to its num. Otherwise the passed
	/// object is appended as it is, with its own num, and quantity is not applied. Only the
	/// increment path sets mItemListHasChanged. giftItemList must be non-null.
	/// </summary>
	public void UpdateGiftItemList(GiftData.GiftItem _giftData, int quantity)
	{
		if (_giftData == null || quantity <= 0) {
			return;
		}

		Debug.Log("UpdateGiftItemList " + _giftData.stdId + " quantity(" + quantity + ")");
		for (int i = 0, cnt = giftItemList.Count; i < cnt; i++) {
			if (_giftData.stdId == giftItemList [i].stdId) {
				Debug.Log ("already in the list, do nothing");
				giftItemList [i].num += quantity;

				mItemListHasChanged = true;
				return;
			}
		}

		Debug.Log (_giftData.name + " added to the list, iniNum is " + _giftData.num);
		giftItemList.Add (_giftData);

		Debug.Log ("item List count: " + giftItemList.Count);
	}

	public GiftData.GiftResult giftResult = null;

	//プレゼント受け取り結果
	public int presentBoxListNum = 0;
	public List<PresentBoxData> presentBoxList = null;
	public List<PresentBoxData> presentBoxLog = null;

	/// <summary>
	/// Free card slots are cardMax minus the cards held. Example: cardMax 100 with 97 cards gives
	/// 3. A null cardStock gives 0, but playerState must be set whenever cardStock is.
	/// </summary>
	public int GetVacantCardStock()
	{
		if (cardStock == null) {
			return 0;
		}
		return (this.playerState.getCardMax() - this.cardStock.Count);
	}

	/// <summary>
	/// Linear search by the per-instance dataId, not by master id. Returns null when nothing
	/// matches or the stock is missing.
	/// </summary>
	public CardData GetCardData(ulong _card_data_id)
	{
		if (cardStock == null) {
			return null;
		}
		for (int i =0, cnt = cardStock.Count; i < cnt; i++) {
			if(cardStock[i].dataId == _card_data_id){
				return cardStock[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Matches on uid and removes at most one stock entry per requested card. The break keeps the
	/// cached jt from running past the shortened list.
	/// </summary>
	public void RemoveCards(List<CardData> cardDatas)
	{
		if (cardStock == null || cardDatas == null) {
			return;
		}

		for (int i = 0, it = cardDatas.Count; i < it; i++) {
			for (int j = 0, jt = cardStock.Count; j < jt; j++) {
				if(cardDatas[i].uid == cardStock[j].uid){
					cardStock.RemoveAt(j);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Same one-removal-per-id pattern as the uid overload, but matching on dataId.
	/// </summary>
	public void RemoveCards(List<ulong> cardDataIds)
	{
		if (cardStock == null || cardDataIds == null) {
			return;
		}
		
		for (int i = 0, it = cardDataIds.Count; i < it; i++) {
			for (int j = 0, jt = cardStock.Count; j < jt; j++) {
				if(cardDataIds[i] == cardStock[j].dataId ){
					cardStock.RemoveAt(j);
					break;
				}
			}
		}
	}

	/// <summary>
	/// The server's card is merged with its master record before it is stored. A card whose master
	/// id is not in the current master data is logged and dropped instead of stored. An existing
	/// entry with the same dataId is replaced; otherwise the merged card is appended.
	/// </summary>
	public void AddCardData(CardData _newCardData)
	{
		if (cardStock == null) {
			cardStock = new List<CardData>();
		}
		
		var masterCard = Singleton<MasterStatus>.GetInstance().GetCardMst(_newCardData.mstId);

		if (masterCard == null) {
			// マスタ更新前の新規カードが存在しない場合は解釈しない
			Dorbetor.Log.e(string.Format("Error:RequestCardListOffset:存在しないカードマスタがあります:id:{0}", _newCardData.mstId));
			return;
		}

		CardData _mergeInfo = new CardData(masterCard, null, _newCardData);

		
		for (int i = 0, cnt = cardStock.Count;i < cnt; i++) {
			if (this.cardStock [i].dataId == _mergeInfo.dataId) {

				this.cardStock[i] = _mergeInfo;
				return;
			}
		}
		
		this.cardStock.Add(_mergeInfo);
	}
	
	/// <summary>
	/// Removes at most one present per id. Ids not in the list are ignored.
	/// </summary>
	public void RemovePresentBox(List<UInt64> _presentIds)
	{
		if (presentBoxList == null || _presentIds == null) {
			return;
		}

		for (int i = 0, it = _presentIds.Count; i < it; i++) {
			for (int j = 0, jt = presentBoxList.Count; j < jt; j++) {
				if(_presentIds[i] == presentBoxList[j].id){
					presentBoxList.RemoveAt(j);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Remaining present box capacity for the current time, taken from the user-data-system master
	/// selected by playerState. Example: present_limit 1000 with presentBoxListNum 990 gives 10. It
	/// requires playerBasic, playerState and the master lookup to be non-null.
	/// </summary>
	public int GetVacantPresentBox()
	{
		int now = playerBasic.now();
		int system_id = Singleton<UserStatus>.GetInstance().playerState.GetSystemMstId(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM);
		MasterData.UserDataSystem _udmst = Singleton<MasterStatus>.GetInstance().GetUserDataSystem(now, system_id);
		return _udmst.present_limit - presentBoxListNum;
	}


	//アイテム関係
	bool mItemListHasChanged = false;

	/// <summary>
	/// Reading this property clears the flag, so only the first reader after a change sees true. A
	/// second read returns false until the next change.
	/// </summary>
	public bool ItemListHasChanged {
		get {
			var result = mItemListHasChanged;
			mItemListHasChanged = false;
			return result;
		}
	}

	/// <summary>
	/// Adds quantity to the first stock entry with the same mstId and raises the change flag. If no
	/// entry exists, the passed ItemData is appended with its own num, quantity is ignored, and the
	/// flag is not raised. Non-positive quantities do nothing.
	/// </summary>
	public void UpdateItemList(ItemData itemData, int quantity)
	{
		if (itemData == null || quantity <= 0) {
			return;
		}

		Debug.Log("UpdateItemList " + itemData.mstId + " quantity(" + quantity + ")");
		for (int i = 0, cnt = itemStock.Count; i < cnt; i++) {
			if (itemData.mstId == itemStock [i].mstId) {
				Debug.Log ("already in the list, do nothing");
				itemStock [i].num += quantity;
				
				mItemListHasChanged = true;
				return;
			}
		}
		
		Debug.Log (itemData.name + " added to the list, iniNum is " + itemData.num);
		itemStock.Add (itemData);
		
		Debug.Log ("item List count: " + itemStock.Count);
	}


	/// <summary>
	/// Subtracts quantity from the first entry with the same mstId and drops the entry once its num
	/// reaches 0 or less. Example: num 3 minus 5 gives -2, so the entry is removed. An mstId not
	/// held changes nothing and leaves the flag unset.
	/// </summary>
	public void RemoveItem(int quantity, ItemData itemData)
	{
		if (quantity < 1 || itemData == null) {
			return;
		}
		
		Debug.Log("item List count: " + itemStock.Count);
		for (int i = 0, cnt = itemStock.Count; i < cnt; i++) {
			if (itemData.mstId == itemStock [i].mstId) {
				mItemListHasChanged = true;
				Debug.Log ("removing " + quantity + " off from " + itemData.mstId + " which now has " + itemData.num);
				itemStock [i].num -= quantity;
				if (itemStock [i].num <= 0) {
					Debug.Log ("less than 0, remove " + itemData.mstId + " from list");
					itemStock.RemoveAt (i);
				}
				
				return;
			}
		}
	}

	/// ItemData TYPE の所持チェック
	public bool HaveItemType(ItemData.TYPE _type)
	{
		// Only stacks with num above 0 count, so an entry with a zero or negative count does not
		// make this return true. itemStock must be non-null.
		for (int i = 0, cnt = itemStock.Count; i < cnt; i++) {
			ItemData _itemData = itemStock[i];
			
			if (_itemData.type == _type && _itemData.num > 0) {
				return true;
			}
		}

		return false;
	}

	/// ミューレとしての処理
	/// 引数のItemData.TYPEと一致するTYPEを持ったItemDataを取得する
	public List<ItemData> GetItemType(ItemData.TYPE _type)
	{
		// Returns a new list that holds the same ItemData instances as itemStock, so changing an
		// element also changes the cached stock.
		List<ItemData> _returnList = new List<ItemData>();

		for (int i = 0, il = itemStock.Count; i < il; i++) {
			ItemData _itemData = itemStock[i];
			if (_itemData.type == _type) {
				_returnList.Add(_itemData);
			}
		}

		return _returnList;
	}

	//----- ミューレ -----
	public List<MusicalGameData> musicalGameDataList = null;
	public List<MusicalRankingData> musicalRankingDataList = null;
	public List<MusicalRankingData> friendRankingDataList = null;

	/// <summary>
	/// Linear search on mm_mstID that returns the first match, or null when the list is missing.
	/// </summary>
	public MusicalGameData GetMusicalGameData (int _musical_id)
	{
		if (musicalGameDataList == null) {
			return null;
		}
		for (int i = 0, cnt = musicalGameDataList.Count; i < cnt; i++) {
			if (musicalGameDataList[i].mm_mstID == _musical_id) {
				return musicalGameDataList[i];
			}
		}

		return null;
	}

	public List<PlayerData.Friend> musicalFriendActorList = null;

	/// <summary>
	/// MusicalFinishResult
	/// </summary>
	public class MusicalFinishResult
	{
		public List<string> loveStoryList;
		public List<string> memberStoryList;
		public bool isGotoPresentBox;
		public int battleOrder;
		public int addEventTicket;
		public int addEventPoint;
		public float addRankBonusRatio;
		public float addItemBonusRatio;
		public int addEventBoostStartTime;
		public float addEventBoostStartPoint;
		public float addEventBoostStartTicket;
		public float addEventBoostActivePoint;
		public float addEventBoostActiveTicket;
		public int addBaseEventPoint;
		public float addRankBreakBonusRatio;
	}
	/// <summary>
	/// Result of the last finished musical game. Other code writes and reads it.
	/// </summary>
	public MusicalFinishResult musicalFinishResult = null;
	public List<PlayerData.MainQuestInfo> mainQuestClearInfoList = null;

	//----- ミューレ:マッチング -----
	public int musicalMatchingMusicalMstId = 0;
	public List<Rhythm.RhythmEventMatchingUserInfo> musicalMatchingUserInfoList = null;
	
	//----- ガチャ情報 -----
	public List<GachaData> gachaDataList = null;

	/// <summary>
	/// Returns the first entry whose gachaID matches, or null.
	/// </summary>
	public GachaData GetGachaDataByMstId(int _gachaMstId)
	{
		if (gachaDataList == null) {
			return null;
		}

		foreach (GachaData data in gachaDataList) {
			if (data.gachaID == _gachaMstId) {
				return data;
			}
		}

		return null;
	}

	/// <summary>
	/// Number of free draws possible now: the coin balance divided by cost, capped by free card
	/// slots and by MultiDrawMax. Example: gacha 250, costP 100 gives 2; with 1 vacant slot the
	/// result is 1. Non-FREE or null data gives 0.
	/// </summary>
	public int CalcGachaPlayNumByFree(GachaData data)
	{
		int num = 0;
		if (data == null || data.type != GachaData.TYPE.FREE) {
			return 0;
		}
		num = this.playerState.gacha / data.costP;
		num = Mathf.Min(GetVacantCardStock(), num);
		num = Mathf.Min(MultiDrawMax, num);

		return num;
	}

	//----- ガチャ情報 -----
	public OrderData.GachaResultData orderGachaResult = null;

	//----- ガチャ情報 -----
	public ulong castingMergBaseCardDataId = 0;

	public List<ulong> gachaResultMergList = null;				// 合成結果データ
	public List<ulong> gachaResultBuyList = null;				// 購入データ

	//----- 合成カード情報 -----
	public OrderData.Merg orderMerg = null;
	//----- 覚醒カード情報 -----
	public OrderData.Awake orderAwake = null;

	public List<OrderData.FRIEND_RESULT> orderFriendReq = null;
	public List<OrderData.FRIEND_RESULT> orderFriendCancel = null;
	public List<OrderData.FRIEND_RESULT> orderFriendDel = null;
	public List<OrderData.FRIEND_RESULT> orderFriendAdmit = null;
	public List<OrderData.FRIEND_RESULT> orderFriendReject = null;

	//----- 劇場システム情報 -----
	public List<CharacterData> characterList = null;
	public System.Collections.Hashtable characterTable = null;

	/// <summary>
	/// characterTable is keyed by the decimal string of the id, so 12 is looked up as "12". An int
	/// key would not match.
	/// </summary>
	public CharacterData GetCharaData(int _idx)
	{
		string _id = string.Empty + _idx;

		if (characterTable != null && characterTable.ContainsKey (_id)) {
			CharacterData data = (CharacterData)characterTable [_id];

			return data;
		}
		return null;
	}
	
	/// <summary>
	/// Keeps characterList and characterTable in step. Any entry with the same characterId is
	/// replaced in both, and the list is re-sorted by characterId ascending after each insert.
	/// Example: inserting 7 and then 3 leaves the list as [3, 7].
	/// </summary>
	public void SetCharaData(CharacterData _data)
	{
		if (_data == null) {
			return;
		}
		int _id = _data.characterId;

		if (characterList == null) {
			characterList = new List<CharacterData>();
		}

		CharacterData _findData = characterList.Find(item => item.characterId == _id);
		if (_findData != null) {
			characterList.Remove(_findData);
		}

		characterList.Add(_data);

		
		characterList.Sort (delegate(CharacterData mca1, CharacterData mca2) {
			// Comparing by subtraction gives a negative, zero or positive result, which is the
			// contract Sort expects.
			return mca1.characterId - mca2.characterId;
		} );
		
		if (characterTable == null) {
			characterTable = new System.Collections.Hashtable();
		}
		String key = string.Empty + _id;
		
		
		if (characterTable.ContainsKey(key)) {
			characterTable.Remove(key);
		}
		
		characterTable.Add(key, _data);
	}

	/// <summary>
	/// Builds a new list on every read, concatenating stage, floor, wall, chair and interior
	/// avatars in that order and skipping null lists. Each access therefore allocates and copies.
	/// </summary>
	public List<AvatarData> allAvatarList {
		get {
			List<AvatarData> result = new List<AvatarData>();
			if (stageList != null) {
				result.AddRange(stageList);
			}
			if (floorList != null) {
				result.AddRange(floorList);
			}
			if (wallList != null) {
				result.AddRange(wallList);
			}
			if (chairList != null) {
				result.AddRange(chairList);
			}
			if (interiorList != null) {
				result.AddRange(interiorList);
			}
			return result;
		}
	}

	public List<AvatarData> stageList = null;
	public List<AvatarData> floorList = null;
	public List<AvatarData> wallList = null;
	public List<AvatarData> chairList = null;
	public List<AvatarData> interiorList = null;
	public List<AvatarSeriesData> seriesDataList = null;
	
	/// <summary>
	/// Plain flags with no logic in this class; other code sets and clears them.
	/// </summary>
	public bool isNewAvatar = false;
	public bool isNewGiftItem = false;

	// 劇場応援
	public OrderData.TheatreCheerRewardData orderCheer = null;

	//劇場(相互共通施設('' ´∀｀)
	public List<AvatarData> friendStageList = null;
	public List<AvatarData> friendFloorList = null;
	public List<AvatarData> friendWallList = null;
	public List<AvatarData> friendChairList = null;
	public List<AvatarData> friendInteriorList = null;
	public List<AvatarSeriesData> friendSeriesDataList = null;
	
	public TheatreDeckData theatreDeck = null;
	public List<VisitorData> visitorList = null;

	public List<TestFriendData.FriendData> friendList = null;
	public List<TestFriendData.FriendData> otherList = null;
	public List<TestTheaterData.Data> friendTheatreList = null;

	
	//----- ドラマ（ストーリー）-----
	public DramaData dramaList = null;
	public OrderData.DramaStartData orderDramaStart = null;
	public OrderData.DramaFinishData orderDramaFinish = null;
	public DramaData.CommercialStory commercialStroryData = null;

	//----- リワードクエスト -----
	public RewardQuestData rewardQuestData = null;

	//----- コインショップ -----
	public List<GoodsShopData> goodsShopItemList = null;
	public List<GoodsShopData> goodsShopCMList = null;

	//----- イベント -----
	public DramaData.EventStory eventStoryContents = null;						// イベントストーリー
	public List<EventAllRankingBase.SCORE_PT_RANKING_DATA> eventRankingUserUserList = null;	// イベントランキング:ユーザー単独
	/// <summary>
	/// Keyed by the int value of a CharacterData.ID. It is reachable only through
	/// SetEventRankingCharUserList and GetEventRankingCharUserList.
	/// </summary>
	private Hashtable eventRankingCharUserList = null;						// イベントランキング:キャラonユーザー
	public List<EventAllRankingBase.FAVORITE_PT_RANKING_DATA> eventRankingCharCharList = null;// イベントランキング:キャラキャラ

	//----- SD摩天楼ライブ -----
	private List<SdCommercialData> sdCommercialDataList = null;
	
	//----- 遠征データ -----
	private List<TouringTheaterUserData> touringTheaterUserDataList = null;

	//----- 図鑑資料集 -----
	private List<CollectionTreeAssetUserData> collectionTreeAssetUserDataList = null;

	//----- ビンゴカードデータ -----
	public List<BingoCardInfo> bingoCardInfoList = null;
	/// <summary>
	/// Created up front, unlike most lists here, because the bingo methods use it without a null
	/// check.
	/// </summary>
	public List<BingoCardData> bingoCardDataList = new List<BingoCardData>();
	public OrderData.BingoCardRewardData bingoCardRewardData = null;

	//----- アイテムショップ -----
	public List<ItemShopData> itemShopItemList = null;
	public List<ItemShopData> itemShopCMList = null;


	/// コインショップ：交換できる商品の情報を返す
	public GoodsShopData GetGoodsShopItem (int _mstId)
	{
		if (_mstId == 0) {
			return null;
		}
		for (int i=0; i < goodsShopItemList.Count; ++i) {
			if (_mstId == goodsShopItemList[i].id) {
				return goodsShopItemList[i];
			}
		}
		return null;
	}

	/// コインショップ：交換した数だけ残り交換数を減らす
	public GoodsShopData BuyGoodsShopItem (int _mstId, int _num)
	{
		if (_mstId == 0) {
			return null;
		}
		for (int i=0; i < goodsShopItemList.Count; ++i) {
			if (_mstId == goodsShopItemList[i].id) {
				goodsShopItemList[i].tradeNum -= _num;
				return goodsShopItemList[i];
			}
		}
		return null;
	}

	/// 現在のメインチュートリアル進行
	public PlayerData.TutorialMainID GetNowTutorialMain ()
	{
		if (playerBasic == null) {
			return PlayerData.TutorialMainID.NONE;
		}
		return (PlayerData.TutorialMainID)playerBasic.tutorialMainCounter;
	}

	/// メインチュートリアルを完了しているか
	public bool IsCompleteTutorialMain (PlayerData.TutorialMainID id)
	{
		if (playerBasic == null) {
			return false;
		}
		return (int)id <= playerBasic.tutorialMainCounter;
	}

	/// ミニチュートリアルを完了しているか
	public bool IsCompleteTutorialMini (PlayerData.TutorialMiniID id)
	{
		if (playerBasic == null) {
			return true;
		}
		return ((1 << (int)id) & playerBasic.tutorialMiniFlag) != 0;
	}

	/// イベントランキング:キャラonユーザーを設定
	public void SetEventRankingCharUserList (CharacterData.ID _charId, List<EventAllRankingBase.SCORE_PT_RANKING_DATA> _list)
	{
		if (eventRankingCharUserList == null) {
			eventRankingCharUserList = new Hashtable();
		}
		int _key = (int)_charId;
		if (eventRankingCharUserList.ContainsKey(_key)) {
			eventRankingCharUserList.Remove(_key);
		}
		eventRankingCharUserList.Add(_key, _list);
	}

	/// イベントランキング:キャラonユーザーを取得
	public List<EventAllRankingBase.SCORE_PT_RANKING_DATA> GetEventRankingCharUserList (CharacterData.ID _charId)
	{
		if (eventRankingCharUserList == null) {
			return null;
		}
		int _key = (int)_charId;
		if (!eventRankingCharUserList.ContainsKey(_key)) {
			return null;
		}
		return (List<EventAllRankingBase.SCORE_PT_RANKING_DATA>)eventRankingCharUserList[_key];
	}

	/// SD摩天楼ライブ用
	public List<SdCommercialData> GetSdCommercialDataList ()
	{
		return sdCommercialDataList;
	}
	
	public void SetSdCommercialDataList (List<SdCommercialData> _data)
	{
		sdCommercialDataList = _data;
	}

	/// エピソード遠征用
	public List<TouringTheaterUserData> GetTouringTheaterUserDataList ()
	{
		List<TouringTheaterUserData> _return = new List<TouringTheaterUserData>();
		for (int i=0; i<touringTheaterUserDataList.Count; i++){

			TouringTheaterUserData _data = new TouringTheaterUserData(touringTheaterUserDataList[i]);

			_return.Add(_data);
		}

		return _return;
	}

	public void SetTouringTheaterUserDataList (List<TouringTheaterUserData> _data)
	{
		touringTheaterUserDataList = _data;
	}

	/// <summary>
	/// Removes every stored entry that has the same terms_id and deck_index as _data. Nothing is
	/// added back.
	/// </summary>
	public void UpdateTouringTheaterUserDataList (TouringTheaterUserData _data)
	{
		if (touringTheaterUserDataList == null) {
			Debug.LogError("遠征終了データがありません！");
		}

		// Matches are collected first and removed afterwards, because removing during the indexed
		// scan would shift the later entries.
		List<TouringTheaterUserData> _tempList = new List<TouringTheaterUserData>();
		for (int i=0; i<touringTheaterUserDataList.Count; i++){
			if(touringTheaterUserDataList[i].terms_id == _data.terms_id &&
			   touringTheaterUserDataList[i].deck_index == _data.deck_index){
		
				_tempList.Add(touringTheaterUserDataList[i]);

			}
		} 

		/// 管理リストから該当遠征を【すべて】削除する
		foreach(TouringTheaterUserData _temp in _tempList){
			touringTheaterUserDataList.Remove(_temp);
		}

	}

	/// 図鑑資料集のユーザー情報を設定
	public void SetCollectionTreeAssetUserDataList (List<CollectionTreeAssetUserData> _list)
	{
		collectionTreeAssetUserDataList = _list; 
	}

	/// 図鑑資料集のユーザー情報をDictionaryで返す
	public System.Collections.Generic.Dictionary<long, CollectionTreeAssetUserData> GetCollectionTreeAssetUserDataList ()
	{
		if (collectionTreeAssetUserDataList == null) {
			return null;
		}

		System.Collections.Generic.Dictionary<long, CollectionTreeAssetUserData> _dictionary = 
			new System.Collections.Generic.Dictionary<long, CollectionTreeAssetUserData>();


		foreach (CollectionTreeAssetUserData _data in collectionTreeAssetUserDataList) {
			_dictionary.Add(_data.collection_asset_mst_id, _data);
		}

		return _dictionary;
	}

	/// ビンゴデータ取得
	public bool GetBingoCardData (int _id, ref BingoCardData _bingoCardData)
	{
		bool _ret = false;

		_bingoCardData = bingoCardDataList.Find (data => data.manager_mst_id == _id);
		if (_bingoCardData != null) {
			_ret = true;
		}

		return _ret;
	}

	/// ビンゴデータ
	public bool AddBingoCardData (BingoCardData _bingoCardData)
	{
		bool _ret = false;

		BingoCardData _bingoUser = bingoCardDataList.Find (data => data.manager_mst_id == _bingoCardData.manager_mst_id);
		if (_bingoUser == null) {
			bingoCardDataList.Add (_bingoCardData);
			_ret = true;
		}

		return _ret;
	}

	/// ビンゴデータ
	public bool UpdateBingoCardData (BingoCardData _bingoCardData)
	{
		for (int i = bingoCardDataList.Count, index = 0; index < i; ++index) {
			BingoCardData _bingoData = bingoCardDataList [index];

			// データ一致
			if (_bingoData.manager_mst_id == _bingoCardData.manager_mst_id) {
				if (_bingoData.UpdateAllData (_bingoCardData)) {
					bingoCardDataList [index] = _bingoData;
					return true;
				}
			}
		}

		return false;
	}

	#region アイテムショップ
	/// <summary>
	/// ガチャ交換所：交換できるアイテムの情報を返す
	/// </summary>
	public ItemShopData GetItemShopItem (int _mstId)
	{
		if (_mstId == 0) {
			return null;
		}
		for (int i=0; i < itemShopItemList.Count; ++i) {
			if (_mstId == itemShopItemList[i].id) {
				return itemShopItemList[i];
			}
		}
		return null;
	}

	
	/// <summary>
	/// ガチャ交換所：交換できる商品の情報リストから、交換したものを減らす
	/// </summary>
	public ItemShopData BuyItemShopItem (int _mstId, int _num)
	{
		if (_mstId == 0) {
			return null;
		}
		for (int i=0; i < itemShopItemList.Count; ++i) {
			if (_mstId == itemShopItemList[i].id) {
				itemShopItemList[i].tradeNum -= _num;
				return itemShopItemList[i];
			}
		}
		return null;
	}
	#endregion

	/// <summary>
	/// プレイヤーアセットを追加する
	/// RES_COMMERCIAL等で手に入る報酬ぶんをクライアント側で計算して加算する
	/// </summary>
	/// <param name="_usedData">Used data.</param>
	public void AddPlayerAsset(AssetData.Asset _usedData)
	{
		if (_usedData == null){
			return;
		}
		AssetData.TYPE _type = (AssetData.TYPE)_usedData.assetType;
		/// プレイヤーアセットタイプ別で処理を分岐する
		switch (_type){
		case AssetData.TYPE.ITEM://1:
		{
			if (itemStock == null) {
				return;
			}
			/// 指定IDを元に加算対象のアイテムを探してもってくる。
			ItemData _itemData = itemStock.Find(item => item.mstId == _usedData.assetId);
			if (_itemData == null) {
				// An item the cache does not hold cannot be incremented, so the item list and
				// player state are fetched again instead.
				MonoSingleton<RequestManager>.GetInstance().RequestItemList();
				MonoSingleton<RequestManager>.GetInstance().RequestPlayerState();
				return;
			}
			/// アイテムの処理
			UpdateItemList(_itemData, _usedData.assetNum);

			/// アイテム別で処理を分ける
			switch (_itemData.type)	{
			case ItemData.TYPE.JEWEL:
			{
				// Jewels are also counted in playerState. jewel gets the full amount, and the two
				// listed master ids also feed jewelBuy or jewelFree.
				if (playerState != null) {
					playerState.jewel += _usedData.assetNum;
					if (_itemData.mstId == 1001) {
						playerState.jewelBuy += _usedData.assetNum;
					} else if (_itemData.mstId == 1002) {
						playerState.jewelFree += _usedData.assetNum;
					}
				}
				break;
			}
			case ItemData.TYPE.HEAL:
			{
				break;
			}
			case ItemData.TYPE.GACHA_TICKET:
			{
				break;
			}
			case ItemData.TYPE.POINT_UP:
			{
				break;
			}
			case ItemData.TYPE.STAFF:
			{
				break;
			}
			case ItemData.TYPE.CARD_HAVE:
			{
				break;
			}
			}
			break;
		}
		case AssetData.TYPE.SYMBOL_COIN: //3
		{
			// Adds to playerState.gacha, the balance that CalcGachaPlayNumByFree divides by costP.
			// playerState must be set.
			playerState.gacha += _usedData.assetNum;
			break;
		}
		case AssetData.TYPE.CARD: //2
		{
			/// とりあえずカードだけ特別扱いで取り急ぎ対応。
			MonoSingleton<RequestManager>.GetInstance().RequestCardList();
			break;
		}
		case AssetData.TYPE.GIFT_ITEM: //9:
		{
			if (giftItemList == null) {
				return;
			}
			/// 指定IDを元に加算対象のアイテムを探してもってくる。
			GiftData.GiftItem _giftItem = giftItemList.Find(item => item.stdId == _usedData.assetId);
			if (_giftItem == null) {
				// As with items, a gift item missing from the cache triggers a fresh fetch of the
				// gift item list instead of a local add.
				MonoSingleton<RequestManager>.GetInstance().RequestGiftItemList();
				return;
			}
			/// アイテムの処理
			UpdateGiftItemList(_giftItem, _usedData.assetNum);

			break;
		}

		// 劇場アバター追加
		case AssetData.TYPE.AVATAR_ITEM:
		{
			// allAvatarList is rebuilt on each access. When all avatar lists are empty or missing,
			// nothing is requested.
			if (allAvatarList.Count == 0) {
				return;
			}

			AvatarData item = allAvatarList.Find (item2 => item2.id == _usedData.assetId);
			
			/// アイテムの処理
			MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatar();
			break;
		}

		case AssetData.TYPE.CARD_TRAINING_TICKET: //4:
		{
			break;
		}
		case AssetData.TYPE.ITEM_HEAL: //5:
		{
			break;
		}
		case AssetData.TYPE.ITEM_MERG_TICKET: //6:
		{
			break;
		}
		case AssetData.TYPE.ITEM_GACHA_TICKET: //7:
		{
			break;
		}
		case AssetData.TYPE.ITEM_JEWEL: //8:
		{
			break;
		}
		case AssetData.TYPE.ITEM_CHAR_POINT_UP: //10:
		{
			break;
		}
		case AssetData.TYPE.COMPANION: //11:
		{
			break;
		}
		}
	}

	/// <summary>
	/// プレイヤーアセットを消費する
	/// RES_COMMERCIAL等で手に入る報酬ぶんをクライアント側で計算して加算する
	/// </summary>
	/// <param name="_usedData">Used data.</param>
	public void UsedPlayerAsset(AssetData.Asset _usedData)
	{
		if (_usedData == null){
			return;
		}
		AssetData.TYPE _type = (AssetData.TYPE)_usedData.assetType;
		/// プレイヤーアセットタイプ別で処理を分岐する
		switch (_type){
		case AssetData.TYPE.ITEM://1:
		{
			/// 指定IDを元に加算対象のアイテムを探してもってくる。
			ItemData _itemData = itemStock.Find(item => item.mstId == _usedData.assetId);
			if (_itemData == null) {
				return;
			}
			/// アイテムの処理
			RemoveItem(_usedData.assetNum, _itemData);
			
			/// アイテム別で処理を分ける
			switch (_itemData.type)	{
			case ItemData.TYPE.JEWEL:
			{
				if (playerState != null) {
					// Lowers jewel, and jewelBuy or jewelFree, by the same amount that
					// AddPlayerAsset adds. No floor is applied.
					playerState.jewel -= _usedData.assetNum;
					if (_itemData.mstId == 1001) {
						playerState.jewelBuy -= _usedData.assetNum;
					} else if (_itemData.mstId == 1002) {
						playerState.jewelFree -= _usedData.assetNum;
					}
				}
				break;
			}
			case ItemData.TYPE.HEAL:
			{
				break;
			}
			case ItemData.TYPE.GACHA_TICKET:
			{
				break;
			}
			case ItemData.TYPE.POINT_UP:
			{
				break;
			}
			case ItemData.TYPE.STAFF:
			{
				break;
			}
			case ItemData.TYPE.CARD_HAVE:
			{
				break;
			}
			}
			break;
		}
		case AssetData.TYPE.SYMBOL_COIN: //3
		{
			// Subtracts from the coin balance with no check against going below zero.
			playerState.gacha -= _usedData.assetNum;
			break;
		}
		case AssetData.TYPE.CARD: //2
		{
			/// 消費しない
			/// 合成の時だけ使われる。
			break;
		}
		case AssetData.TYPE.CARD_TRAINING_TICKET: //4:
		{
			break;
		}
		case AssetData.TYPE.ITEM_HEAL: //5:
		{
			break;
		}
		case AssetData.TYPE.ITEM_MERG_TICKET: //6:
		{
			break;
		}
		case AssetData.TYPE.ITEM_GACHA_TICKET: //7:
		{
			break;
		}
		case AssetData.TYPE.ITEM_JEWEL: //8:
		{
			break;
		}
		case AssetData.TYPE.GIFT_ITEM: //9:
		{
			break;
		}
		case AssetData.TYPE.ITEM_CHAR_POINT_UP: //10:
		{
			break;
		}
		case AssetData.TYPE.COMPANION: //11:
		{
			break;
		}
		case AssetData.TYPE.AVATAR_ITEM: //14:
		{
			break;
		}
		}
	}

	/// <summary>
	/// Upper bound on free draws in one multi-draw; CalcGachaPlayNumByFree applies it last.
	/// </summary>
	const int MultiDrawMax = 10; // 複数回ガチャを引くを引いた時の最大数

	/// ミューレとしての処理
	/// MusicalDataのgroup_idをListで返す
	/// _typeで絞れる
	public List<Int32> GetMusicalGroupIdList(MusicalData.Type _type = MusicalData.Type.NO, List<Int32> _exclusionGroupIdList = null)
	{
		List<Int32> _returnList = new List<Int32>();
		List<MasterData.PerformMusicalGroup> _musicalIndexTmpList = new List<MasterData.PerformMusicalGroup>();

		if(musicalGameDataList == null) {
			return null;
		}

		Int32 _musicalDataCount = musicalGameDataList.Count;
		for (int i=0; i<_musicalDataCount; i++) {
			if(_type == 0 || musicalGameDataList[i].mm_type == _type) {
				//重複登録がないようにする
				if (_musicalIndexTmpList.Find(item => item.group_mst_id == musicalGameDataList[i].mm_groupID) == null) {

					if (_exclusionGroupIdList != null && _exclusionGroupIdList.IndexOf(musicalGameDataList[i].mm_groupID) != -1) {
						continue;
					}
					MasterData.PerformMusicalGroup data = Singleton<MasterStatus>.GetInstance().GetPerformMusicalGroup(musicalGameDataList[i].mm_groupID);
					if (data != null) {
						_musicalIndexTmpList.Add(data);
					}
				}
			}
		}
		// OrderBy is a stable sort, so groups with equal index_priority keep their first-seen
		// order.
		var _list = _musicalIndexTmpList.OrderBy(data => data.index_priority);
		// のちの配列の入れ替えに使うのでIListに
		_musicalIndexTmpList = _list.ToList<MasterData.PerformMusicalGroup>();

		for (int i=0; i<_musicalIndexTmpList.Count; i++) {
			_returnList.Add(_musicalIndexTmpList[i].group_mst_id);
		}

		return _returnList;
	}

	/// <summary>
	/// Returns games matching both group and rank. The result is null when the game list is missing
	/// and an empty list when nothing matches.
	/// </summary>
	public List<MusicalGameData> GetMusicalGameDataByGrpRank(int _group_id, MusicalData.Rank _rank)
	{
		List<MusicalGameData> _returnList = new List<MusicalGameData>();

		if(musicalGameDataList == null) { 
			return null;
		}

		int _musicalDataCount = musicalGameDataList.Count;
		for (int i=0; i<_musicalDataCount; i++) {
			if(musicalGameDataList[i].mm_groupID == _group_id &&
			   musicalGameDataList[i].mm_rank == _rank) {
				_returnList.Add(musicalGameDataList[i]);
			}
		}

		return _returnList;
	}

	/// <summary>
	/// Same contract as GetMusicalGameDataByGrpRank, filtered by group only.
	/// </summary>
	public List<MusicalGameData> GetMusicalGameDataByGroup(int _group_id)
	{
		List<MusicalGameData> _returnList = new List<MusicalGameData>();

		if(musicalGameDataList == null) { 
			return null;
		}

		int _musicalDataCount = musicalGameDataList.Count;
		for (int i=0; i<_musicalDataCount; i++) {
			if(musicalGameDataList[i].mm_groupID == _group_id) {
				_returnList.Add(musicalGameDataList[i]);
			}
		}
		
		return _returnList;
	}

	/// <summary>
	/// Same contract, filtered by mm_type with no wildcard value, unlike GetMusicalGroupIdList.
	/// </summary>
	public List<MusicalGameData> GetMusicalGameDataByMode(MusicalData.Type type)
	{
		List<MusicalGameData> _returnList = new List<MusicalGameData>();

		if(musicalGameDataList == null) { 
			return null;
		}

		for (int i=0, cnt = musicalGameDataList.Count; i < cnt; i++) {
			if(musicalGameDataList[i].mm_type == type) {
				_returnList.Add(musicalGameDataList[i]);
			}
		}
		
		return _returnList;
	}

	/// <summary>
	/// Scans every perform master entry and returns the first whose group id matches. If several
	/// match, the collection's enumeration order decides which one is returned. Returns null when
	/// the master list is missing or nothing matches.
	/// </summary>
	public static MasterData.PerformMst GetMusicalMstByGroupID(int groupId)
	{
		var masterMusicalAll = Singleton<MasterStatus>.GetInstance().GetPerformMstList();

		if (masterMusicalAll != null) {
			foreach(System.Collections.DictionaryEntry _musicalData in masterMusicalAll ) {
				MasterData.PerformMst masterMusical = (MasterData.PerformMst)_musicalData.Value;
				if (masterMusical.perform_publicly_musical_group_mst_id == groupId) {
					return masterMusical;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Asset list name for a group: a fixed prefix followed by the first four characters of the
	/// master's unityasset. Example: unityasset "2005abc" gives "RhythmDL_2005". An unknown group
	/// gives an empty string.
	/// </summary>
	public static string GroupID2CpkName(int _groupId)
	{
		var _mstData = GetMusicalMstByGroupID(_groupId);
		if (_mstData != null) {
			//list file name = "RhythmDL_" + MST_PerformMaster unityasset[0->3]
			return "RhythmDL_" + _mstData.unityasset.Substring (0, "1001".Length);
		}

		return string.Empty;
	}
}
