/*
 * Drives an item selection screen that lists the user's stock in two tabs, shows the selected
 * item's details and runs the use flow. SetData merges the paid and free stone stock entries into
 * one entry, keeps every other stock entry as its own entry and sorts them by id. Awake then
 * splits these into a normal list and an event list and clones one row per item into each panel.
 * Taps change m_selectIdx and m_infoMode, which refresh the detail panel and the use button. Using
 * an item passes through CheckUseItem, a confirm dialog, the controller's use request and a result
 * dialog.
 */
using UnityEngine;
using System.Collections.Generic;

// --------------------------------------------------
// ItemSelectMain.cs
// アイテム選択画面の制御
// --------------------------------------------------

public class ItemSelectMain : MonoBehaviour
{
	/** メンバ変数 ---------------------------------------------------- */
	
	private List<ITEM_INFO> receiveItemList;
	
	/// <summary>
	/// Entries with listType NORMAL or STONE, in id order; row i of m_itemContentsList shows entry
	/// i.
	/// </summary>
	private List<ITEM_INFO> itemList;

	/// <summary>
	/// Entries with listType EVENT; row i of m_eventItemContentsList shows entry i.
	/// </summary>
	private List<ITEM_INFO> eventItemList;

	public ItemSelectController m_controller; 			// コントローラ

	public CommonDialogCtrl m_useCheckDlgCtrl;			// 使用確認ダイアログ

	public CommonDialogCtrl m_resultDlgCtrl;			// 使用結果報告ダイアログ

	/// <summary>
	/// Vertical spacing between cloned list rows: row i sits 114 * i units below the template row,
	/// so row 2 is 228 units down.
	/// </summary>
	private const float UP_SCROLL_RECT_MOVE_Y = 114f;



	private Transform m_itemListBase;													// アイテムリストのベース

	private UIPanel m_itemListPanel;													// アイテムリストのパネル

	private List<GameObject> m_itemContentsList;										// アイテムリストのオブジェクトリスト

	private UIScrollBar m_itemScrollBar;												// アイテムリストのスクロールバー

	private Transform m_eventItemListBase;												// アイテムリストのベース

	private UIPanel m_eventItemListPanel;												// アイテムリストのパネル

	private List<GameObject> m_eventItemContentsList;									// アイテムリストのオブジェクトリスト

	private UIScrollBar m_eventItemScrollBar;											// アイテムリストのスクロールバー

	/// <summary>
	/// Index into itemList or eventItemList, depending on m_infoMode; every use path reads the
	/// selected item through this pair.
	/// </summary>
	private int m_selectIdx;															// 現在選択中のアイテムのインデックス

	private TabSwitchAction m_tabItem;

	private TabSwitchAction m_tabEvent;


	/// <summary>
	/// Fixed sample entries that SetDummyData copies into receiveItemList in place of the user's
	/// stock.
	/// </summary>
	private ITEM_INFO[] dummyItemList = new ITEM_INFO[]{
		new ITEM_INFO("夢石", 0, "i_101", ITEM_LIST_TYPE.STONE, ItemData.TYPE.JEWEL, 1	, "カレを想うのに疲れたらコレ！\n使用するとＡＰが全回復する乙女の秘薬！", 0	), 

		new ITEM_INFO("夢石", 0, "i_101", ITEM_LIST_TYPE.NORMAL, ItemData.TYPE.JEWEL, 10	, "カレを想うのに疲れたらコレ！\n使用するとＡＰが全回復する乙女の秘薬！", 5	), 
		new ITEM_INFO("夢石", 0, "i_101", ITEM_LIST_TYPE.NORMAL, ItemData.TYPE.JEWEL, 100	, "カレを想うのに疲れたらコレ！\n使用するとＡＰが全回復する乙女の秘薬！", 50	), 
		new ITEM_INFO("夢石", 0, "i_101", ITEM_LIST_TYPE.NORMAL, ItemData.TYPE.JEWEL, 1000	, "カレを想うのに疲れたらコレ！\n使用するとＡＰが全回復する乙女の秘薬！", 500	), 
		new ITEM_INFO("夢石", 0, "i_101", ITEM_LIST_TYPE.NORMAL, ItemData.TYPE.JEWEL, 10000	, "カレを想うのに疲れたらコレ！\n使用するとＡＰが全回復する乙女の秘薬！", 5000),

		new ITEM_INFO("夢石", 0, "i_101", ITEM_LIST_TYPE.EVENT, ItemData.TYPE.JEWEL, 10	, "カレを想うのに疲れたらコレ！\n使用するとＡＰが全回復する乙女の秘薬！", 5	), 
		new ITEM_INFO("夢石", 0, "i_101", ITEM_LIST_TYPE.EVENT, ItemData.TYPE.JEWEL, 100	, "カレを想うのに疲れたらコレ！\n使用するとＡＰが全回復する乙女の秘薬！", 50	), 
		new ITEM_INFO("夢石", 0, "i_101", ITEM_LIST_TYPE.EVENT, ItemData.TYPE.JEWEL, 1000	, "カレを想うのに疲れたらコレ！\n使用するとＡＰが全回復する乙女の秘薬！", 500	), 
	};

