/*
 * Drives a gacha lineup screen. Init takes one GachaData and sets up the draw buttons, their price
 * and ticket labels, the rarity-rate frame, and a horizontally looping carousel of pickup banners
 * built from master data. The banner objects are created under BannerListFrame and handed to a
 * freshly added ScrollViewLoopCtrl. OnMoveScrollView then keeps the pager dots, title label and
 * status texture in step with the current page. Update advances the carousel after ScrollTime idle
 * seconds and pauses while a card detail panel opened by OnClickCardDetail exists. The Press
 * handlers pass the chosen draw type, count and ticket flag to mGachaMainInterface.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class GachaLinenapBase : GachaBase
{
	private const int DECK_FRAME_SIZE_WIDTH = 496;
	private const float DECK_FLICK_MOVE_TERMS_VALUE = 0.004f;
	private const float DECK_DONOT_MOVE_TERMS_VALUE = 0.002f;

	public GachaMainController controller;

	public GameObject CardDetailPanelPrefab;
	public GameObject GachaCardDetailPrefab;
	public GameObject PagerFramePrefab;

	// ガチャ物言いラベルのラベルリスト.
	public UILabel[] LabelList = new UILabel[(int)LABEL_LIST_ID.MAX];

	// 位置を戻す用にLocalPositionを保存.
	public Transform CardDetailPanelParent;

	/// <summary>
	/// Root objects of the banner cells, in carousel order. Each is paired by index with its
	/// AdFrameBase child in mContainMatList, and both lists go to ScrollViewLoopCtrl.SetContains.
	/// Init destroys the roots listed here before it rebuilds the carousel.
	/// </summary>
	private List<GameObject> mContainBaseList = new List<GameObject>(); 
	private List<GameObject> mContainMatList = new List<GameObject>(); 

	// スクロールバー.
	public UIScrollBar ScrollBar;
	/// <summary>
	/// Captured from CardDetailPanelParent the first time Init finds it still at Vector3.zero. Each
	/// later Init moves the panel back to this position.
	/// </summary>
	private Vector3 mClipPanelPos;

	private bool bFlickMove = false;
	private float preValueX;

	// ポジション位置を指定.
	public Transform PagePositionParent;

	public GameObject FrameRateDefault;
	public GameObject FrameRateSpecial;

	public GameObject BtnGachaTicket;
	public GameObject BtnGachaTicketTimes;
	public GameObject BtnBuyJewel;
	public GameObject BtnGachaOnce;
	public GameObject BtnGachaTimes;
	public GameObject BtnGachaTicketOnly;

	public GameObject frameArrows;

	// 自動スクロールの時間.
	public float ScrollTime = 5.0f;

	// サムネイルアイコンの長さ.
	private int kThumbnailLength;

	public GameObject NewBieSprite;

	public Transform BannerListFrame;

	public int debugId;

	private GachaLinenapBase.MODE m_Mode;

	/// <summary>
	/// Banner index used for the title and pager on Init. It only changes in
	/// OnValueChangeScrollBar.
	/// </summary>
	private int kIndex;
	private int nextIndex;
	private int kSelectCardIndex;

	private List<MasterData.GachaCommercial> mGachaBannerList;
	private List<string> mGachaBannerTitleList;

	/// <summary>
	/// Seconds since the carousel last moved. Update resets it while the scroll view is working and
	/// after each automatic page turn.
	/// </summary>
	private float fScrollCount;
	/// <summary>
	/// True from OnClickCardDetail until Update sees that the detail panel has been destroyed.
	/// While it is set, auto-scroll is paused and further detail clicks are ignored.
	/// </summary>
	private bool bDetailDisp;

	private UISprite[] mPagePositionList;
	private TweenParam mScrollTween;
	private PagerFrame mPagerFrame;
	private List<GameObject> mThumbnailFrameList;
	private ScrollViewLoopCtrl mScrollView;
	private CardDetailDisp mCardDetailDisp;

	/// <summary>
	/// Scrollbar distance between neighbouring pages. OnValueChangeScrollBar and
	/// OnFinishedScrollTween both convert between scrollbar value and page index with it.
	/// </summary>
	private float fBetweenSize = 0.33f;

	/// <summary>
	/// Index into LabelList for each label slot. The numbers are array positions, so reordering
	/// them would remap labels unless the inspector array is reordered as well.
	/// </summary>
	private enum LABEL_LIST_ID
	{
		RATE_NORMAL_TEXT = 0,
		RATE_SPECIAL_DF_TEXT = 1,
		RATE_SPECIAL_SP_TEXT = 2,

		RARE_NUM_TOP = 3,

		TICKET_NUM_TEXT = 4,
		TICKET_NUM_BTN = 5,

		JEWEL_SHOP_TEXT = 6,

		JEWEL_ONCE_TEXT = 7,
		JEWEL_ONCE_BTN  = 8,
		JEWEL_TIMES_TEXT = 9,
		JEWEL_TIMES_BTN  = 10,

		TITLE_TEXT  = 11,

		RARE_TITLE_TOP = 12,

		TICKET_NAME_TEXT = 13,
		TICKETCOST_NAME_TEXT = 14,
		TICKET_TIMES_NAME_TEXT = 15,
		TICKETCOST_TIMES_NAME_TEXT = 16,
		JEWEL_ONCE_BALLON = 17,
		JEWEL_TIMES_BALLON = 18,
		JEWEL_TICKET_BALLON = 19,
		JEWEL_TICKET_TIMES_BALLON = 20,

		TICKET_TIMES_NUM_BTN = 21,

		JEWEL_ONCE_NAME_TEXT = 22,
		JEWEL_TIMES_NAME_TEXT = 23,

		TICKET_ONLY_TITLE_TOP = 24,
		TICKET_ONLY_NUM_TOP = 25,
		TICKET_ONLY_NUM_BTN = 26,
		TICKET_ONLY_COST_NAME_TEXT = 27,
		TICKET_ONLY_COST_NUM_TEXT = 28,
		JEWEL_TICKET_ONLY_BALLON = 29,

		MAX,
	};

	public enum MODE
	{
		FREE = 0,
		JEWEL = 1,
	};

	//============================
	// 
	// 初期化.
	// 
	//============================
	private void Awake()
	{
		// Awake reads ScrollBar here, so ScrollBar must be assigned in the inspector before the
		// object wakes.
		mScrollTween = Extensions.GetSafeComponent<TweenParam>(transform);

		preValueX = ScrollBar.value;
	}

	//============================
	// 
	// 初期化.
	// 
	//============================
	private void Start()
	{
	}

	public GachaLinenapBase.MODE mode { get { return m_Mode; } }

	public int DeckSelectIndex	{ get { return kIndex; } }
	public int CardSelectIndex	{ get { return kSelectCardIndex; } }

	//============================
	// 
	// 有効.
	// 
	//============================
	private void OnEnable()
	{
	}

	//============================
	// 
	// 初期化.
	// 
	//============================
	public void Init(GachaData _gachaData)
	{
		// Kept in the inherited field so that the Press handlers can send this same data to
		// mGachaMainInterface later.
		mGachaData = _gachaData;

		// Clears banner cells left by a previous Init. Destroying them here keeps repeated Init
		// calls from piling up cells under BannerListFrame.
		if (mContainBaseList != null)
		{
			for (int ii = 0; ii < mContainBaseList.Count; ++ii)
			{
				Destroy(mContainBaseList[ii]);
			}
		}

		if (mClipPanelPos == Vector3.zero)
		{
			mClipPanelPos = new Vector3(
				CardDetailPanelParent.localPosition.x, CardDetailPanelParent.localPosition.y, CardDetailPanelParent.localPosition.z);
		}
		// Returns the detail panel parent to its first recorded position each time the screen is
		// set up.
		CardDetailPanelParent.localPosition = new Vector3(mClipPanelPos.x, mClipPanelPos.y, mClipPanelPos.z);

		// Every optional frame and button starts hidden. The branches below then turn on only the
		// ones this gacha uses.
		FrameRateDefault.SetActive(false);
		FrameRateSpecial.SetActive(false);

		BtnGachaTicket.SetActive(false);
		BtnGachaTicketTimes.SetActive(false);
		BtnBuyJewel.SetActive(false);
		BtnGachaOnce.SetActive(false);
		BtnGachaTimes.SetActive(false);
		BannerListFrame.gameObject.SetActive(false);
		BtnGachaTicketOnly.SetActive(false);

		var ticketInfoData = new GachaData.TicketInfoData();
		// Fills ticketInfoData in place. Its name is written to the cost labels before the branch,
		// so both button layouts see it.
		bool isUseTicket = _gachaData.IsPossibleTicketGacha(ref ticketInfoData);

		LabelList[(int)LABEL_LIST_ID.TICKETCOST_NAME_TEXT].text = ticketInfoData.ticketName + ":";
		LabelList[(int)LABEL_LIST_ID.TICKETCOST_TIMES_NAME_TEXT].text = ticketInfoData.ticketName + ":";

		//============================
		//
		// ボタンの切り替え.
		//
		//============================

		// 通常チケットガチャの場合.
		if (_gachaData.isTicketOnlyGacha() || _gachaData.isTicketOnlyGachaTimes())
		{
			// Ticket-only gachas replace the jewel buttons with ticket buttons, and the top
			// counter shows tickets held instead of jewels.
			SetUpTicketButton(_gachaData, ticketInfoData.ticketId, ticketInfoData.ticketNum);
		}
		else
		{
			BtnGachaTicket.SetActive(false);
			BtnGachaTicketTimes.SetActive(false);
			BtnGachaTicketOnly.SetActive(false);

			// Ticket-only buttons are shown next to the jewel buttons only when
			// IsUseRareTicketOnly is set.
			SetUpTicketOnlyButton(_gachaData, ticketInfoData);

			// drawType is a bit set, so the single button, the multi button, or both can be shown.
			BtnGachaOnce.SetActive((_gachaData.drawType & GachaData.DRAWTYPE.ONCE) > 0);
			BtnGachaTimes.SetActive((_gachaData.drawType & GachaData.DRAWTYPE.TIMES) > 0);

			// 片方で券が入らないようにする.
			if (_gachaData.drawType == GachaData.DRAWTYPE.TIMES)
			{
				// When only the multi draw exists, its button takes the single button's slot so
				// that no gap is left.
				BtnGachaTimes.transform.position = BtnGachaOnce.transform.position;
			}
			else
			{
				// ポジション位置の調整.
				BtnGachaTimes.transform.position = BtnBuyJewel.transform.position;
			}

			// 該当の値.
			LabelList[(int)LABEL_LIST_ID.JEWEL_ONCE_TEXT].text = "1回";
			LabelList[(int)LABEL_LIST_ID.JEWEL_ONCE_BTN].text = _gachaData.costCP.ToString();

			LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_TEXT].text = "10回";
			// The default multi price is ten times the single price. For example, costCP 50 shows
			// 500.
			LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_BTN].text = (_gachaData.costCP * 10 ).ToString();

			LabelList[(int)LABEL_LIST_ID.JEWEL_ONCE_BTN].color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_BTN].color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			
			LabelList[(int)LABEL_LIST_ID.JEWEL_ONCE_NAME_TEXT].text		= _gachaData.GetJewelShortName();
			LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_NAME_TEXT].text	= _gachaData.GetJewelShortName();

			if (_gachaData.isSettingDataOnce())
			{
				// An override applies only when the setting has its own nonzero price that differs
				// from the base price. Its draw count and price then replace the defaults, and the
				// price turns yellow.
				if (_gachaData.settingDataOnce.costCP != 0
				    &&
				    _gachaData.settingDataOnce.costCP != _gachaData.costCP
				   )
				{
					LabelList[(int)LABEL_LIST_ID.JEWEL_ONCE_TEXT].text = _gachaData.settingDataOnce.drawCounts.ToString() + "回";
					LabelList[(int)LABEL_LIST_ID.JEWEL_ONCE_BTN].text = _gachaData.settingDataOnce.costCP.ToString();
					LabelList[(int)LABEL_LIST_ID.JEWEL_ONCE_BTN].color = new Color(1.0f, 0.925f, 0.1f, 1.0f);
				}
			}

			if (_gachaData.isSettingDataTimes())
			{
				// The multi override is checked against costCP times the setting's drawCounts. For
				// example, with costCP 50, drawCounts 10 and costCP 450 in the setting, 450
				// differs from 500, so "10回" and a yellow 450 are shown. PressJewelTimesGacha uses
				// the same test to choose the draw count it sends.
				if (_gachaData.settingDataTimes.costCP != 0
					&&
				    _gachaData.settingDataTimes.costCP != (_gachaData.costCP * _gachaData.settingDataTimes.drawCounts)
				   )
				{
					LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_TEXT].text = _gachaData.settingDataTimes.drawCounts.ToString() + "回";
					LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_BTN].text = _gachaData.settingDataTimes.costCP.ToString();
					LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_BTN].color = new Color(1.0f, 0.925f, 0.1f, 1.0f);
				}
			}
			LabelList[(int)LABEL_LIST_ID.RARE_NUM_TOP].text = _gachaData.GetJewelNum().ToString();
			LabelList[(int)LABEL_LIST_ID.RARE_TITLE_TOP].text = _gachaData.GetJewelName() + ":";
		}


		//============================
		// @@ レアリティ情報の更新 @@
		//============================
		if (_gachaData.specialRateList != null 
		    && _gachaData.specialRateList.Count > 0 
		    && _gachaData.specialRateList.FindIndex(item => item.rate != 0) < 0)
		{
			FrameRateDefault.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			FrameRateDefault.transform.parent.gameObject.SetActive(true);

			// With no special list only the default rates are shown. Otherwise both frames are
			// filled, and the special rates get the highlight color.
			if (_gachaData.specialRateList == null || _gachaData.specialRateList.Count <= 0)
			{
				FrameRateDefault.SetActive(true);

				SetRareLabel(FrameRateDefault.transform.FindChild("normal"), _gachaData.defaultRateList, false);
			}
			else
			{
				// 特別な場合の処理.
				FrameRateSpecial.SetActive(true);

				SetRareLabel(FrameRateSpecial.transform.FindChild("normal"), _gachaData.defaultRateList, false);
				SetRareLabel(FrameRateSpecial.transform.FindChild("special"), _gachaData.specialRateList, true);
			}

		}
		

		//============================
		// @@ ピックアップ情報の更新 @@
		//============================
		mGachaBannerList = Singleton<MasterStatus>.GetInstance().GetGachaCommercial(_gachaData.gachaID) ?? new List<MasterData.GachaCommercial>();

		if (mGachaBannerList != null && mGachaBannerList.Count != 0)
		{
			mGachaBannerTitleList = new List<string>();
			// One title per banner, chosen from the card's rarity. Rarities other than R, SR and
			// UR get an empty title, which keeps this list the same length as the banner list.
			foreach(var currentBanner in mGachaBannerList)
			{
				var cardData = Singleton<MasterStatus>.GetInstance().GetCardMst(currentBanner.card_mst_id);

				switch((CardData.RARITY)cardData.rarity)
				{
				case CardData.RARITY.R:
					mGachaBannerTitleList.Add("Ｒ");
					break;
				case CardData.RARITY.SR:
					mGachaBannerTitleList.Add("ＳＲ");
					break;
				case CardData.RARITY.UR:
					mGachaBannerTitleList.Add("ＵＲ");
					break;
				default:
					mGachaBannerTitleList.Add(string.Empty);
					break;
				}
				
			}

			mContainBaseList = new List<GameObject>();
			mContainMatList = new List<GameObject>();

			// Cells are laid out one cellWidth (546) apart. With exactly two banners, banner 0
			// goes to x=546 and banner 1 to x=0. AddCanScrollDummy then fills the negative side.
			for (int ii = 0; ii < mGachaBannerList.Count; ++ii)
			{
				GameObject pickupObj = (GameObject)Instantiate(GachaCardDetailPrefab);
				pickupObj.transform.parent = BannerListFrame;
				pickupObj.transform.localScale = Vector3.one;

				if (mGachaBannerList.Count == 2)
				{
					if (ii == 0)
					{
						pickupObj.transform.localPosition = new Vector3(546.0f, 0.0f, 0.0f);
					}
					else
					{
						pickupObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
					}
				}
				else
				{
					pickupObj.transform.localPosition = new Vector3(0.0f + (546.0f * ii), 0.0f, 0.0f);
				}

				// The index prefix before '_' is later parsed by OnClickCardDetail to find which
				// banner a detail button belongs to.
				pickupObj.transform.name = ii.ToString() + "_" + pickupObj.name;

				Transform bannerBaseFrame = pickupObj.transform.SafeFind("AdFrameBase");

				var tex = Extensions.GetSafeComponent<UITexture>(bannerBaseFrame.SafeFind("AdTex"));
				new TextureAssetCallBack(ref tex, mGachaBannerList[ii].img);

				// The detail button appears only for banners that reference a card, since a detail
				// needs a card_mst_id.
				if (mGachaBannerList[ii].card_mst_id > 0)
				{
					bannerBaseFrame.SafeFind("DetailBtn").gameObject.SetActive(true);
				}
				else
				{
					bannerBaseFrame.SafeFind("DetailBtn").gameObject.SetActive(false);
				}

                pickupObj.SetActive(true);

                mContainBaseList.Add(pickupObj);
				mContainMatList.Add(bannerBaseFrame.gameObject);
			}

			// 2つしかオブジェクトがなくて、スクロールができない場合はダミーを用意する.
			if (mGachaBannerList.Count == 2)
			{
				// Two banners alone cannot loop, so copies are appended, which gives the scroll
				// view four cells.
				AddCanScrollDummy();
			}

			fScrollCount = 0.0f;

			// 以前から所有していないとよばれないようにする.
			Destroy(Extensions.GetSafeComponent<ScrollViewLoopCtrl>(BannerListFrame));

			mScrollView = BannerListFrame.gameObject.AddComponent<ScrollViewLoopCtrl>();
			mScrollView.Init(0);
			mScrollView.movement = ScrollViewLoopCtrl.MOVEMENT.HORIZONTAL;
			mScrollView.startPosition = new Vector3(0.0f, 0.0f, 0.0f);
			mScrollView.cellWidth = 546.0f;
			mScrollView.momentumCut = 2.0f;
			mScrollView.isFlick = true;
			mScrollView.isDispObjectClip = false;
			mScrollView.SetMoveCallback(OnMoveScrollView);

			mScrollView.SetContains(mContainBaseList, mContainMatList);
			mScrollView.gameObject.SetActive(true);

			if (mPagerFrame != null)
			{
				// Removes the dots from the previous Init before the pager is set up again for the
				// new banner count.
				mPagerFrame.Delete();
			}

			mPagerFrame = PagerFramePrefab.GetComponent<PagerFrame>();
			mPagerFrame.Init(PagePositionParent, mGachaBannerList.Count);
			mPagerFrame.change(kIndex);

			// Title and status texture start at kIndex. After that, OnMoveScrollView updates them
			// on each page change.
			LabelList[(int)LABEL_LIST_ID.TITLE_TEXT].text = mGachaBannerTitleList[kIndex];

			// @ 新設定
			if (mGachaBannerList[kIndex].status_type == 0)
			{
				NewBieSprite.SetActive(false);
			}
			else
			{
				NewBieSprite.SetActive(true);

				string linePath = "gacha_lineup_status_" + mGachaBannerList[kIndex].status_type.ToString();

				var tex = NewBieSprite.GetComponent<UITexture>();
				new TextureAssetCallBack(ref tex, linePath);
			}
		}

		// 表示が1個の場合は動けなくする.
		if (mGachaBannerList.ToArray().Length == 1)
		{
			BannerListFrame.transform.GetComponent<UIScrollView>().enabled = false;
			frameArrows.SetActive(false);
		}
		else
		{
			BannerListFrame.transform.GetComponent<UIScrollView>().enabled = true;
			frameArrows.SetActive(true);
		}

		// 行間管理.
		BtnGachaOnce.transform.FindChild("balloon").gameObject.SetActive(false);
		BtnGachaTimes.transform.FindChild("balloon").gameObject.SetActive(false);
		BtnGachaTicket.transform.FindChild("balloon").gameObject.SetActive(false);
		BtnGachaTicketTimes.transform.FindChild("balloon").gameObject.SetActive(false);

		if (_gachaData.isSettingDataOnce())
		{
			if (_gachaData.settingDataOnce.message != null)
			{
				BtnGachaOnce.transform.FindChild("balloon").gameObject.SetActive(true);
				LabelList[(int)LABEL_LIST_ID.JEWEL_ONCE_BALLON].text = _gachaData.settingDataOnce.message;
			}
			if (_gachaData.settingDataOnce.ticketMessage != null)
			{
				BtnGachaTicket.transform.FindChild("balloon").gameObject.SetActive(true);
				LabelList[(int)LABEL_LIST_ID.JEWEL_TICKET_BALLON].text = _gachaData.settingDataOnce.ticketMessage;
			}
		}

		if (_gachaData.isSettingDataTimes())
		{
			if (_gachaData.settingDataTimes.message != null)
			{
				BtnGachaTimes.transform.FindChild("balloon").gameObject.SetActive(true);
				LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_BALLON].text = _gachaData.settingDataTimes.message;
			}
			if (_gachaData.settingDataTimes.ticketMessage != null)
			{
				BtnGachaTicketTimes.transform.FindChild("balloon").gameObject.SetActive(true);
				LabelList[(int)LABEL_LIST_ID.JEWEL_TICKET_TIMES_BALLON].text = _gachaData.settingDataTimes.ticketMessage;
			}
		}

		// チケットガチャ用の行間管理.
		BtnGachaTicketOnly.transform.FindChild("btnTicketOnly/balloon").gameObject.SetActive(false);

		// An empty ticket message counts as missing here, unlike the other balloons, which only
		// test for null.
		if (!string.IsNullOrEmpty(ticketInfoData.ticketMessage))
		{
			LabelList[(int)LABEL_LIST_ID.JEWEL_TICKET_ONLY_BALLON].text = ticketInfoData.ticketMessage;
			BtnGachaTicketOnly.transform.FindChild("btnTicketOnly/balloon").gameObject.SetActive(true);
		}
	}

	//============================
	// 
	// ボタンの入れ替え.
	// 
	//============================
	private void SetUpTicketButton(GachaData _gachaData, int _ticketId, int _ticketNum)
	{
		BtnGachaOnce.SetActive(false);
		BtnBuyJewel.SetActive(false);
		BtnGachaTimes.SetActive(false);
		BtnGachaTicketOnly.SetActive(false);

		// The single ticket button appears for a special ticket gacha. Without one, it appears
		// only when no single setting exists, no special multi ticket draw exists, and at least
		// one ticket is held.
		if (_gachaData.isSpecialTicketGacha() || (!_gachaData.isSettingDataOnce() && !_gachaData.isSpecialTicketGachaTimes() && _ticketNum > 0))
		{
			BtnGachaTicket.SetActive(true);
		}
		else
		{
			BtnGachaTicket.SetActive(false);
		}

		BtnGachaTicketTimes.SetActive(_gachaData.isSpecialTicketGachaTimes());

		// 片方で券が入らないようにする.
		if (!BtnGachaTicket.activeSelf)
		{
			// When the single ticket button is hidden, the multi ticket button takes the single
			// draw slot. Otherwise it sits in the jewel shop slot.
			BtnGachaTicketTimes.transform.position = BtnGachaOnce.transform.position;
		}
		else
		{
			// ポジション位置の調整.
			BtnGachaTicketTimes.transform.position = BtnBuyJewel.transform.position;
		}

		// アイコン画像の変更.
		UITexture imgTicket = BtnGachaTicket.transform.FindChild("frame/img").GetComponent<UITexture>();
		// The texture is cleared before the load starts, so the old icon is not shown while the
		// new one loads.
		imgTicket.mainTexture = null;
		new TextureAssetCallBack(ref imgTicket, "item_i_" + _ticketId);

		UITexture imgTicketTimes = BtnGachaTicketTimes.transform.FindChild("frame/img").GetComponent<UITexture>();
		imgTicketTimes.mainTexture = null;
		new TextureAssetCallBack(ref imgTicketTimes, "item_i_" + _ticketId);

		// 該当の値.
		LabelList[(int)LABEL_LIST_ID.TICKET_NUM_BTN].text = "1";
		// Defaults are 1 ticket for one draw and 10 tickets for ten draws. A nonzero costTicket or
		// drawCounts in the matching setting replaces each value.
		LabelList[(int)LABEL_LIST_ID.TICKET_TIMES_NUM_BTN].text = "10";

		LabelList[(int)LABEL_LIST_ID.TICKET_NAME_TEXT].text = "1回";
		LabelList[(int)LABEL_LIST_ID.TICKET_TIMES_NAME_TEXT].text = "10回";

		if (_gachaData.isSettingDataOnce() && _gachaData.settingDataOnce.costTicket != 0)
		{
			LabelList[(int)LABEL_LIST_ID.TICKET_NUM_BTN].text = _gachaData.settingDataOnce.costTicket.ToString();
		}

		if (_gachaData.isSettingDataTimes() && _gachaData.settingDataTimes.costTicket != 0)
		{
			LabelList[(int)LABEL_LIST_ID.TICKET_TIMES_NUM_BTN].text = _gachaData.settingDataTimes.costTicket.ToString();
		}

		if (_gachaData.isSettingDataOnce() && _gachaData.settingDataOnce.drawCounts != 0)
		{
			LabelList[(int)LABEL_LIST_ID.TICKET_NAME_TEXT].text = _gachaData.settingDataOnce.drawCounts.ToString() + "回";
		}

		if (_gachaData.isSettingDataTimes() && _gachaData.settingDataTimes.drawCounts != 0)
		{
			LabelList[(int)LABEL_LIST_ID.TICKET_TIMES_NAME_TEXT].text = _gachaData.settingDataTimes.drawCounts.ToString() + "回";
		}

		// In ticket mode the top counter shows tickets held, replacing the jewel count that the
		// other branch would write.
		LabelList[(int)LABEL_LIST_ID.RARE_NUM_TOP].text = _ticketNum.ToString();
		LabelList[(int)LABEL_LIST_ID.RARE_TITLE_TOP].text = "所持チケット：";
	}

	//============================
	// 
	// チケットガチャ専用の処理.
	// 
	//============================
	private void SetUpTicketOnlyButton(GachaData _gachaData, GachaData.TicketInfoData _ticketInfoData)
	{
		// Does nothing unless the gacha allows drawing with the rare ticket alone, so the button
		// stays hidden from Init's earlier reset.
		if (_gachaData != null && _gachaData.IsUseRareTicketOnly)
		{
			BtnGachaTicketOnly.SetActive(true);

			UITexture imgTicket = BtnGachaTicketOnly.transform.FindChild("btnTicketOnly/frame/img").GetComponent<UITexture>();
			imgTicket.mainTexture = null;
			new TextureAssetCallBack(ref imgTicket, "item_i_" + _ticketInfoData.ticketId);

			// The cost name label is cleared, and the ticket cost amount goes on its own label.
			LabelList[(int)LABEL_LIST_ID.TICKET_ONLY_NUM_BTN].text = "1回";
			LabelList[(int)LABEL_LIST_ID.TICKET_ONLY_TITLE_TOP].text = _ticketInfoData.ticketName + ":";
			LabelList[(int)LABEL_LIST_ID.TICKET_ONLY_COST_NAME_TEXT].text = string.Empty;
			LabelList[(int)LABEL_LIST_ID.TICKET_ONLY_NUM_TOP].text = _ticketInfoData.ticketNum.ToString();
			LabelList[(int)LABEL_LIST_ID.TICKET_ONLY_COST_NUM_TEXT].text = _ticketInfoData.ticketCost.ToString();
		}
	}

	//============================
	// 
	// 文字の書き換え.
	// 
	//============================
	void SetRareLabel(Transform tr, List<GachaData.RateData> glist, bool isSpecial)
	{
		// Writes one colored line per rarity into the labelRate child of tr. Each line shows that
		// rarity's share of the summed rates as a percentage.
		UILabel rateLabel = tr.FindChild("labelRate").GetComponent<UILabel>();

		// Indexed by each RateData's rarity value, so those values must be 0 to 4. Slots 4, 3, 2
		// and 1 are printed as UR, SR, R and N.
		float[] URSSR = new float[5];
		float total = 0;

		foreach (GachaData.RateData grate in glist)
		{
			total += grate.rate;
		}
		// Shares are normalised against the total, so the rates need not add up to 100. For
		// example, rates 1, 9 and 40 give 2.0%, 18.0% and 80.0%.
		foreach (GachaData.RateData grate in glist)
		{
			URSSR[(int)grate.rarity] += grate.rate / total * 100.0f;
		}

		string colorStr = isSpecial ? Utility.ColorParameterUpStr : Utility.ColorDefaultTextStr;
		string text = string.Empty;
		text += colorStr + "ＵＲ：" + Rate2String(URSSR[4], colorStr) + "%" + "\n";
		text += colorStr + "ＳＲ：" + Rate2String(URSSR[3], colorStr) + "%" + "\n";
		text += colorStr + "\u3000Ｒ：" + Rate2String(URSSR[2], colorStr) + "%";

		// The N line is added only when N has a nonzero share. UR, SR and R are always printed,
		// even at 0.0%.
		if( URSSR[1] != 0)
		{
			text += "\n";
			text += colorStr + "\u3000Ｎ：" + Rate2String(URSSR[1],colorStr) + "%";
		}
		rateLabel.text = text;
	}

	string Rate2String(float rate,string baseColorStr)
	{
		// Pads the number to three integer digits with a padding '0' wrapped in a color tag, then
		// switches back to baseColorStr for the value. For example, 5.0 gets two pads before
		// "5.0", 12.5 gets one, and 100.0 gets none.
		string ret = "";
		if (rate < 10.0f)
		{
			ret += "[00000000]0";
		}
		if (rate < 100.0f)
		{
			ret += "[00000000]0";
		}

		ret += baseColorStr + rate.ToString("F1");

		return ret;
	}
	enum RARITY
	{
		UR,
		SR,
		MAX,
	};

	//============================
	// 
	// 更新処理.
	// 
	//============================
	private void Update()
	{
		// While a detail panel is shown, nothing else runs. Once the panel object reads as null,
		// meaning it has been destroyed, the flag clears and auto-scroll resumes on the next
		// frame.
		if (bDetailDisp)
		{
			if (mCardDetailDisp == null)
			{
				bDetailDisp = false;
				return;
			}
			return;
		}

		// 一枚しか表示されていない場合はスクロールを作動させない.
		if (mGachaBannerList.Count >= 2)
		{
			// 現在スクロール中の場合は動作させない.
			if (mScrollView.IsWorking())
			{
				// Any scroll in progress, manual or automatic, restarts the idle timer. An
				// automatic turn therefore comes only after a full ScrollTime with no movement.
				fScrollCount = 0.0f;

				return;
			}

			fScrollCount += Time.deltaTime;
			if (fScrollCount >= ScrollTime)
			{
				mScrollView.PageScrollNext();

				fScrollCount = 0.0f;
			}
		}
	}

	//============================
	// 
	// オブジェクトが２個の時は足りない所にダミーを足す.
	// 
	//============================
	private void AddCanScrollDummy()
	{
		// Appends one copy of each banner at negative x. With two banners, the copies go to -546
		// and -1092 and are named "2_" and "3_". OnClickCardDetail and OnMoveScrollView map them
		// back to banners 0 and 1 with modulo.
		for (int ii = 0; ii < mGachaBannerList.Count; ++ii)
		{
			GameObject pickupObj = (GameObject)Instantiate(GachaCardDetailPrefab);
			pickupObj.transform.parent = BannerListFrame;
			pickupObj.transform.localScale = Vector3.one;

			pickupObj.transform.localPosition = new Vector3(0.0f + (546.0f * (-1) * (ii + 1)), 0.0f, 0.0f);

			pickupObj.transform.name = (ii + 2).ToString() + "_" + pickupObj.name;

			Transform bannerBaseFrame = pickupObj.transform.SafeFind("AdFrameBase");

			var tex = Extensions.GetSafeComponent<UITexture>(bannerBaseFrame.SafeFind("AdTex"));
			new TextureAssetCallBack(ref tex, mGachaBannerList[ii].img);

			if (mGachaBannerList[ii].card_mst_id > 0)
			{
				bannerBaseFrame.SafeFind("DetailBtn").gameObject.SetActive(true);
			}
			else
			{
				bannerBaseFrame.SafeFind("DetailBtn").gameObject.SetActive(false);
			}

            pickupObj.SetActive(true);

            mContainBaseList.Add(pickupObj);
			mContainMatList.Add(bannerBaseFrame.gameObject);
		}
	}

	//============================
	// 
	// スクロールバーの値が変わった時.
	// 
	//============================
	public void OnValueChangeScrollBar()
	{
		// With one thumbnail or none there is no other page to switch to, so the value is ignored.
		if (kThumbnailLength <= 1)
		{
			return;
		}

		var _index = kIndex;

		var half = fBetweenSize * 0.5f;
		// Adding half a step rounds to the nearest page. For example, value 0.5 gives
		// (0.5+0.165)/0.33 ≈ 2.02, which becomes index 2, then clamps into [0,
		// kThumbnailLength-1].
		kIndex = (int)Mathf.Clamp((ScrollBar.value + half) / fBetweenSize, 0, kThumbnailLength - 1);

		bFlickMove = false;

		// Pager and title are updated only when the page index actually changes.
		if (_index != kIndex)
		{
			mPagerFrame.change(kIndex);

			LabelList[(int)LABEL_LIST_ID.TITLE_TEXT].text = mGachaBannerTitleList[kIndex];
		}
	}

	//============================
	// 
	// スクロールが終わった時.
	// 
	//============================
	public void OnFinishedScrollTween()
	{
		// Snaps the scrollbar exactly onto page nextIndex and records that value as the new
		// baseline in preValueX.
		ScrollBar.value = nextIndex * fBetweenSize;
		preValueX = ScrollBar.value;

		bFlickMove = false;
	}

	//============================
	// 
	// 左ボタン.
	// 
	//============================
	public void PressArrowLeft()
	{
		Debug.Log("PressOpenDeckChangeLeft");

		// Paging is left to the loop controller, and OnMoveScrollView updates the pager and title
		// afterwards.
		mScrollView.OnClickPageScrollBack();

	}

	//============================
	// 
	// 右ボタン
	// 
	//============================
	public void PressArrowRight()
	{
		Debug.Log("PressOpenDeckChangeRight");

		mScrollView.OnClickPageScrollNext();
	}

	//============================
	// 
	// スクロールが終わった後に呼ばれる.
	// 
	//============================
	public void OnMoveScrollView()
	{
		// Page numbers keep counting across loop cells and dummies, so modulo maps them back to
		// banner indices. For example, page 3 with two banners gives 1.
		var pageNoAmari = mScrollView.GetPageNo() % mGachaBannerList.Count;

		mPagerFrame.change(pageNoAmari);

		LabelList[(int)LABEL_LIST_ID.TITLE_TEXT].text = mGachaBannerTitleList[pageNoAmari];

		// @ 新設定
		if (mGachaBannerList[pageNoAmari].status_type == 0)
		{
			NewBieSprite.SetActive(false);
		}
		else
		{
			NewBieSprite.SetActive(true);

			string linePath = "gacha_lineup_status_" + mGachaBannerList[pageNoAmari].status_type.ToString();

			var tex = NewBieSprite.GetComponent<UITexture>();
			new TextureAssetCallBack(ref tex, linePath);
		}
	}

	//============================
	// 
	// カード詳細を開く.
	// 
	//============================
	public void OnClickCardDetail()
	{
		if (bDetailDisp)
		{
			return;
		}

		// The banner index is read from the name prefix of the tweener's grandparent cell. For
		// example, "3_..." with two banners gives 3 % 2 = 1, so a dummy opens its original card.
		var parentName = UITweener.current.transform.parent.parent.name;
		int detailIndex = int.Parse(parentName.Split('_')[0]) % mGachaBannerList.Count;
		var mCardId = mGachaBannerList[detailIndex].card_mst_id;

		// Looks up the picture-book entry for the card in the user's data, and that entry is what
		// the detail panel displays.
		var cardData = Singleton<UserStatus>.GetInstance().GetCardPictorial(mCardId);

		// 特集でピックアッブしたカードをセットする.
		GameObject mCardDetailPanel = (GameObject)Instantiate(CardDetailPanelPrefab);
		// The detail panel is parented to this object. Update watches the mCardDetailDisp
		// reference to tell when the panel has been closed.
		mCardDetailPanel.transform.parent = transform;

		// カード詳細オブジェクトの取得.
		mCardDetailDisp = mCardDetailPanel.GetComponent<CardDetailDisp>();

		// 初期化処理(引数はカードの表示タイプ).
		mCardDetailDisp.Init(CardDetailDisp.DetailType.DEFAULT);

		// 初期化をする.
		mCardDetailDisp.Setting(cardData);

		var btn = mCardDetailDisp.GetCardFrameButton();
		if (btn != null)
		{
			// Removing the card frame's click and long-press handlers leaves the detail view
			// display-only.
			btn.onClick.Clear();
			btn.onLongPress.Clear();
		}

		// Setting this flag pauses auto-scroll and blocks a second detail panel until the current
		// one is destroyed.
		bDetailDisp = true;
	}

	//============================
	// 
	//	ガチャボタンを押したとき１日一回無料ガチャを引く処理.
	// 
	//============================
	public void PressFreeDailyGacha()
	{
		Debug.Log("PressFreeDailyGacha");

		// Sends the FREE type with one draw and no ticket.
		mGachaMainInterface.OnPressGachaSelect(GachaData.TYPE.FREE, mGachaData, 1, false);
	}

	//============================
	// 
	//	ガチャボタンを押したとき１回引く処理.
	//	
	// 
	//============================
	public void PressFreeOnceGacha()
	{
		Debug.Log("PressFreeOnceGacha");

		mGachaMainInterface.OnPressGachaSelect(GachaData.TYPE.FREE, mGachaData, 1, false);
	}

	//============================
	// 
	//	ガチャボタンを押したとき１０回引く処理.
	// 
	//============================
	public void PressFreeTimesGacha()
	{
		Debug.Log("PressFreeTimesGacha");

		// Sends the FREE type with ten draws and no ticket.
		mGachaMainInterface.OnPressGachaSelect(GachaData.TYPE.FREE, mGachaData, 10, false);
	}

	//============================
	// 
	//	チケットを使用したボタンを押したときの処理.
	// 
	//============================
	public void PressTicketGacha()
	{
		Debug.Log("PressTicketGacha");

		// Ticket draws use the JEWEL type with the ticket flag set. This one sends a single draw.
		mGachaMainInterface.OnPressGachaSelect(GachaData.TYPE.JEWEL, mGachaData, 1, true);
	}

	// チケットで複数回引く処理.
	public void PressTicketTimesGacha()
	{
		Debug.Log("PressTicketGacha");

		var drawCount = 10;
		// A special multi-ticket draw uses its set draw count when nonzero, as the button label does.
		// Otherwise 10 draws are sent.
		if (mGachaData.isSpecialTicketGachaTimes() && mGachaData.settingDataTimes.drawCounts != 0)
		{
			drawCount = mGachaData.settingDataTimes.drawCounts;
		}

		mGachaMainInterface.OnPressGachaSelect(GachaData.TYPE.JEWEL, mGachaData, drawCount, true);
	}

	// ジュエルで1回引く処理.
	public void PressJewelOnceGacha()
	{
		Debug.Log("PressJewelOnceGacha");
		// Sends a single jewel draw, whatever price override the label may show.
		mGachaMainInterface.OnPressGachaSelect(GachaData.TYPE.JEWEL, mGachaData, 1, false);
	}

	// ジュエルで複数回引く処理.
	public void PressJewelTimesGacha()
	{
		Debug.Log("PressJewelTimesGacha");

		var drawCount = 10;
		// A multi-draw setting's count is sent only where the button label shows it: when the setting
		// has its own price, one that differs from the plain total.
		if (mGachaData.isSettingDataTimes() && mGachaData.settingDataTimes.costCP != 0 && mGachaData.settingDataTimes.costCP != (mGachaData.costCP * mGachaData.settingDataTimes.drawCounts))
		{
			drawCount = mGachaData.settingDataTimes.drawCounts;
		}
		mGachaMainInterface.OnPressGachaSelect(GachaData.TYPE.JEWEL, mGachaData, drawCount, false);
	}

	public void PressGoodsShop()
	{
		Debug.Log("PressGoodsShop");
	}

	//============================
	// 
	//	詳細リストを表示する処理.
	// 
	//============================
	public void PressDetailList()
	{
		Debug.Log("PressDetailList");

		// Leaves this view by switching the controller to its detail list mode.
		controller.Mode = GachaMainController.MODE.DETAIL_LIST;
	}

	public void PressSCTL()
	{
		Debug.Log("PressSCTL");
	}
}
