/*
 * Builds and runs the gacha top screen. Init splits the user's gacha list into one free entry and
 * a list of paid entries, then builds one banner thumbnail per paid entry, a pager and the page
 * labels. Update and OnValueChangeScrollBar work through the scroll bar. A TweenParam drives the
 * scroll bar value, the value is mapped back to a page index (kIndex), and each page change
 * re-runs SetupJewelButton so the buttons and labels match that paid entry. Button handlers pass
 * the current entry, a draw count and a ticket flag to mGachaMainInterface.OnPressGachaSelect.
 * Nothing in Update or the scroll handler acts until Init sets bFirstLoadComplete.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static MasterData;

public class GachaMainTopBase : GachaBase , GachaThumbnailInterface
{
	
	/// <summary>
	/// Owner screen: used to read and clear gachaMainClass.playGachaId, to switch Mode for the
	/// banner presses, and to reach the common menu for the goods shop.
	/// </summary>
	public GachaMainController controller;
	
	public GameObject GachaThumbnailPrefab;
	public GameObject PagerFramePrefab;
	
	/// <summary>
	/// Set when a flick, snap-back or arrow tween has been started from Update. Cleared by
	/// OnValueChangeScrollBar and OnFinishedScrollTween; while set, Update starts no new flick.
	/// </summary>
	private bool bFlickMove;
	/// <summary>
	/// Scroll bar value from the previous Update; the difference from the current value is the
	/// per-frame drag used to detect flicks.
	/// </summary>
	private float preValueX;
	
	// シーン上に存在するパネル
	public UIScrollBar ScrollBar;
	public Transform PagePositionParent;
	public UITable listTable;
	
	public GameObject BtnFreeDaily;
	public GameObject BtnFreeOnce;
	public GameObject BtnFreeTimes;
	
	public UIWidget SubContainer;
	
	/// <summary>
	/// ガチャボタン
	/// </summary>
	public GameObject BtnGachaTicket;
	public GameObject BtnGachaTicketTimes;
	public GameObject BtnBuyJewel;
	public GameObject BtnGachaOnce;
	public GameObject BtnGachaTimes;
	public GameObject
		/// <summary>
		/// 激レアチケットのみ使用ボタン.
		/// </summary>
		BtnGachaTicketOnly;

	public Transform
		/// <summary>
		/// バナー画像用transform
		/// </summary>
		BannerListFrame;
	
	/// <summary>
	/// グッズ交換ボタン
	/// </summary>
	public GameObject
		BtnGoodsShop;

	public int debugId;

	
	private enum LABEL_LIST_ID {
		FREE_POINT_TOP,
		
		FREE_DAILY_TEXT,
		FREE_DAILY_BTN,
		FREE_ONCE_TEXT,
		FREE_ONCE_BTN,
		FREE_TIMES_TEXT,
		FREE_TIMES_BTN,
		
		
		RARE_NUM_TOP,
		TICKET_NUM_TEXT,
		TICKET_NUM_BTN,
		JEWEL_SHOP_TEXT,
		JEWEL_ONCE_TEXT,
		JEWEL_ONCE_BTN,
		JEWEL_TIMES_TEXT,
		JEWEL_TIMES_BTN,
		GOOD_TICKET_BTN,
		
		RARE_TITLE_TOP,
		TICKET_NAME_TEXT,
		TICKETCOST_NAME_TEXT,
		TICKET_TIMES_NAME_TEXT,
		TICKETCOST_TIMES_NAME_TEXT,
		
		JEWEL_ONCE_BALLON,
		JEWEL_TIMES_BALLON,
		JEWEL_TICKET_BALLON,
		JEWEL_TICKET_TIMES_BALLON,
		
		TICKET_TIMES_NUM_BTN,
		
		JEWEL_ONCE_NAME_TEXT,
		JEWEL_TIMES_NAME_TEXT,
		
		TICKET_ONLY_TITLE_TOP,
		TICKET_ONLY_NUM_TOP,
		TICKET_ONLY_NUM_BTN,
		TICKET_ONLY_COST_NAME_TEXT,
		TICKET_ONLY_COST_NUM_TEXT,
		JEWEL_TICKET_ONLY_BALLON,
		
		PAGE_INFO_LEFT_TEXT,
		PAGE_INFO_RIGHT_TEXT,
		
		MAX,
	};

	/// <summary>
	/// Indexed by casting LABEL_LIST_ID values, so the inspector order of labels must match the
	/// enum order; MAX gives the array size.
	/// </summary>
	public UILabel[] LabelList = new UILabel[(int)LABEL_LIST_ID.MAX];


	// データ
	private PagerFrame mPagerFrame;
	private List<GameObject> mThumbnailFrameList;
	/// <summary>
	/// Current page, an index into mJewelGachaList. nextIndex is the page an arrow tween is heading
	/// to, and OnFinishedScrollTween snaps to it.
	/// </summary>
	private int kIndex;
	private int nextIndex;
	
	/// <summary>
	/// Page count, reset in Init to the number of paid entries.
	/// </summary>
	private int kThumbnailLength = 3;
	
	const int DECK_FRAME_SIZE_WIDTH = 526;
	/// <summary>
	/// Per-frame drag thresholds on the scroll bar value: a drag above 0.004 counts as a flick to
	/// the next page, a drag between 0.002 and 0.004 tweens back to the current page, and anything
	/// smaller is snapped directly.
	/// </summary>
	const float DECK_FLICK_MOVE_TERMS_VALUE = 0.004f;
	const float DECK_DONOT_MOVE_TERMS_VALUE = 0.002f;
	/// <summary>
	/// Scroll bar distance between adjacent pages; page i sits at i × fBetweenSize, so with 3 pages
	/// it is 0.5 and the last page is at 1.0.
	/// </summary>
	private float fBetweenSize = 0.33f;
	
	private UISprite[] mPagePositionList;
	private TweenParam mScrollTween;
	private bool bIsFirstTween;
	private bool bFirstLoadComplete;
	
	private GachaData mFreeGachaData;
	private List<GachaData> mJewelGachaList;
	
	private bool bReset = false;
	/// <summary>
	/// Frame countdown used by Update after a re-Init before the table is repositioned.
	/// </summary>
	private int nReset;
	
	/// <summary>
	/// Draw count for the free multi-draw button, computed in Init and reused by
	/// PressFreeTimesGacha.
	/// </summary>
	private int kGachaFreeNum = 2;
	/// <summary>
	/// Position in mJewelGachaList (paid entries only) of the entry whose id matched playGachaId,
	/// or 0 if none matched; GoSaveIndex scrolls toward it.
	/// </summary>
	private int mSaveIndex = -1;
	
	void Awake()
	{
		// While this tween is enabled, Update copies its x value into the scroll bar.
		mScrollTween = gameObject.transform.GetSafeComponent<TweenParam>();
		
		ScrollBar.value = 0f;
		preValueX = ScrollBar.value;
	}
	
	// Use this for initialization
	void Start ()
	{

	}
	
	void OnEnable()
	{
	}

	/// <summary>
	/// Re-runs SetupJewelButton for the current page so its counts and button states are read
	/// again; mJewelGachaList must already be filled by Init.
	/// </summary>
	public void OnFinishedShopDialog()
	{
		SetupJewelButton(mJewelGachaList[kIndex]);
	}

	/// <summary>
	/// Can be called again: a second call destroys the previous thumbnails and schedules a delayed
	/// reposition in Update.
	/// </summary>
	public void Init()
	{
		if(mThumbnailFrameList != null)
		{
			// Removes from the front until empty, destroying each thumbnail object.
			while(mThumbnailFrameList.Count > 0)
			{
				Destroy(mThumbnailFrameList[0].gameObject);
				mThumbnailFrameList.RemoveAt(0);
			}

			ScrollBar.value = 0f;
			preValueX = ScrollBar.value;
			bFlickMove = false;
					
			bFirstLoadComplete = false;
			// With nReset at 2, Update counts down once and returns, then on the second frame
			// repositions the table and snaps the scroll bar.
			bReset = true;
			nReset = 2;
		}

		// All buttons start hidden; the free section and SetupJewelButton turn on only the ones
		// that apply.
		BtnFreeDaily.SetActive(false);
		BtnFreeOnce .SetActive(false);
		BtnFreeTimes.SetActive(false);
		
		BtnGachaTicket     .SetActive(false);
		BtnGachaTicketTimes.SetActive(false);
		BtnBuyJewel        .SetActive(false);
		BtnGachaOnce       .SetActive(false);
		BtnGachaTimes      .SetActive(false);
		BannerListFrame.gameObject.SetActive(false);
		
		BtnGoodsShop.SetActive (false);
		
		BtnGachaTicketOnly.SetActive(false);

		// ガチャ情報を無料ガチャとジュエルガチャに分ける
		mFreeGachaData   = null;
		mJewelGachaList = new List<GachaData>();

		// dataCount counts only paid entries, so for a list [free, A, B] with playGachaId equal to
		// B's id, mSaveIndex becomes 1. If several FREE entries exist, the last one is kept.
		mSaveIndex = 0;
		int dataCount = 0;
		foreach (GachaData gachaData in Singleton<UserStatus>.GetInstance ().gachaDataList) {
			if (gachaData.type == GachaData.TYPE.FREE) {
				mFreeGachaData = gachaData;
			}
			else {
				mJewelGachaList.Add (gachaData);

				if (gachaData.gachaID == controller.gachaMainClass.playGachaId) {
					mSaveIndex = dataCount;
				}
				dataCount++;
			}
		}
		
		// Cleared so that a later Init does not select the same entry again.
		controller.gachaMainClass.playGachaId = 0;

		// With no paid entry the whole screen object is deactivated, and the free buttons stay
		// hidden.
		if (mJewelGachaList == null || mJewelGachaList.Count == 0) {
			gameObject.SetActive (false);
			return;
		}
		// kIndex is not reset here, so a re-Init keeps the page index from before. It is clamped
		// below the new paid draw count.
		kIndex = Mathf.Clamp(kIndex, 0, mJewelGachaList.Count - 1);
		SetupJewelButton(mJewelGachaList[kIndex]);

		// フリー情報
		int gachaNum = Singleton<UserStatus>.GetInstance ().playerState.gacha;
		LabelList[(int)LABEL_LIST_ID.FREE_POINT_TOP].text = gachaNum.ToString ();
		
		// A first-time free draw shows only the daily button; otherwise the single and multi free
		// buttons are shown.
		if (mFreeGachaData.isFirst) {
			BtnFreeDaily.SetActive(true);
		} else {
			BtnFreeOnce.SetActive(true);
			BtnFreeTimes.SetActive(true);

			// 無料ガチャ
			int gachaCost = mFreeGachaData.costP;
			
			LabelList[(int)LABEL_LIST_ID.FREE_ONCE_TEXT].text = "1回";
			LabelList[(int)LABEL_LIST_ID.FREE_ONCE_BTN].text = gachaCost.ToString ();

			// The multi button is hidden below 2 draws. Its price is count × cost: for example, 5
			// draws at cost 200 shows "5回" and 1000.
			kGachaFreeNum = Singleton<UserStatus>.GetInstance().CalcGachaPlayNumByFree(mFreeGachaData);
			if (kGachaFreeNum < 2) {
				BtnFreeTimes.SetActive(false);
			}
			LabelList[(int)LABEL_LIST_ID.FREE_TIMES_TEXT].text = kGachaFreeNum + "回";
			LabelList[(int)LABEL_LIST_ID.FREE_TIMES_BTN].text = (kGachaFreeNum * gachaCost) + "";
		}

		BtnGoodsShop.SetActive (false);
		
		// ジュエル情報
		int ticketNum = Singleton<UserStatus>.GetInstance ().playerState.ticket;
		LabelList [(int)LABEL_LIST_ID.GOOD_TICKET_BTN].text = ticketNum.ToString ();

		
		// One thumbnail per paid entry, named "01", "02", …, all placed at the same local
		// position; the table reposition lays them out in order.
		kThumbnailLength = mJewelGachaList.Count;
		BannerListFrame.gameObject.SetActive(true);
		mThumbnailFrameList = new List<GameObject>();
		for(int i=0; i<kThumbnailLength; i++)
		{
			GameObject gachaThumnailObj = Instantiate(GachaThumbnailPrefab) as GameObject;
			gachaThumnailObj.name = string.Format("{0:D2}", i+1);
			GachaThumbnail gachaThumbnail   = gachaThumnailObj.GetComponent<GachaThumbnail>();
			gachaThumbnail.Init(mJewelGachaList[i].banner_asset_name);
			gachaThumbnail.Setting(this, i);
			gachaThumnailObj.transform.parent        = BannerListFrame.transform;
			gachaThumnailObj.transform.localPosition = new Vector3(310f, -213f, 0f);
			gachaThumnailObj.transform.localScale    = new Vector3(1f, 1f, 1f);
			gachaThumnailObj.SetActive(true);
			mThumbnailFrameList.Add(gachaThumnailObj);
		}
		GachaThumbnailPrefab.SetActive(false);
		
		// One page gives 1 to avoid dividing by zero; 4 pages give 1/3, putting pages at 0, 0.333,
		// 0.667 and 1.
		fBetweenSize = (kThumbnailLength - 1) <= 0 ? 1f : 1f / (kThumbnailLength - 1);
		
		listTable.Reposition (); 
		
		if (mPagerFrame != null) {
			mPagerFrame.Delete ();
		}
		
		// The pager is taken from the prefab's component, initialised with the page count, and
		// then shown at the current page; any earlier pager is deleted first.
		mPagerFrame = PagerFramePrefab.GetComponent<PagerFrame> ();
		mPagerFrame.Init (PagePositionParent, kThumbnailLength);
		mPagerFrame.change (kIndex);
		

		// The left label shows the previous page's 1-based number and the right label shows the
		// next page's. For example, kIndex 1 of 3 gives "1/3" and "3/3"; a label with no
		// neighbouring page is left empty.
		if (kIndex > 0) {
			LabelList [(int)LABEL_LIST_ID.PAGE_INFO_LEFT_TEXT].text = string.Format ("{0}/{1}", (kIndex), kThumbnailLength);
		} else {
			LabelList [(int)LABEL_LIST_ID.PAGE_INFO_LEFT_TEXT].text = string.Empty;
		}
		if ((kIndex + 1) < kThumbnailLength) {
			LabelList [(int)LABEL_LIST_ID.PAGE_INFO_RIGHT_TEXT].text = string.Format ("{0}/{1}", (kIndex + 2), kThumbnailLength);
		} else {
			LabelList [(int)LABEL_LIST_ID.PAGE_INFO_RIGHT_TEXT].text = string.Empty;
		}

		// Enables Update and OnValueChangeScrollBar.
		bFirstLoadComplete = true;
	}

	/// <summary>
	/// Fills the buttons and labels for one paid entry. It writes drawType back into the shared
	/// GachaData, changing NONE into MULTI, before reading it.
	/// </summary>
	private void SetupJewelButton(GachaData _gachaData){
		if (_gachaData != null) {
			//draw type補正
			if (_gachaData.drawType == GachaData.DRAWTYPE.NONE){
				_gachaData.drawType = GachaData.DRAWTYPE.MULTI;
			}

			GachaData.TicketInfoData ticketInfoData = new GachaData.TicketInfoData ();
			
			// Fills ticketInfoData (name, id, count, cost, message), which is used by both button
			// paths and the ticket-only balloon.
			bool isPossibleGacha = _gachaData.IsPossibleTicketGacha (ref ticketInfoData);

			LabelList [(int)LABEL_LIST_ID.TICKETCOST_NAME_TEXT].text = ticketInfoData.ticketName + ":";
			LabelList [(int)LABEL_LIST_ID.TICKETCOST_TIMES_NAME_TEXT].text = ticketInfoData.ticketName + ":";


			//チケットボタン制御
			if (_gachaData.isTicketOnlyGacha () || _gachaData.isTicketOnlyGachaTimes ()) {
				SetUpTicketButton (_gachaData, ticketInfoData.ticketId, ticketInfoData.ticketNum);
			} else {
				BtnGachaTicket.SetActive (false);
				BtnGachaTicketTimes.SetActive (false);
				BtnGachaTicketOnly.SetActive (false);

				//激レアチケットのみ使用ボタン
				SetUpTicketOnlyButton (_gachaData, ticketInfoData);
				
				// ジュエルガチャ
				BtnGachaOnce.SetActive ((_gachaData.drawType & GachaData.DRAWTYPE.ONCE) > 0);
				BtnGachaTimes.SetActive ((_gachaData.drawType & GachaData.DRAWTYPE.TIMES) > 0);

				if (_gachaData.drawType == GachaData.DRAWTYPE.TIMES) {
					BtnGachaTimes.transform.position = BtnGachaOnce.transform.position;
				} else {
					BtnGachaTimes.transform.position = BtnBuyJewel.transform.position;
				}
				
				LabelList [(int)LABEL_LIST_ID.JEWEL_ONCE_TEXT].text = "1回";
				LabelList [(int)LABEL_LIST_ID.JEWEL_ONCE_BTN].text = _gachaData.costCP.ToString ();
				LabelList [(int)LABEL_LIST_ID.JEWEL_TIMES_TEXT].text = "10回";
				// The default multi price is ten singles: costCP 150 shows 1500.
				LabelList [(int)LABEL_LIST_ID.JEWEL_TIMES_BTN].text = (_gachaData.costCP * 10).ToString ();
				LabelList[(int)LABEL_LIST_ID.JEWEL_ONCE_BTN].color = new Color(1,1,1,1);
				LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_BTN].color = new Color(1,1,1,1);
				
				LabelList [(int)LABEL_LIST_ID.JEWEL_ONCE_NAME_TEXT].text = _gachaData.GetJewelShortName ();
				LabelList [(int)LABEL_LIST_ID.JEWEL_TIMES_NAME_TEXT].text = _gachaData.GetJewelShortName ();
				//onceの設定があるかどうか確認する
				if (_gachaData.isSettingDataOnce () && _gachaData.settingDataOnce.costCP != 0 && _gachaData.settingDataOnce.costCP != _gachaData.costCP) {
					LabelList [(int)LABEL_LIST_ID.JEWEL_ONCE_TEXT].text = _gachaData.settingDataOnce.drawCounts + "回";
					LabelList [(int)LABEL_LIST_ID.JEWEL_ONCE_BTN].text = _gachaData.settingDataOnce.costCP.ToString ();
					LabelList[(int)LABEL_LIST_ID.JEWEL_ONCE_BTN].color = new Color(1,0.925f,0.1f ,1);
				}
				//timesの設定があるかどうか確認する
				if (_gachaData.isSettingDataTimes () && _gachaData.settingDataTimes.costCP != 0 && _gachaData.settingDataTimes.costCP != (_gachaData.costCP * _gachaData.settingDataTimes.drawCounts)) {
					LabelList [(int)LABEL_LIST_ID.JEWEL_TIMES_TEXT].text = _gachaData.settingDataTimes.drawCounts + "回";
					LabelList [(int)LABEL_LIST_ID.JEWEL_TIMES_BTN].text = _gachaData.settingDataTimes.costCP.ToString ();
					LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_BTN].color = new Color(1,0.925f,0.1f ,1);
				}
				
				LabelList [(int)LABEL_LIST_ID.RARE_NUM_TOP].text = _gachaData.GetJewelNum ().ToString ();
				LabelList [(int)LABEL_LIST_ID.RARE_TITLE_TOP].text = _gachaData.GetJewelName () + ":";
			}


			// Every balloon is hidden first so a previous page's balloon does not carry over; a
			// null message keeps it hidden.
			BtnGachaOnce.transform.FindChild ("balloon").gameObject.SetActive (false);
			BtnGachaTimes.transform.FindChild ("balloon").gameObject.SetActive (false);
			BtnGachaTicket.transform.FindChild ("balloon").gameObject.SetActive (false);
			BtnGachaTicketTimes.transform.FindChild ("balloon").gameObject.SetActive (false);
			//onceの吹き出し
			if (_gachaData.isSettingDataOnce ()) {
				if (_gachaData.settingDataOnce.message != null) {
					BtnGachaOnce.transform.FindChild ("balloon").gameObject.SetActive (true);
					LabelList [(int)LABEL_LIST_ID.JEWEL_ONCE_BALLON].text = _gachaData.settingDataOnce.message;
				}
				if (_gachaData.settingDataOnce.ticketMessage != null) {
					BtnGachaTicket.transform.FindChild ("balloon").gameObject.SetActive (true);
					LabelList [(int)LABEL_LIST_ID.JEWEL_TICKET_BALLON].text = _gachaData.settingDataOnce.ticketMessage;
				}
			}
			//timesの吹き出し
			if (_gachaData.isSettingDataTimes ()) {
				if (_gachaData.settingDataTimes.message != null) {
					BtnGachaTimes.transform.FindChild ("balloon").gameObject.SetActive (true);
					LabelList [(int)LABEL_LIST_ID.JEWEL_TIMES_BALLON].text = _gachaData.settingDataTimes.message;
				}
				if (_gachaData.settingDataTimes.ticketMessage!= null){
					BtnGachaTicketTimes.transform.FindChild ("balloon").gameObject.SetActive (true);
					LabelList [(int)LABEL_LIST_ID.JEWEL_TICKET_TIMES_BALLON].text = _gachaData.settingDataTimes.ticketMessage;
				}
			}
			
			// Unlike the balloons above, this one also stays hidden when the message is empty.
			BtnGachaTicketOnly.transform.FindChild ("btnTicketOnly/balloon").gameObject.SetActive (false);
			if (!string.IsNullOrEmpty (ticketInfoData.ticketMessage)) {
				LabelList [(int)LABEL_LIST_ID.JEWEL_TICKET_ONLY_BALLON].text = ticketInfoData.ticketMessage;
				BtnGachaTicketOnly.transform.FindChild ("btnTicketOnly/balloon").gameObject.SetActive (true);
			}
		}
	}


	/// <summary>
	/// Shows ticket draw buttons in place of the jewel buttons. The single ticket button appears
	/// for a special ticket entry, or when there is no single-draw setting, the entry is not a
	/// special multi ticket draw, and at least one ticket is owned.
	/// </summary>
	private void SetUpTicketButton(GachaData _gachaData, int _ticketId, int _ticketNum){
		if (_gachaData != null) {
			BtnGachaOnce.SetActive (false);
			BtnGachaTimes.SetActive (false);

			BtnBuyJewel.SetActive (false);

			BtnGachaTicketOnly.SetActive (false);
			BtnGachaTicket.SetActive (_gachaData.isSpecialTicketGacha () || (!_gachaData.isSettingDataOnce () && !_gachaData.isSpecialTicketGachaTimes () && _ticketNum > 0));
			BtnGachaTicketTimes.SetActive (_gachaData.isSpecialTicketGachaTimes ());

			
			// With the single ticket button hidden, the multi ticket button takes the single draw
			// slot; otherwise it takes BtnBuyJewel's slot.
			if (BtnGachaTicket.activeSelf == false) {
				BtnGachaTicketTimes.transform.position = BtnGachaOnce.transform.position;
			}
			else{
				BtnGachaTicketTimes.transform.position = BtnBuyJewel.transform.position;
			}
			
			UITexture iconTicket = BtnGachaTicket.transform.FindChild ("frame/img").GetComponent<UITexture> ();
			// The texture is cleared so the previous page's icon is not left while
			// TextureAssetCallBack handles the item name built from the ticket id.
			iconTicket.mainTexture = null;
			new TextureAssetCallBack (ref iconTicket, "item_i_" + _ticketId);
			
			UITexture iconTimesTicket = BtnGachaTicketTimes.transform.FindChild ("frame/img").GetComponent<UITexture> ();
			iconTimesTicket.mainTexture = null;
			new TextureAssetCallBack (ref iconTimesTicket, "item_i_" + _ticketId);
			
			// The defaults are 1 ticket for 1 draw and 10 tickets for 10 draws; a setting replaces
			// each value only when that value is nonzero.
			LabelList [(int)LABEL_LIST_ID.TICKET_NUM_BTN].text = "1";
			LabelList [(int)LABEL_LIST_ID.TICKET_TIMES_NUM_BTN].text = "10";
			LabelList [(int)LABEL_LIST_ID.TICKET_NAME_TEXT].text = "1回";
			LabelList [(int)LABEL_LIST_ID.TICKET_TIMES_NAME_TEXT].text = "10回";
			if (_gachaData.isSettingDataOnce () && _gachaData.settingDataOnce.costTicket != 0) {
				LabelList [(int)LABEL_LIST_ID.TICKET_NUM_BTN].text = _gachaData.settingDataOnce.costTicket.ToString ();
			}
			if (_gachaData.isSettingDataTimes () && _gachaData.settingDataTimes.costTicket != 0) {
				LabelList [(int)LABEL_LIST_ID.TICKET_TIMES_NUM_BTN].text = _gachaData.settingDataTimes.costTicket.ToString ();
			}
			if (_gachaData.isSettingDataOnce () && _gachaData.settingDataOnce.drawCounts != 0) {
				LabelList [(int)LABEL_LIST_ID.TICKET_NAME_TEXT].text = _gachaData.settingDataOnce.drawCounts + "回";
			}
			if (_gachaData.isSettingDataTimes () && _gachaData.settingDataTimes.drawCounts != 0) {
				LabelList [(int)LABEL_LIST_ID.TICKET_TIMES_NAME_TEXT].text = _gachaData.settingDataTimes.drawCounts + "回";
			}
			
			// For ticket entries the top counter shows owned tickets instead of jewels.
			LabelList [(int)LABEL_LIST_ID.RARE_NUM_TOP].text = _ticketNum.ToString ();
			LabelList [(int)LABEL_LIST_ID.RARE_TITLE_TOP].text = "所持チケット：";
		}
	}

	/// <summary>
	/// Shows the rare-ticket-only button only when IsUseRareTicketOnly is set; otherwise it stays
	/// as the caller left it (hidden).
	/// </summary>
	private void SetUpTicketOnlyButton(GachaData _gachaData, GachaData.TicketInfoData _ticketInfoData){
		// 激レアチケットボタン
		if (_gachaData != null) {
			if (_gachaData.IsUseRareTicketOnly) {
				BtnGachaTicketOnly.SetActive (true);
				
				UITexture iconOnlyRareTicket = BtnGachaTicketOnly.transform.FindChild ("btnTicketOnly/frame/img").GetComponent<UITexture> ();
				iconOnlyRareTicket.mainTexture = null;
				new TextureAssetCallBack (ref iconOnlyRareTicket, "item_i_" + _ticketInfoData.ticketId);
				
				
				LabelList [(int)LABEL_LIST_ID.TICKET_ONLY_NUM_BTN].text = "1回";
				LabelList [(int)LABEL_LIST_ID.TICKET_ONLY_TITLE_TOP].text = _ticketInfoData.ticketName + ":";
				LabelList [(int)LABEL_LIST_ID.TICKET_ONLY_COST_NAME_TEXT].text = _ticketInfoData.ticketName + ":";
				LabelList [(int)LABEL_LIST_ID.TICKET_ONLY_NUM_TOP].text = _ticketInfoData.ticketNum.ToString ();
				LabelList [(int)LABEL_LIST_ID.TICKET_ONLY_COST_NUM_TEXT].text = _ticketInfoData.ticketCost.ToString ();
			}
		}
	}

	/// <summary>
	/// Steps the scroll toward mSaveIndex with arrow tweens, waiting briefly before each step. For
	/// mSaveIndex 4 it tweens from page 2 to 3, then from 3 to 4. For mSaveIndex 0, kIndex becomes
	/// -1, and the clamp in PressArrowRight makes page 0 the target.
	/// </summary>
	private IEnumerator GoSaveIndex(){
		if (mSaveIndex >= 3) {
			yield return new WaitForSeconds (0.01f);
			kIndex = mSaveIndex - 2;
			PressArrowRight ();
		}
		
		yield return new WaitForSeconds (0.01f);
		kIndex = mSaveIndex - 1;
		PressArrowRight ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Runs the post-Init countdown and suppresses flick handling until it ends.
		if(bReset && bFirstLoadComplete)
		{
			if(--nReset <= 0)
			{
				listTable.Reposition();
				OnFinishedScrollTween();
				bReset = false;
				nReset = 0;
			}
			return;
		}
		if(mJewelGachaList != null && bFirstLoadComplete)
		{
			// A positive value means the scroll bar moved toward lower values since the last
			// frame.
			float value = this.preValueX - ScrollBar.value;
			
			if(mScrollTween.enabled == true)
			{
				ScrollBar.value = mScrollTween.value.x;
			}
			else
			{
				// bIsFirstTween is cleared whenever no tween is running; while it is true,
				// SubContainer's alpha is left unchanged.
				bIsFirstTween = false;	// ガチャ切り替え最初のみfalse

				if(this.bFlickMove == false)
				{
					if(DECK_FLICK_MOVE_TERMS_VALUE < value)
					{	// 左フリック
						this.bFlickMove = true;
						PressArrowLeft();
					}
					else if(-DECK_FLICK_MOVE_TERMS_VALUE > value)
					{	// 右フリック
						this.bFlickMove = true;
						PressArrowRight();
					}
					else
					{
						// A medium drag that is not a flick tweens back to the current page's
						// position.
						if(Mathf.Abs(value) > DECK_DONOT_MOVE_TERMS_VALUE)
						{
							this.bFlickMove = true;
							
							this.mScrollTween.ResetToBeginning();
							mScrollTween.from = new Vector3(ScrollBar.value,0,0);
							mScrollTween.to = new Vector3(kIndex * fBetweenSize, 0, 0);
							this.mScrollTween.PlayForward();
						}
						else
						{
							// A tiny drift is snapped straight to the page position, with a 0.0005
							// tolerance.
							if(Mathf.Abs((kIndex * fBetweenSize) - ScrollBar.value) > 0.0005f)
							{
								ScrollBar.value = kIndex * fBetweenSize;
							}
						}
					}
				}
			}

			if(bIsFirstTween == true)
			{
			}
			else
			{
				if(mScrollTween.enabled == true)
				{
					// During a tween SubContainer's alpha is derived from the tween's current x
					// and half the tween distance; with no tween it is fully opaque.
					float length = Mathf.Abs(mScrollTween.to.x - mScrollTween.from.x) / 2f;
					float value1 = Mathf.Abs(mScrollTween.value.x - length) * 2f;
					SubContainer.alpha = value1;
				}
				else
				{
					SubContainer.alpha = 1f;
				}
			}
			// Recorded last so that the next frame's drag includes any value this frame set.
			this.preValueX = ScrollBar.value;
		}
	}
	
	/// <summary>
	/// Maps the scroll bar value to the nearest page. With 3 pages (0.5 apart), a value of 0.3
	/// gives (0.3 + 0.25) / 0.5 = 1.1, which becomes page 1. It does nothing with one page or
	/// before Init completes.
	/// </summary>
	public void OnValueChangeScrollBar()
	{
		if(1 < kThumbnailLength)
		{
			if(bFirstLoadComplete == true)
			{
				int saveIndex = kIndex;
				float halfBetweenSize = (this.fBetweenSize / 2f);
				kIndex = (int)Mathf.Clamp((ScrollBar.value + halfBetweenSize)/ this.fBetweenSize, 0, kThumbnailLength - 1);
				// Cleared on every value change so a later drag can start a new flick.
				this.bFlickMove = false;
				
				// Only an actual page change updates the pager, page labels, table and buttons.
				if(saveIndex != kIndex)
				{
					mPagerFrame.change(kIndex);
					if (kIndex > 0) {
						LabelList [(int)LABEL_LIST_ID.PAGE_INFO_LEFT_TEXT].text = string.Format ("{0}/{1}", (kIndex), kThumbnailLength);
					} else {
						LabelList [(int)LABEL_LIST_ID.PAGE_INFO_LEFT_TEXT].text = string.Empty;
					}
					if ((kIndex + 1) < kThumbnailLength) {
						LabelList [(int)LABEL_LIST_ID.PAGE_INFO_RIGHT_TEXT].text = string.Format ("{0}/{1}", (kIndex + 2), kThumbnailLength);
					} else {
						LabelList [(int)LABEL_LIST_ID.PAGE_INFO_RIGHT_TEXT].text = string.Empty;
					}
					this.listTable.Reposition();
					SetupJewelButton (mJewelGachaList [kIndex]);
				}
			}
		}
	}

	
	/// <summary>
	/// スクロール終了
	/// </summary>
	public void OnFinishedScrollTween()
	{
		// Snaps to the arrow target page and resets the drag baseline so the snap itself is not
		// read as a flick.
		ScrollBar.value = this.nextIndex * this.fBetweenSize;
		this.preValueX = ScrollBar.value;
		this.bFlickMove = false;
	}
	
	/// <summary>
	/// 左矢印の押下時
	/// </summary>
	public void PressArrowLeft()
	{
		Debug.Log ("PressOpenDeckChangeLeft");
		
		// At the first page the clamp keeps nextIndex equal to kIndex, so no tween starts.
		nextIndex = Mathf.Clamp(kIndex - 1, 0, kThumbnailLength - 1);
		if(this.kIndex != nextIndex)
		{
			this.mScrollTween.ResetToBeginning();
			this.mScrollTween.from = new Vector3(ScrollBar.value, 0, 0);
			this.mScrollTween.to = new Vector3(nextIndex * this.fBetweenSize, 0, 0);
			this.mScrollTween.PlayForward();
		}
	}
	
	/// <summary>
	/// 右矢印の押下時
	/// </summary>
	public void PressArrowRight()
	{
		Debug.Log ("PressOpenDeckChangeRight");
		
		nextIndex = Mathf.Clamp(kIndex + 1, 0, kThumbnailLength - 1);
		if(this.kIndex != nextIndex)
		{
			this.mScrollTween.ResetToBeginning();
			this.mScrollTween.from = new Vector3(ScrollBar.value, 0, 0);
			this.mScrollTween.to = new Vector3(nextIndex * this.fBetweenSize, 0, 0);
			this.mScrollTween.PlayForward();
		}
	}
	
	/// <summary>
	/// 無料デイリーガチャボタン押下
	/// </summary>
	public void PressFreeDailyGacha()
	{
		Debug.Log ("PressFreeDailyGacha");

		// The daily and single free buttons both request one free draw; the last argument is true
		// only from the ticket buttons.
		this.mGachaMainInterface.OnPressGachaSelect (GachaData.TYPE.FREE, mFreeGachaData, 1, false);
	}
	
	/// <summary>
	/// 無料ワンコインガチャボタン押下
	/// </summary>
	public void PressFreeOnceGacha()
	{
		Debug.Log ("PressFreeOnceGacha");
		
		this.mGachaMainInterface.OnPressGachaSelect (GachaData.TYPE.FREE, mFreeGachaData, 1, false);
	}
	/// <summary>
	/// 無料複数回ガチャボタン押下
	/// </summary>
	public void PressFreeTimesGacha()
	{
		Debug.Log ("PressFreeTimesGacha");
		
		// Uses the draw count that Init computed for the multi label.
		this.mGachaMainInterface.OnPressGachaSelect (GachaData.TYPE.FREE, mFreeGachaData, kGachaFreeNum, false);
	}
	
	
	/// <summary>
	/// チケットガチャボタン押下
	/// </summary>
	public void PressTicketGacha()
	{
		Debug.Log ("PressTicketGacha");
		
		this.mGachaMainInterface.OnPressGachaSelect (GachaData.TYPE.JEWEL, mJewelGachaList[kIndex], 1, true);
	}
	/// <summary>
	/// チケット10ガチャボタン押下
	/// </summary>
	public void PressTicketTimesGacha()
	{
		Debug.Log ("PressTicketGacha");

		int drawCount = 10;
		// The multi ticket count comes from the settings only for a special ticket multi draw with a
		// nonzero count, as the button label shows it. Otherwise 10 draws are used.
		if (mJewelGachaList[kIndex].isSpecialTicketGachaTimes () && mJewelGachaList[kIndex].settingDataTimes.drawCounts != 0) {
		drawCount = mJewelGachaList[kIndex].settingDataTimes.drawCounts;
		}
		this.mGachaMainInterface.OnPressGachaSelect (GachaData.TYPE.JEWEL, mJewelGachaList[kIndex], drawCount, true);
		
	}
	public void PressJewelOnceGacha()
	{
		Debug.Log ("PressJewelOnceGacha");
		
		// Always one draw of the current page's entry, paid with jewels (ticket flag false).
		this.mGachaMainInterface.OnPressGachaSelect (GachaData.TYPE.JEWEL, mJewelGachaList[kIndex], 1, false);
	}
	public void PressJewelTimesGacha()
	{
		Debug.Log ("PressJewelTimesGacha");
		
		int drawCount = 10;
		// The set count only where the button label shows it: a times setting with its own price.
		if (mJewelGachaList[kIndex].isSettingDataTimes () && mJewelGachaList[kIndex].settingDataTimes.costCP != 0 && mJewelGachaList[kIndex].settingDataTimes.costCP != (mJewelGachaList[kIndex].costCP * mJewelGachaList[kIndex].settingDataTimes.drawCounts)) {
			drawCount = mJewelGachaList[kIndex].settingDataTimes.drawCounts;
		}
		this.mGachaMainInterface.OnPressGachaSelect (GachaData.TYPE.JEWEL, mJewelGachaList[kIndex], drawCount, false);
	}

	/// <summary>
	/// グッズ交換
	/// </summary>
	public void PressGoodsShop(){
		Debug.Log ("PressGoodsShop");
		// Leaves this screen by loading the goods shop level through the common menu.
		controller.GetMenuCommonDisp().FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.GOODS_SHOP);
	}

	/// <summary>
	/// バナー押下で詳細リスト表示
	/// </summary>
	public void OnPressGachaThumbnailLinenap(int _index)
	{
		Debug.Log ("OnPressGachaThumbnailLinenap: " + _index);
		
		// Any banner switches to the detail list; the index is only logged.
		controller.Mode = GachaMainController.MODE.DETAIL_LIST;
	}

	/// <summary>
	/// バナー詳細表示ボタン
	/// </summary>
	public void OnPressGachaThumbnailDetail(int _index)
	{
		Debug.Log ("OnPressGachaThumbnailDetail: " + _index);
		
		// Takes the current page's entry, not _index, and switches to LINENAP only when master
		// data has commercial entries for its gacha id; otherwise nothing changes.
		mGachaData = mJewelGachaList[kIndex];

		List<MasterData.GachaCommercial> gachaCommercialList = Singleton<MasterStatus>.GetInstance().GetGachaCommercial(mGachaData.gachaID);
		if(gachaCommercialList != null && gachaCommercialList.Count != 0)
		{
			controller.Mode = GachaMainController.MODE.LINENAP;
		} 
	}
	

}