	private enum INFO_MODE{

		ITEM, EVENT,
	}

	/// <summary>
	/// Chooses which list, row set and scroll bar the selection, detail and use methods work on.
	/// </summary>
	private INFO_MODE m_infoMode;

	private DETAIL_OBJ m_detailObj;

	private UISprite m_useBtnSpr;

	private UILabel m_useBtnLabel;

	private UIButtonCustom m_useBtn;
	/** クラス ------------------------------------------------------- */

	// アイテムリストのタイプ
	public enum ITEM_LIST_TYPE
	{
		/// <summary>
		/// NORMAL and STONE items go to the item tab, EVENT items to the event tab; STONE also
		/// turns on the paid/free split in the detail panel.
		/// </summary>
		NORMAL, EVENT, STONE
	}
	
	// アイテム情報
	public class ITEM_INFO
	{
		public string name;
		public int id;
		public int groupId;				// アイテムグループID
		public int value;				// アイテム効果量
		public string iconAssetName;	// アイテムアイコンのアセット名
		public ITEM_LIST_TYPE listType;	// リストタイプ
		public ItemData.TYPE itemType;	// アイテムタイプ
		/// <summary>
		/// For the merged stone entry this is the paid count plus the free count.
		/// </summary>
		public int haveNum;				// 所持数量
		public string detailComment;	// 詳細コメント
		public bool isUse;				// true : 使用可能/ false : 使用不可
		/// <summary>
		/// Only the stone entry sets this; RenewDetailInfo shows haveNum minus this as the paid
		/// count.
		/// </summary>
		public int presentNum;			// 無償分所持数

		public ITEM_INFO(){
		}

		/// <summary>
		/// groupId, value and isUse are not parameters, so they stay at 0, 0 and false.
		/// </summary>
		public ITEM_INFO(string name_, int id_, string iconAssetName_, ITEM_LIST_TYPE listType_, ItemData.TYPE itemType_, int haveNum_, string detailComment_, int presentNum_)
		{
			name = name_;
			id = id_;
			iconAssetName = iconAssetName_;
			listType = listType_;
			itemType = itemType_;
			haveNum = haveNum_;
			detailComment = detailComment_;
			presentNum = presentNum_;
		}
	}
	
	/// <summary>
	/// References to the right-hand detail panel widgets, looked up once in Awake and rewritten by
	/// RenewDetailInfo.
	/// </summary>
	private class DETAIL_OBJ
	{
		public UITexture itemTex;		// アイテムのテクスチャ

		public UILabel name;			// アイテムの表示名

		public UILabel haveNum;			// アイテムの所持数

		public UILabel detailComment;	// 詳細コメント

		public GameObject detailStone;	// 夢石専用項目親

		public UILabel buyStoneNum;		// 有償配布分所持数

		public UILabel presentStoneNum;	// 無償配布分所持数
	}
 
	// ------------------------------------------------------
	// SetDummyData()
	// ダミーデータ設定
	// ------------------------------------------------------
	private void SetDummyData()
	{
		// Rebuilds the list, so entries from an earlier call are dropped.
		receiveItemList = new List<ITEM_INFO>();

		for (int i = 0; i < dummyItemList.Length; i++) {
			receiveItemList.Add(dummyItemList[i]);

		}

	}
	// ------------------------------------------------------
	// SetData()
	// 所持アイテムデータ設定
	// ------------------------------------------------------
	private void SetData()
	{
		// The list is created before the early returns, so Awake can still read it as empty when
		// there is no stock.
		receiveItemList = new List<ITEM_INFO>();
		if (Singleton<UserStatus>.GetInstance().itemStock == null){
			Debug.Log("itemStock is null");
			return;
		}
		if (Singleton<UserStatus>.GetInstance().itemStock.Count == 0) {
			Debug.Log("itemStock is count 0");
			return;
		}

		// 夢石のアイテム情報
		 ITEM_INFO setItemInfo = new ITEM_INFO();

		// 夢石
		foreach(var item in Singleton<UserStatus>.GetInstance().itemStock) {
			Debug.Log ("stock item = " + item.name);
			// First pass reads only the two stone master ids; every other id matches no case here
			// and is handled in the second pass.
			switch (item.mstId) {
			case (int)ItemData.JEWEL_MST.BUY://夢石
				{
					setItemInfo.name = item.name;
					setItemInfo.id = item.mstId;				
					setItemInfo.groupId = item.group;
					setItemInfo.value = item.value;
					setItemInfo.iconAssetName = item.fileIconS;
					Debug.Log( "mstId = " + item.mstId + " : fileIconS = " + item.fileIconS );
					setItemInfo.listType = ITEM_LIST_TYPE.STONE;
					setItemInfo.itemType = ItemData.TYPE.JEWEL;
					// Counts add up, so paid 30 plus free 20 gives haveNum 50.
					setItemInfo.haveNum += item.num;
					// Turns a literal backslash-n pair from the stock text into a real line break.
					setItemInfo.detailComment = item.flavorText.Replace("\\n", "\n");
					setItemInfo.isUse = item.listUsedFlg;
					//一応・・・
					if (item.mstId == (int)ItemData.JEWEL_MST.FREE){
						setItemInfo.presentNum = item.num;
					}

				}
				break;
			case (int)ItemData.JEWEL_MST.FREE://無償配布夢石
				{
					setItemInfo.name = item.name;
					setItemInfo.id = item.mstId;				
					setItemInfo.groupId = item.group;
					setItemInfo.value = item.value;
					setItemInfo.iconAssetName = item.fileIconS;
					Debug.Log( "mstId = " + item.mstId + " : fileIconS = " + item.fileIconS );
					setItemInfo.listType = ITEM_LIST_TYPE.STONE;
					setItemInfo.itemType = ItemData.TYPE.JEWEL;
					// With paid 30 and free 20, presentNum becomes 20 and the detail panel later
					// shows 50 - 20 = 30 as paid.
					setItemInfo.haveNum += item.num;
					setItemInfo.detailComment = item.flavorText.Replace("\\n", "\n");
					setItemInfo.isUse = item.listUsedFlg;
					//本命・・・
					if (item.mstId == (int)ItemData.JEWEL_MST.FREE){
						setItemInfo.presentNum = item.num;
					}

				}
				break;
			}
		}
		//一応configとかでどうこうした場合、idが変わる可能性もあり得る？ので、別途探して下にぶち込む。
		receiveItemList.Add(setItemInfo);
		// Second pass adds one separate entry per stock item that is not a stone.
		foreach(var item in Singleton<UserStatus>.GetInstance().itemStock) {
			switch (item.mstId) {

			case (int)ItemData.JEWEL_MST.BUY://夢石
			case (int)ItemData.JEWEL_MST.FREE://無償配布夢石
				break;
			default:
				{
					// A fresh instance per item, so the stone entry already in the list is not
					// overwritten.
					setItemInfo = new ITEM_INFO();
					setItemInfo.name = item.name;
					setItemInfo.id = item.mstId;				
					setItemInfo.groupId = item.group;
					setItemInfo.value = item.value;
					setItemInfo.iconAssetName = item.fileIconS;
					Debug.Log( "mstId = " + item.mstId + " : fileIconS = " + item.fileIconS );
					// Item types not named in this switch keep the default listType, NORMAL, and
					// so land in the item tab.
					switch(item.type){
					case ItemData.TYPE.JEWEL:setItemInfo.listType = ITEM_LIST_TYPE.STONE;break;//多分ここにくることはないがとりあえず
					case ItemData.TYPE.HEAL:setItemInfo.listType = ITEM_LIST_TYPE.NORMAL;break;
					case ItemData.TYPE.GACHA_TICKET:setItemInfo.listType = ITEM_LIST_TYPE.NORMAL;break;
					case ItemData.TYPE.POINT_UP:setItemInfo.listType = ITEM_LIST_TYPE.EVENT;break;
					case ItemData.TYPE.STAFF:setItemInfo.listType = ITEM_LIST_TYPE.NORMAL;break;
					case ItemData.TYPE.CARD_HAVE:setItemInfo.listType = ITEM_LIST_TYPE.NORMAL;break;
					}
					setItemInfo.itemType = item.type;
					setItemInfo.haveNum = item.num;
					// The text is stored unconverted here; RenewDetailInfo converts the
					// backslash-n pairs when it displays it.
					setItemInfo.detailComment = item.flavorText;
					setItemInfo.isUse = item.listUsedFlg;
					receiveItemList.Add(setItemInfo);
				}
				break;
			}
		}

		// IDで並び替え
		receiveItemList.Sort(delegate(ITEM_INFO infoA_, ITEM_INFO infoB_) {

			// Ascending order by id; a negative result puts infoA_ before infoB_.
			return infoA_.id - infoB_.id;
		});
	}

	// ------------------------------------------------------
	// Awake()
	// 初期化
	// ------------------------------------------------------
	void Awake() 
	{
		// The whole build runs only while the list base has not been looked up yet; later calls
		// only reset the selection.
		if (m_itemListBase == null)
		{

			SetData();

			itemList = new List<ITEM_INFO>();
			eventItemList = new List<ITEM_INFO>();

			// Splits the sorted list by listType; the order within each tab stays the id order.
			for (int i = 0; i < receiveItemList.Count; i++)
			{
				if (receiveItemList[i].listType == ITEM_LIST_TYPE.NORMAL || receiveItemList[i].listType == ITEM_LIST_TYPE.STONE )
				{
					itemList.Add(receiveItemList[i]);
				}
				else if (receiveItemList[i].listType == ITEM_LIST_TYPE.EVENT)
				{
					eventItemList.Add(receiveItemList[i]);
				}
			}


            Transform selectBaseTrans = transform.SafeFind("SelectBase");

			// アイテムリスト
			m_itemListBase = selectBaseTrans.SafeFind("ItemListBase");

			m_itemListPanel = m_itemListBase.SafeFind("ListPanel").GetSafeComponent<UIPanel>();

			Transform itemBase = m_itemListPanel.transform.SafeFind("ItemBase");

			m_itemContentsList = new List<GameObject>();

			for(int i = 0; i < itemList.Count; i++) {

				// Clones the template row, so every row gets the template's children (ItemTex,
				// NameLabel, NumBase/NumLabel, SelectFrame).
				GameObject item = (GameObject)Instantiate(itemBase.gameObject);

				item.transform.parent = m_itemListPanel.transform;

				item.transform.localScale = Vector3.one;

				item.transform.localPosition = itemBase.localPosition + new Vector3(0, -(UP_SCROLL_RECT_MOVE_Y * i), 0);

				// The row's name is its list index; OnClickItemFrame parses it back into the
				// index, so rows must keep these names.
				item.name = i.ToString();

				UITexture tex = item.transform.SafeFind("ItemTex").GetSafeComponent<UITexture>();
				// Requests the icon for this row; OnFinishedLoadTex is given as the callback and
				// hides the row's loading icon.
				new TextureAssetCallBack( ref tex, itemList[i].iconAssetName, OnFinishedLoadTex );
				

				UILabel label = item.transform.SafeFind("NameLabel").GetSafeComponent<UILabel>();
				label.text = itemList[i].name;

				UILabel haveNumLabel = item.transform.SafeFind("NumBase/NumLabel").GetSafeComponent<UILabel>();
			
				haveNumLabel.text = itemList[i].haveNum.ToString();

				// Clones are switched on explicitly because each takes the template's active
				// state.
				item.SetActive(true);

				m_itemContentsList.Add(item);
			}

			// イベントアイテムリスト
			m_eventItemListBase = selectBaseTrans.SafeFind("EventItemListBase");
			
			m_eventItemListPanel = m_eventItemListBase.SafeFind("ListPanel").GetSafeComponent<UIPanel>();
			
			itemBase = m_eventItemListPanel.transform.SafeFind("ItemBase");
			
			m_eventItemContentsList = new List<GameObject>();
			
			// Same row building as above, for the event tab.
			for(int i = 0; i < eventItemList.Count; i++) {
				
				GameObject item = (GameObject)Instantiate(itemBase.gameObject);
				
				item.transform.parent = m_eventItemListPanel.transform;
				
				item.transform.localScale = Vector3.one;
				
				item.transform.localPosition = itemBase.localPosition + new Vector3(0, -(UP_SCROLL_RECT_MOVE_Y * i), 0);
				
				item.name = i.ToString();

				UITexture tex = item.transform.SafeFind("ItemTex").GetSafeComponent<UITexture>();
				new TextureAssetCallBack( ref tex, eventItemList[i].iconAssetName, OnFinishedLoadTex );
				
				UILabel label = item.transform.SafeFind("NameLabel").GetSafeComponent<UILabel>();
				label.text = eventItemList[i].name;
				
				UILabel haveNumLabel = item.transform.SafeFind("NumBase/NumLabel").GetSafeComponent<UILabel>();
				
				haveNumLabel.text = eventItemList[i].haveNum.ToString();
				
				item.SetActive(true);
				
				m_eventItemContentsList.Add(item);
			}
			
			m_tabItem = selectBaseTrans.SafeFind("GUIPanel/ItemTabSwitch").GetSafeComponent<TabSwitchAction>();
			
			m_tabEvent = selectBaseTrans.SafeFind("GUIPanel/EventTabSwitch").GetSafeComponent<TabSwitchAction>();
			

			m_itemScrollBar = selectBaseTrans.SafeFind("GUIPanel/ItemScrollBar").GetSafeComponent<UIScrollBar>();

			m_eventItemScrollBar = selectBaseTrans.SafeFind("GUIPanel/EventItemScrollBar").GetSafeComponent<UIScrollBar>();

			// With no event items the event tab is disabled, so the selection cannot move to an
			// empty list.
			if (eventItemList.Count == 0){
				m_tabEvent.Disable(true);
			}

			// The screen always opens on the item tab: its tab is switched on and the event panel
			// and scroll bar are hidden.
			m_tabItem.Switch();
			m_infoMode = INFO_MODE.ITEM;
			m_eventItemListBase.gameObject.SetActive(false);
			m_eventItemScrollBar.transform.gameObject.SetActive(false);

			m_detailObj = new DETAIL_OBJ();

			// The detail panel sits under InfoBase, a sibling of SelectBase, not inside the list.
			Transform infoBase = transform.SafeFind("InfoBase");
			m_detailObj.itemTex = infoBase.SafeFind("ItemTex").GetSafeComponent<UITexture>();
			m_detailObj.name = infoBase.SafeFind("NameBase/NameLabel").GetSafeComponent<UILabel>();
			m_detailObj.haveNum = infoBase.SafeFind("NumBase/NumLabel").GetSafeComponent<UILabel>();
			m_detailObj.detailComment = infoBase.SafeFind("DetailBase/DetailLabel").GetSafeComponent<UILabel>();
			m_detailObj.detailStone = infoBase.SafeFind("DetailBase/StoneInfoBase").gameObject;
			m_detailObj.buyStoneNum = m_detailObj.detailStone.transform.SafeFind("BuyStoneNumLabel").GetSafeComponent<UILabel>();
			m_detailObj.presentStoneNum = m_detailObj.detailStone.transform.SafeFind("PresentStoneNumLabel").GetSafeComponent<UILabel>();

			m_useBtn = infoBase.SafeFind("UseBtn").GetSafeComponent<UIButtonCustom>();
			m_useBtnSpr = m_useBtn.transform.SafeFind("ButtonImage").GetSafeComponent<UISprite>();
			m_useBtnLabel = m_useBtnSpr.transform.SafeFind("ButtonLabel").GetSafeComponent<UILabel>();

		}

		// 選択しているアイテム初期化
		SetSelectIdx(0, itemList);

		// 選択したアイテムの使用ボタン活性非活性チェック
		ActiveUseBtn ( m_selectIdx );

	}

	/// <summary>
	/// Completion callback for row icons; it hides the LoadingIcon child under the texture.
	/// </summary>
	private void OnFinishedLoadTex (UITexture tex_)
	{
		GameObject load = tex_.transform.SafeFind("LoadingIcon").gameObject;
		load.SetActive(false);
	}

	/// <summary>
	/// Shows the use button only when idx_ is inside the current list, the count is above zero and
	/// isUse is true; all other cases hide it.
	/// </summary>
	private void ActiveUseBtn (int idx_)
	{
		List<ITEM_INFO> targetList;
		if (m_infoMode == INFO_MODE.ITEM) {
			targetList = itemList;
		} else {
			targetList = eventItemList;
		}

		// Covers an empty list: the index is 0 and the count is 0, so the button is hidden.
		if (idx_ >= targetList.Count) {
			m_useBtn.gameObject.SetActive(false);
			return;
		}

		if (targetList[idx_].haveNum == 0 || !targetList[idx_].isUse ) {
			m_useBtn.gameObject.SetActive(false);
		} else {
			m_useBtn.gameObject.SetActive(true);
		}

	}

	// ------------------------------------------------------
	// SetSelectIdx()
	// 選択中の項目番号設定
	// 引数	idx		設定するインデックス
	// ------------------------------------------------------
	private void SetSelectIdx(int idx_, List<ITEM_INFO> targetList_)
	{
		// An out-of-range index is logged and ignored, so the frame, m_selectIdx and the detail
		// panel keep their old state; this includes index 0 on an empty list.
		if (idx_ >= targetList_.Count){
			Debug.LogError("idx over : SetSelectIdx : value = " + idx_);
			return;
		}
		// Turns off every row's SelectFrame before turning on the chosen one, so at most one frame
		// shows in the current tab.
		if (m_infoMode == INFO_MODE.ITEM ) {
			for (int i = 0; i < m_itemContentsList.Count; i++) {
				m_itemContentsList[i].transform.SafeFind("SelectFrame").gameObject.SetActive(false);
			}
			m_selectIdx = idx_;
			m_itemContentsList[m_selectIdx].transform.SafeFind("SelectFrame").gameObject.SetActive(true);
		} else if (m_infoMode == INFO_MODE.EVENT ) {
			for (int i = 0; i < m_eventItemContentsList.Count; i++) {
				m_eventItemContentsList[i].transform.SafeFind("SelectFrame").gameObject.SetActive(false);
			}
			m_selectIdx = idx_;
			m_eventItemContentsList[m_selectIdx].transform.SafeFind("SelectFrame").gameObject.SetActive(true);
		}

		// Must run after m_selectIdx is set, because RenewDetailInfo reads the index from the
		// field.
		RenewDetailInfo(targetList_); // 右側のアイテム情報更新
	}


	// ------------------------------------------------------
	// RenewDetailInfo()
	// 右側のアイテム情報更新
	// ------------------------------------------------------
	private void RenewDetailInfo(List<ITEM_INFO> targetList_)
	{
		int idx = m_selectIdx; // 選択中のアイテムのインデックス取得
		// The detail icon is loaded with no callback, unlike the list rows.
		new TextureAssetCallBack(ref m_detailObj.itemTex, targetList_[idx].iconAssetName, null);
		m_detailObj.name.text = targetList_[idx].name;
		m_detailObj.haveNum.text = targetList_[idx].haveNum.ToString ();
		m_detailObj.detailComment.text = targetList_[idx].detailComment.Replace("\\n", "\n");
		// Only STONE shows the paid/free block; NORMAL and EVENT hide it, so a stone's values do
		// not remain on screen.
		switch (targetList_[idx].listType) {
		case ITEM_LIST_TYPE.NORMAL:
			m_detailObj.detailStone.SetActive(false);
			break;
		case ITEM_LIST_TYPE.EVENT:
			m_detailObj.detailStone.SetActive(false);
			break;
		case ITEM_LIST_TYPE.STONE:
			m_detailObj.detailStone.SetActive(true);
			// Paid count is the total minus the free count, e.g. haveNum 50 and presentNum 20 show
			// 30 paid and 20 free.
			m_detailObj.buyStoneNum.text = "有償夢石：" + (targetList_[idx].haveNum - targetList_[idx].presentNum).ToString () + "個";
			m_detailObj.presentStoneNum.text = "無償配布分：" + targetList_[idx].presentNum.ToString () + "個";
			break;
		}

		// 選択したアイテムの使用ボタン活性非活性チェック
		ActiveUseBtn ( idx );

	}

	// ------------------------------------------------------
	// OnClickItemFrame()
	// アイテムをクリックした時の処理
	// ------------------------------------------------------
	public void OnClickItemFrame()
	{
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE, false);
		// The clicked button is a child of the row, and the row's name is its index set in Awake;
		// int.Parse throws if a row is renamed to a non-number.
		int idx = int.Parse(UIButton.current.transform.parent.name);
		if (m_infoMode == INFO_MODE.ITEM ) {
			SetSelectIdx(idx, itemList);
		} else {
			SetSelectIdx(idx, eventItemList);
		}
	}

	// ------------------------------------------------------
	// OnClickTab()
	// タブ切り替え
	// ------------------------------------------------------
	public void OnClickTab()
	{
		// The tab is identified by its GameObject name, so these strings must match the names
		// looked up in Awake.
		string name = UIButton.current.transform.name;

		if (name == "ItemTabSwitch") {

			// すでにアイテム表示モード
			if ( m_infoMode == INFO_MODE.ITEM ) {
				return;
			}
			// Both tabs are toggled, so the one that was on turns off and the other turns on.
			m_tabItem.Switch();
			m_tabEvent.Switch();

			m_infoMode = INFO_MODE.ITEM;
			m_itemListBase.gameObject.SetActive(true);
			m_eventItemListBase.gameObject.SetActive(false);
			// Switching tabs always resets the selection to the first row and the scroll bar to
			// the top.
			SetSelectIdx(0, itemList);
			m_itemScrollBar.transform.gameObject.SetActive(true);
			m_itemScrollBar.value = 0;
			m_eventItemScrollBar.transform.gameObject.SetActive(false);
			
		} else if (name == "EventTabSwitch") {

			// すでにイベントアイテム表示モード
			if ( m_infoMode == INFO_MODE.EVENT ) {

				return;
			}
			m_tabItem.Switch();
			m_tabEvent.Switch();
			m_infoMode = INFO_MODE.EVENT;
			m_itemListBase.gameObject.SetActive(false);
			m_eventItemListBase.gameObject.SetActive(true);
			// If the event list is empty, SetSelectIdx logs and returns, so the detail panel keeps
			// the previous item.
			SetSelectIdx(0, eventItemList);
			m_itemScrollBar.transform.gameObject.SetActive(false);
			m_eventItemScrollBar.transform.gameObject.SetActive(true);
			m_eventItemScrollBar.value = 0;

		}


	}

	public void OnClickUse(){
		ITEM_INFO info = null;
		if (m_infoMode == INFO_MODE.ITEM) {
			info = itemList[m_selectIdx];
		} else if (m_infoMode == INFO_MODE.EVENT) {
			info = eventItemList[m_selectIdx];
		}
		// On failure CheckUseItem has already written the refusal texts into the controller's
		// result record, and UseCancel shows them.
		if ( CheckUseItem(info) ) {

			// 使用確認用ダイアログウィンドウに情報セット
			UITexture iconTex = m_useCheckDlgCtrl.transform.SafeFind("DialogPanel/InfoDialogBase/TexBase/Texture").GetSafeComponent<UITexture>();
			new TextureAssetCallBack(ref iconTex, info.iconAssetName, null);
			UILabel numLbl = m_useCheckDlgCtrl.transform.SafeFind("DialogPanel/InfoDialogBase/NumLabel").GetSafeComponent<UILabel>();
			UILabel efcLbl = m_useCheckDlgCtrl.transform.SafeFind("DialogPanel/InfoDialogBase/EffectLabel").GetSafeComponent<UILabel>();
			// Shows the count before and after using one, e.g. 3 becomes 2; the text carries NGUI
			// color tags.
			numLbl.text = "[343434]所持数：" + info.haveNum.ToString () + "→[47A8EA]" + (info.haveNum - 1).ToString();
			
			int resultValue = 0;
			
			switch (info.itemType) {
				case ItemData.TYPE.HEAL:
					int totalSp = Singleton<UserStatus>.GetInstance().playerState.SpMax;
					int preValue = Singleton<UserStatus>.GetInstance().playerState.localSp;
					int useValue = info.value;
					int localSp = 0;//残りゲーム内ＡＰ値
					// Heal amount is a percentage of max AP, rounded up: max 120 at 33% gives 3960
					// / 100 = 39 with remainder 60, so 40; at 50% it is exactly 60.
					localSp = totalSp * useValue / 100;
					if (totalSp * useValue % 100 != 0 ) {
						localSp ++;
					}
					resultValue = preValue + localSp;
				string colorCode = "[F08C00]";
				efcLbl.text = "[343434]ＡＰ：" + Singleton<UserStatus>.GetInstance().playerState.localSp.ToString() + "→" + colorCode + resultValue.ToString();
				break;
			case ItemData.TYPE.POINT_UP:
				// value is a percentage, so 150 shows as a 1.5x point multiplier.
				float value = Mathf.Round (info.value) / 100.0f;
				efcLbl.text = "[343434]イベントポイントが[FFC400]" + value.ToString () +"倍[343434]アップ";
				break;
			case ItemData.TYPE.STAFF:
				// A value of 0 means "fill to the cap": the shown result is always 5.
				if (info.value == 0) {
					resultValue = 5;

				} else {
					// Adds to the current count and stops at 5, e.g. 3 + 1 = 4, but 3 + 3 = 6 is
					// shown as 5.
					resultValue = Singleton<UserStatus>.GetInstance().playerState.giftSendNum + info.value;
					if (resultValue >= 5) {
						resultValue = 5; // 最大値が上がらないため、5以上の時は5で固定
						
					}
				}

				efcLbl.text = "[343434]差し入れ回数：" + Singleton<UserStatus>.GetInstance().playerState.giftSendNum.ToString () + "→[FFC400]" + resultValue.ToString ();
				break;
			case ItemData.TYPE.CARD_HAVE:
				// Current capacity is cardMax plus cardAdd, e.g. 100 + 20 = 120, and value 10
				// gives 130.
				int prevValue = Singleton<UserStatus>.GetInstance().playerState.cardMax + Singleton<UserStatus>.GetInstance().playerState.cardAdd;
				resultValue = prevValue + info.value;
				efcLbl.text = "[343434]カード所持数：" + prevValue.ToString () + "→[FFC400]" + resultValue.ToString ();
				break;
			}
			
			// 使用リクエスト結果更新
			ItemSelectController.USE_REQUEST_RESULT res = m_controller.GetUseRequestResult();
			res.isUse = true;
			res.title = "アイテムを使用しました。";
			res.numText = numLbl.text;
			res.efcText = efcLbl.text;
			
			
			// OnCloseUseDlg runs when the dialog closes, whichever button was pressed.
			m_useCheckDlgCtrl.Open(OnCloseUseDlg);
		} else {
			// 使用できないアイテムの場合はダイアログに注意表示
			UseCancel();
		}

	}
	
	// ------------------------------------------------------
	// OnCloseUseDlg()
	// 使用確認用ダイアログを閉じた時呼ばれる
	// ------------------------------------------------------
	private void OnCloseUseDlg()
	{
		var clickBtnName = m_useCheckDlgCtrl.GetClickBtnName();

		// Only DecideBtn sends a request; a null name or any other button closes the dialog
		// without using the item.
		if (clickBtnName != null) switch(clickBtnName)
		{
		case "DecideBtn":
			// 道具を使う
			int itemId = 0;
			if (m_infoMode == INFO_MODE.ITEM) {
				// The id is read when the dialog closes, from the same list and index that
				// OnClickUse used.
				itemId = itemList[m_selectIdx].id;
			} else if (m_infoMode == INFO_MODE.EVENT) {
				itemId = eventItemList[m_selectIdx].id;
			}
			// 道具使用リクエスト
			m_controller.ItemUseRequest(itemId, OnFinishedUseRequest);
			break;
		}
	}
	/// <summary>
	/// Refuses HEAL at full AP and STAFF at 5 or more sends, writing refusal texts into the
	/// controller's result record; every other type passes.
	/// </summary>
	private bool CheckUseItem(ITEM_INFO info_) {
		ITEM_INFO info = info_;
		ItemSelectController.USE_REQUEST_RESULT res = m_controller.GetUseRequestResult();
		switch (info.itemType) {
		case ItemData.TYPE.HEAL:
			if (Singleton<UserStatus>.GetInstance().playerState.localSp >= Singleton<UserStatus>.GetInstance().playerState.SpMax) {
				res.isUse = false;
				res.title = "アイテムを使用できません。";
				res.numText = "[343434]ＡＰが最大のため\nこのアイテムは使用できません。";
				res.efcText = string.Empty;
				return false; // 回復アイテム : APが最大の場合は使用できない
			}
			break;
		case ItemData.TYPE.POINT_UP:
			break;
		case ItemData.TYPE.STAFF:
			if (Singleton<UserStatus>.GetInstance().playerState.giftSendNum >= 5) {
				res.isUse = false;
				res.title = "アイテムを使用できません。";
				res.numText = "[343434]差し入れ回数が最大のため\nこのアイテムは使用できません。";
				res.efcText = string.Empty;
				return false; // 差し入れ回数上方アイテム : 差し入れ回数が５回の場合使用できない
			}
			break;
		case ItemData.TYPE.CARD_HAVE:
			break;
		}
		return true;

	}
	
	// ------------------------------------------------------
	// OnFinishedUseRequest()
	// 道具使用リクエスト完了時に呼ばれる
	// ------------------------------------------------------
	public void OnFinishedUseRequest()
	{
		// Runs after the controller's use request, on the same list and index the confirm dialog
		// showed.
		ITEM_INFO info = null;
		GameObject itemFrame = null;
		if (m_infoMode == INFO_MODE.ITEM) {
			info = itemList[m_selectIdx];
			itemFrame = m_itemContentsList[m_selectIdx];
		} else if (m_infoMode == INFO_MODE.EVENT) {
			info = eventItemList[m_selectIdx];
			itemFrame = m_eventItemContentsList[m_selectIdx];
		}

		// The texts come from the result record that OnClickUse filled before the request.
		ItemSelectController.USE_REQUEST_RESULT res = m_controller.GetUseRequestResult();
		UITexture iconTex = m_resultDlgCtrl.transform.SafeFind("DialogPanel/InfoDialogBase/TexBase/Texture").GetSafeComponent<UITexture>();
		new TextureAssetCallBack(ref iconTex, info.iconAssetName, null);
		UILabel title = m_resultDlgCtrl.transform.SafeFind("DialogPanel/InfoDialogBase/TitleLabel").GetSafeComponent<UILabel>();
		title.text = res.title;
		UILabel num = m_resultDlgCtrl.transform.SafeFind("DialogPanel/InfoDialogBase/NumLabel").GetSafeComponent<UILabel>();
		num.text = res.numText;
		UILabel efc = m_resultDlgCtrl.transform.SafeFind("DialogPanel/InfoDialogBase/EffectLabel").GetSafeComponent<UILabel>();
		efc.text = res.efcText;

		// 結果表示ダイアログの情報更新
		info.haveNum -= 1;
		UILabel itemNum = itemFrame.transform.SafeFind("NumBase/NumLabel").GetSafeComponent<UILabel>();
		itemNum.text = info.haveNum.ToString();
		m_itemContentsList.Add(itemFrame); // 常に最後にあるように
		// Re-checks the button after the decrement, so it hides once the count reaches 0.
		ActiveUseBtn(m_selectIdx);	// 使用ボタンの表示非表示チェック(所持数が0になった場合は非表示)
		m_detailObj.haveNum.text = info.haveNum.ToString();

		
		// Closing this dialog ends the use process through OnFinishedResultDialog.
		m_resultDlgCtrl.Open(OnFinishedResultDialog);
	}

	/// <summary>
	/// Closes the use flow on the controller after the user dismisses the result dialog.
	/// </summary>
	private void OnFinishedResultDialog()
	{
		// 道具使用プロセスの完了
		m_controller.FinishUse();
	}

	/// <summary>
	/// Shows the result dialog with the refusal texts written by CheckUseItem; it opens with no
	/// close callback, so FinishUse is not called on this path.
	/// </summary>
	public void UseCancel()
	{
		ITEM_INFO info = null;
		GameObject itemFrame = null;
		if (m_infoMode == INFO_MODE.ITEM) {
			info = itemList[m_selectIdx];
			itemFrame = m_itemContentsList[m_selectIdx];
		} else if (m_infoMode == INFO_MODE.EVENT) {
			info = eventItemList[m_selectIdx];
			itemFrame = m_eventItemContentsList[m_selectIdx];
		}

		ItemSelectController.USE_REQUEST_RESULT res = m_controller.GetUseRequestResult();
		UITexture iconTex = m_resultDlgCtrl.transform.SafeFind("DialogPanel/InfoDialogBase/TexBase/Texture").GetSafeComponent<UITexture>();
		new TextureAssetCallBack(ref iconTex, info.iconAssetName, null);
		UILabel title = m_resultDlgCtrl.transform.SafeFind("DialogPanel/InfoDialogBase/TitleLabel").GetSafeComponent<UILabel>();
		title.text = res.title;
		UILabel num = m_resultDlgCtrl.transform.SafeFind("DialogPanel/InfoDialogBase/NumLabel").GetSafeComponent<UILabel>();
		num.text = res.numText;
		UILabel efc = m_resultDlgCtrl.transform.SafeFind("DialogPanel/InfoDialogBase/EffectLabel").GetSafeComponent<UILabel>();
		efc.text = res.efcText;


		m_resultDlgCtrl.Open(null);
	}

}
