/*
 * Builds one gacha lineup screen from a GachaData. It picks the draw buttons (ticket-based or
 * jewel-based), fills their count and cost labels and the rarity rate text, and lays out a looping
 * horizontal carousel from the gacha's commercial master entries. Init must run first: it stores
 * the data in mGachaData and fills mGachaBannerList, mGachaBannerTitleList, mScrollView and
 * mPagerFrame, which Update, OnMoveScrollView and OnClickCardDetail then read. Update pages the
 * carousel after ScrollTime idle seconds unless a card detail panel is open. The Press handlers
 * pass the draw type, data, draw count and a ticket flag to
 * mGachaMainInterface.OnPressGachaSelect.
 */
using System.Collections.Generic;
using UnityEngine;

public class GachaLinenapBaseV2 : GachaBase
{
	/// <summary>
	/// Each value is an index into LabelList, so the serialized order of that array must follow
	/// this enum; inserting an entry shifts every later index.
	/// </summary>
	private enum LABEL_LIST_ID {
		/// <summary>下段：通常時レアリティ割合</summary>
		RATE_NORMAL_TEXT = 0,
		/// <summary>下段：スペシャルガチャ開催時デフォルト割合文言</summary>
		RATE_SPECIAL_DF_TEXT,
		/// <summary>下段：スペシャルガチャ開催時スペシャル割合文言</summary>
		RATE_SPECIAL_SP_TEXT,

		/// <summary>[描画要素] 上段左上,所持数表面させる文字</summary>
		RARE_NUM_TOP,
		/// <summary>[描画要素] 上段左下,所持数を表示させる文字</summary>
		TICKET_NUM_TEXT,
		/// <summary>[描画要素] 上段左下,所持数を表示させる数字</summary>
		TICKET_NUM_BTN,

		/// <summary>[描画要素] 下段左右,ジュエルショップ ボタン</summary>
		JEWEL_SHOP_TEXT,
		/// <summary>[描画要素] 下段左,回数表示</summary>
		JEWEL_ONCE_TEXT,
		/// <summary>[描画要素] 下段左,必要コスト表示</summary>
		JEWEL_ONCE_BTN,
		/// <summary>[描画要素] 下段右,回数表示</summary>
		JEWEL_TIMES_TEXT,
		/// <summary>[描画要素] 下段右,必要コスト表示</summary>
		JEWEL_TIMES_BTN,

		/// <summary>[描画要素] タイトル</summary>
		TITLE_TEXT,
		/// <summary>[描画要素] 下段左上 レアリティ表面につい</summary>
		RARE_TITLE_TOP,
		/// <summary>[描画要素] 必要チケット :</summary>
		TICKET_NAME_TEXT,
		/// <summary>[描画要素] チケット コスト名（Ｘ５）</summary>
		TICKETCOST_NAME_TEXT,
		/// <summary>[描画要素] フリー 必要チケット :</summary>
		TICKET_TIMES_NAME_TEXT,
		/// <summary>[描画要素] フリー チケット コスト名（Ｘ５）</summary>
		TICKETCOST_TIMES_NAME_TEXT,
		/// <summary>[描画要素] 下段左,備考 吹き出し</summary>
		JEWEL_ONCE_BALLON,
		/// <summary>[描画要素] 下段右,備考 吹き出し</summary>
		JEWEL_TIMES_BALLON,
		/// <summary>[描画要素] 下段左 上,備考 吹き出し</summary>
		JEWEL_TICKET_BALLON,
		/// <summary>[描画要素] 下段右 上,備考 吹き出し</summary>
		JEWEL_TICKET_TIMES_BALLON,

		/// <summary>[追加要素]下段回数表示 右</summary>
		TICKET_TIMES_NUM_BTN,

		/// <summary>[描画要素] ジュエル 必要チケット :</summary>
		JEWEL_ONCE_NAME_TEXT,
		/// <summary>[描画要素] 下段右,ジュエル コスト名（Ｘ５）</summary>
		JEWEL_TIMES_NAME_TEXT,

		/// <summary>[描画要素] 下段左右,レアチケットガン</summary>
		TICKET_ONLY_TITLE_TOP,
		/// <summary>[描画要素] 下段左右,チケット所持数 数</summary>
		TICKET_ONLY_NUM_TOP,
		/// <summary>[描画要素] 下段左右,所持数数 ボタン</summary>
		TICKET_ONLY_NUM_BTN,
		/// <summary>[描画要素] 下段左右,コスト名</summary>
		TICKET_ONLY_COST_NAME_TEXT,
		/// <summary>[描画要素] 下段左右,コスト</summary>
		TICKET_ONLY_COST_NUM_TEXT,

		/// <summary>[描画要素] ガチャチケットのみ使用可能備考 吹き出し</summary>
		JEWEL_TICKET_ONLY_BALLON,

		/// <summary>
		/// Used only as the length of LabelList, so it must stay last.
		/// </summary>
		MAX
	}

	public enum MODE {
		FREE = 0,	//無料ガチャ
		JEWEL,		//有料ガチャ
	}

	private enum RARITY {
		UR = 0,
		SR,
		MAX
	}

	/// <summary>
	/// Banner cell width; with the 50-unit gap added it gives the 546-unit step used for banner
	/// positions and for the scroll view's cellWidth.
	/// </summary>
	private const int DECK_FRAME_SIZE_WIDTH = 496;

	private const float DECK_FLICK_MOVE_TERMS_VALUE = 0.004f;
	private const float DECK_DONOT_MOVE_TERMS_VALUE = 0.002f;

	public GachaMainController controller = null;
	public GameObject CardDetailPanelPrefab = null;
	public GameObject GachaCardDetailPrefab = null;
	public GameObject PagerFramePrefab = null;
	public Transform CardDetailPanelParent = null;
	public UIScrollBar ScrollBar = null;

	public Transform PagePositionParent = null;

	/// <summary>下段：通常時レアリティ割合親オブジェクト</summary>
	public GameObject FrameRateDefault = null;
	/// <summary>下段：スペシャルガチャ開催時レアリティ割合親オブジェクト</summary>
	public GameObject FrameRateSpecial = null;

	/// <summary>下段左：チケットガチャ1回ボタン</summary>
	public GameObject BtnGachaTicket = null;
	/// <summary>下段右：チケットガチャ10回ボタン</summary>
	public GameObject BtnGachaTicketTimes = null;

	/// <summary>下段左右：ジュエルショップボタン</summary>
	public GameObject BtnBuyJewel = null;

	/// <summary>下段左：ガチャ1回ボタン</summary>
	public GameObject BtnGachaOnce = null;
	/// <summary>下段右：ガチャ10回ボタン</summary>
	public GameObject BtnGachaTimes = null;
	/// <summary>矢印</summary>
	public GameObject frameArrows = null;

	/// <summary>下段左右：ガチャチケットのみ使用出来るガチャのチケット回数ボタン</summary>
	public GameObject BtnGachaTicketOnly = null;

	public GameObject NewBieSprite = null;

	/// <summary>
	/// Sized by LABEL_LIST_ID.MAX and read only through those enum indices.
	/// </summary>
	public UILabel[] LabelList = new UILabel[(int)LABEL_LIST_ID.MAX];

	public Transform BannerListFrame = null;

	/// <summary>
	/// Banner root instances, in the order handed to ScrollViewLoopCtrl; Init destroys them before
	/// rebuilding.
	/// </summary>
	private List<GameObject> mContainBaseList = new List<GameObject>();
	/// <summary>
	/// The "AdFrameBase" child of each banner, kept at the same index as its root in
	/// mContainBaseList.
	/// </summary>
	private List<GameObject> mContainMatList = new List<GameObject>();
	/// <summary>
	/// Commercial entries for the current gacha; mGachaBannerTitleList holds one title per entry at
	/// the same index.
	/// </summary>
	List<MasterData.GachaCommercial> mGachaBannerList = null;
	List<string> mGachaBannerTitleList = null;
	/// <summary>
	/// Seconds since the last automatic page turn, compared against ScrollTime in Update.
	/// </summary>
	float fScrollCount = 0;
	public float ScrollTime = 5.0f;

	private MODE m_Mode = MODE.FREE;
	public MODE mode {
		get { return m_Mode; }
	}

	public  int debugId = 0;
	bool bDetailDisp = false;
	/// <summary>
	/// Scroll bar value per thumbnail. OnValueChangeScrollBar adds half of it before dividing, so
	/// the index rounds to the nearest one: value 0.5 gives (0.5 + 0.165) / 0.33 = 2.01, which is
	/// index 2.
	/// </summary>
	float fBetweenSize = 0.33f;
	Vector3 mClipPanelPos = Vector3.zero;

	UISprite[] mPagePositionList = null;
	TweenParam mScrollTween = null;
	PagerFrame mPagerFrame = null;
	bool bFlickMove = false;
	float preValueX;
	List<GameObject> mThumbnailFrameList = null;
	int kThumbnailLength;
	/// <summary>
	/// Starts at 0; Init uses it to pick the banner whose title and status image are shown first.
	/// </summary>
	int kIndex = 0;
	int nextIndex = 0;
	int kSelectCardIndex = -1;

	public int DeckSelectIndex {
		get { return kIndex; }
	}

	public int CardSelectIndex {
		get { return kSelectCardIndex; }
	}

	private ScrollViewLoopCtrl mScrollView = null;

	private CardDetailDisp mCardDetailDisp = null;

	/// <summary>
	/// Caches the tween and the starting scroll bar value, so ScrollBar must be assigned in the
	/// inspector before the object wakes.
	/// </summary>
	void Awake()
	{
		mScrollTween = transform.GetSafeComponent<TweenParam>();
		preValueX = ScrollBar.value;
	}

	// Use this for initialization
	void Start () {
	}

	void OnEnable ()
	{
	}

	/// <summary>
	/// Can be called again for another gacha: old banners are destroyed, every button is hidden,
	/// and only the ones this data allows are shown again.
	/// </summary>
	public void Init(GachaData _gachaData)
	{
		mGachaData = _gachaData;
		if (this.mContainBaseList != null)
		{
			for(int i = 0; i < this.mContainBaseList.Count; i++)
			{
				Destroy(this.mContainBaseList[i]);
			}
		}

		// Vector3.zero marks "not captured yet", so the panel's first position is stored once and
		// each later Init moves the panel back to it.
		if (this.mClipPanelPos == Vector3.zero)
		{
			this.mClipPanelPos = new Vector3(CardDetailPanelParent.localPosition.x,CardDetailPanelParent.localPosition.y,CardDetailPanelParent.localPosition.z);
		}

		CardDetailPanelParent.localPosition = new Vector3(mClipPanelPos.x,mClipPanelPos.y,mClipPanelPos.z);

		//下側のパーツ非表示
		FrameRateDefault.SetActive(false);
		FrameRateSpecial.SetActive(false);

		BtnGachaTicket.SetActive(false);
		BtnGachaTicketTimes.SetActive(false);

		BtnBuyJewel.SetActive(false);

		BtnGachaOnce.SetActive(false);
		BtnGachaTimes.SetActive(false);

		BannerListFrame.gameObject.SetActive(false);

		BtnGachaTicketOnly.SetActive(false);

		// Filled by ref with the ticket name, id, held count, cost and message used by both button
		// branches and the balloon at the end.
		GachaData.TicketInfoData ticketInfoData = new GachaData.TicketInfoData();
		_gachaData.IsPossibleTicketGacha(ref ticketInfoData);

		LabelList[(int)LABEL_LIST_ID.TICKETCOST_NAME_TEXT].text = ticketInfoData.ticketName + ":";	//レアガチャチケット名
		LabelList[(int)LABEL_LIST_ID.TICKETCOST_TIMES_NAME_TEXT].text = ticketInfoData.ticketName + ":";

		// Gachas drawn only with tickets get ticket buttons; all others get jewel buttons plus the
		// rare-ticket-only button where it applies.
		if(_gachaData.isTicketOnlyGacha() || _gachaData.isTicketOnlyGachaTimes())
		{
			SetUpTicketButton(_gachaData,ticketInfoData.ticketId,ticketInfoData.ticketNum);
		}
		else
		{
			BtnGachaTicket.gameObject.SetActive(false);
			BtnGachaTicketTimes.gameObject.SetActive(false);

			BtnGachaTicketOnly.gameObject.SetActive(false);

			SetUpTicketOnlyButton(_gachaData, ticketInfoData);

			// drawType is a bit set, so the single-draw and multi-draw buttons can each appear
			// independently.
			BtnGachaOnce.SetActive((_gachaData.drawType & GachaData.DRAWTYPE.ONCE) > 0);
			BtnGachaTimes.SetActive((_gachaData.drawType & GachaData.DRAWTYPE.TIMES) > 0);

			// When only the multi draw exists, its button takes the single-draw slot; otherwise it
			// sits where the hidden BtnBuyJewel is.
			if(_gachaData.drawType == GachaData.DRAWTYPE.TIMES)
			{
				BtnGachaTimes.transform.position = BtnGachaOnce.transform.position;
			}
			else
			{
				BtnGachaTimes.transform.position = BtnBuyJewel.transform.position;
			}

			// Defaults are one draw for costCP and ten draws for ten times that; with costCP 50
			// the labels read "1回 50" and "10回 500".
			LabelList[(int)LABEL_LIST_ID.JEWEL_ONCE_TEXT].text = "1回";
			LabelList[(int)LABEL_LIST_ID.JEWEL_ONCE_BTN].text = _gachaData.costCP.ToString();
			LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_TEXT].text = "10回";
			LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_BTN].text = (_gachaData.costCP * 10).ToString();
			LabelList[(int)LABEL_LIST_ID.JEWEL_ONCE_BTN].color = new Color(1.0f,1.0f,1.0f,1.0f);
			LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_BTN].color = new Color(1.0f,1.0f,1.0f,1.0f);
			LabelList[(int)LABEL_LIST_ID.JEWEL_ONCE_NAME_TEXT].text = _gachaData.GetJewelShortName();
			LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_NAME_TEXT].text = _gachaData.GetJewelShortName();

			// A single-draw setting replaces the label only when its price is nonzero and differs
			// from costCP. The new price is shown in yellow: costCP 50 with a setting of 30 for 1
			// draw shows "1回" and a yellow "30".
			if(_gachaData.isSettingDataOnce())
			{
				if(_gachaData.settingDataOnce.costCP != 0 && _gachaData.settingDataOnce.costCP != _gachaData.costCP)
				{
					LabelList[(int)LABEL_LIST_ID.JEWEL_ONCE_TEXT].text = _gachaData.settingDataOnce.drawCounts + "回";
					LabelList[(int)LABEL_LIST_ID.JEWEL_ONCE_BTN].text = _gachaData.settingDataOnce.costCP.ToString();
					LabelList[(int)LABEL_LIST_ID.JEWEL_ONCE_BTN].color = new Color(1.0f,0.925f,0.1f,1.0f);
				}
			}
			if(_gachaData.isSettingDataTimes())
			{
				// Compared with costCP times the setting's own draw count. With costCP 50, 10
				// draws and a setting price of 450, the label turns yellow with "450". A price of
				// 500 keeps the white default. PressJewelTimesGacha uses the same test to pick the
				// count it sends.
				if(_gachaData.settingDataTimes.costCP != 0 && _gachaData.settingDataTimes.costCP != _gachaData.costCP * _gachaData.settingDataTimes.drawCounts)
				{
					LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_TEXT].text = _gachaData.settingDataTimes.drawCounts + "回";
					LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_BTN].text = _gachaData.settingDataTimes.costCP.ToString();
					LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_BTN].color = new Color(1.0f,0.925f,0.1f,1.0f);
				}
			}

			// In the jewel branch the top counter shows the player's jewels, titled with the jewel
			// name.
			LabelList[(int)LABEL_LIST_ID.RARE_NUM_TOP].text = _gachaData.GetJewelNum().ToString();
			LabelList[(int)LABEL_LIST_ID.RARE_TITLE_TOP].text = _gachaData.GetJewelName() +":";	//ガチャ無料の場合はジュエル名
		}

		// FindIndex returns -1 when no entry has a nonzero rate, so a special rate list made only
		// of zeros hides the whole rate area (the parent of both frames).
		if(_gachaData.specialRateList != null && _gachaData.specialRateList.Count > 0 && _gachaData.specialRateList.FindIndex(item => item.rate != 0) < 0)
		{
			FrameRateDefault.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			FrameRateDefault.transform.parent.gameObject.SetActive(true);

			// Without special rates only the default frame is filled; with them the special frame
			// shows the normal and the special rates side by side.
			if(_gachaData.specialRateList == null || _gachaData.specialRateList.Count <= 0)
			{
				FrameRateDefault.SetActive(true);
				SetRareLabel(FrameRateDefault.transform.FindChild("normal"),_gachaData.defaultRateList,false);
			}
			else
			{
				FrameRateSpecial.SetActive(true);
				SetRareLabel(FrameRateSpecial.transform.FindChild("normal"),_gachaData.defaultRateList,false);
				SetRareLabel(FrameRateSpecial.transform.FindChild("special"),_gachaData.specialRateList,true);
			}
		}
		// Banners come from master data by gacha id; no banner is built when the list is null or
		// empty.
		this.mGachaBannerList = Singleton<MasterStatus>.GetInstance().GetGachaCommercial(_gachaData.gachaID);
		if (mGachaBannerList != null && mGachaBannerList.Count != 0)
		{
			this.mGachaBannerTitleList = new List<string>();
			foreach (MasterData.GachaCommercial item in this.mGachaBannerList)
			{
				MasterData.CardMst mst_cardMst = Singleton<MasterStatus>.GetInstance().GetCardMst(item.card_mst_id);
				// Rarities other than R, SR and UR get an empty title, so titles stay aligned with
				// banners by index.
				switch ((CardData.RARITY)mst_cardMst.rarity)
				{
				case CardData.RARITY.R:
					this.mGachaBannerTitleList.Add("Ｒ");
					break;
				case CardData.RARITY.SR:
					this.mGachaBannerTitleList.Add("ＳＲ");
					break;
				case CardData.RARITY.UR:
					this.mGachaBannerTitleList.Add("ＵＲ");
					break;
				default:
					this.mGachaBannerTitleList.Add(string.Empty);
					break;
				}
			}
			this.mContainBaseList = new List<GameObject>();
			this.mContainMatList = new List<GameObject>();
			for (int i = 0; i < this.mGachaBannerList.Count; i++)
			{
				GameObject bannerObj = (GameObject)Instantiate(this.GachaCardDetailPrefab);
				bannerObj.transform.parent = this.BannerListFrame;
				bannerObj.transform.localScale = Vector3.one;
				// Cells are 546 apart from x = 0. With exactly two banners, banner 0 is placed at
				// +546 and banner 1 at 0. AddCanScrollDummy then adds copies at -546 and -1092.
				if (this.mGachaBannerList.Count == 2)
				{
					if (i == 0)
					{
						bannerObj.transform.localPosition = new Vector3(DECK_FRAME_SIZE_WIDTH + 50, 0, 0);
					}
					else
					{
						bannerObj.transform.localPosition = new Vector3(0, 0, 0);
					}
				}
				else
				{
					bannerObj.transform.localPosition = new Vector3(0 + (DECK_FRAME_SIZE_WIDTH + 50) * i, 0, 0);
				}
				// The index prefix before "_" is what OnClickCardDetail parses to find the banner
				// behind a tapped detail button.
				bannerObj.transform.name = i.ToString() + "_" + bannerObj.name;
				Transform baseFrame = bannerObj.transform.SafeFind("AdFrameBase");
				UITexture tex = baseFrame.SafeFind("AdTex").GetSafeComponent<UITexture>();
				TextureAssetCallBack callBack = new TextureAssetCallBack(ref tex, this.mGachaBannerList[i].img, null);
				// The detail button appears only on banners linked to a card (card_mst_id above
				// 0).
				if (this.mGachaBannerList[i].card_mst_id > 0)
				{
					baseFrame.SafeFind("DetailBtn").gameObject.SetActive(true);
				}
				else
				{
					baseFrame.SafeFind("DetailBtn").gameObject.SetActive(false);
				}
				bannerObj.SetActive(true);
				this.mContainBaseList.Add(bannerObj);
				this.mContainMatList.Add(baseFrame.gameObject);
			}
			if (this.mGachaBannerList.Count == 2)
			{
				this.AddCanScrollDummy();
			}

			this.fScrollCount = 0;

			// Any existing loop controller is removed and a new one is added and set up from
			// scratch on every Init, with cell width matching the 546 layout step.
			Destroy(this.BannerListFrame.GetSafeComponent<ScrollViewLoopCtrl>());
			ScrollViewLoopCtrl tmp_Scroll = this.BannerListFrame.gameObject.AddComponent<ScrollViewLoopCtrl>();
			this.mScrollView = tmp_Scroll;
			this.
				mScrollView
					.Init (0);
			this.
				mScrollView
					.movement = ScrollViewLoopCtrl.MOVEMENT.HORIZONTAL;
			this.
				mScrollView
					.startPosition = new Vector3 (0,0,0);
			this.
				mScrollView
					.cellWidth = DECK_FRAME_SIZE_WIDTH + 50;
			this.
				mScrollView
					.momentumCut = 2;
			this.
				mScrollView.
					isFlick = true;
			this.
				mScrollView.
					isDispObjectClip = false;
			// After each page move the controller calls OnMoveScrollView, which updates pager,
			// title and status image.
			this.
				mScrollView	// ページ移動後のコールバック
					.SetMoveCallback(new EventDelegate.Callback(this.OnMoveScrollView));
			mScrollView.
				SetContains(this.mContainBaseList, this.mContainMatList);
			mScrollView.gameObject.SetActive (true);

			// The previous pager is deleted before the PagerFrame on the PagerFramePrefab object
			// is set up again with the new banner count.
			if (this.mPagerFrame != null)
			{
				this.mPagerFrame.Delete();
			}
			this.mPagerFrame = this.PagerFramePrefab.GetComponent<PagerFrame>();

			this.mPagerFrame.Init(this.PagePositionParent, this.mGachaBannerList.Count);
			this.mPagerFrame.change (this.kIndex);
			
			this.LabelList[(int)LABEL_LIST_ID.TITLE_TEXT].text = this.mGachaBannerTitleList[this.kIndex];
			// status_type 0 hides the status image; any other value loads "gacha_lineup_status_"
			// followed by that number into NewBieSprite.
			if (this.mGachaBannerList [kIndex].status_type == 0)
			{
				this.NewBieSprite.SetActive(false);
			}
			else
			{
				this.NewBieSprite.SetActive(true);
				string texpath = "gacha_lineup_status_" + this.mGachaBannerList [kIndex].status_type.ToString();
				UITexture tex = this.NewBieSprite.GetComponent<UITexture>();
				TextureAssetCallBack callBack = new TextureAssetCallBack(ref tex, texpath, null);
			}
		}

		// With exactly one banner, dragging and the arrows are turned off.
		if(mGachaBannerList != null && mGachaBannerList.Count == 1)
		{
			//スクロールしない
			BannerListFrame.GetComponent<UIScrollView>().enabled = false;
			frameArrows.SetActive(false);
		}
		else
		{
			BannerListFrame.GetComponent<UIScrollView>().enabled = true;
			frameArrows.SetActive(true);
		}

		// All balloons start hidden; each one is shown only when its setting has a non-null
		// message, so an empty string still shows an empty balloon.
		BtnGachaOnce.transform.FindChild("balloon").gameObject.SetActive(false);
		BtnGachaTimes.transform.FindChild("balloon").gameObject.SetActive(false);
		BtnGachaTicket.transform.FindChild("balloon").gameObject.SetActive(false);
		BtnGachaTicketTimes.transform.FindChild("balloon").gameObject.SetActive(false);

		if(_gachaData.isSettingDataOnce())
		{
			if(_gachaData.settingDataOnce.message != null)
			{
				BtnGachaOnce.transform.FindChild("balloon").gameObject.SetActive(true);
				LabelList[(int)LABEL_LIST_ID.JEWEL_ONCE_BALLON].text = _gachaData.settingDataOnce.message;
			}

			if(_gachaData.settingDataOnce.ticketMessage != null)
			{
				BtnGachaTicket.transform.FindChild("balloon").gameObject.SetActive(true);
				LabelList[(int)LABEL_LIST_ID.JEWEL_TICKET_BALLON].text = _gachaData.settingDataOnce.ticketMessage;
			}
		}

		if(_gachaData.isSettingDataTimes())
		{
			if(_gachaData.settingDataTimes.message != null)
			{
				BtnGachaTimes.transform.FindChild("balloon").gameObject.SetActive(true);
				LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_BALLON].text = _gachaData.settingDataTimes.message;
			}

			if(_gachaData.settingDataTimes.ticketMessage != null)
			{
				BtnGachaTicketTimes.transform.FindChild("balloon").gameObject.SetActive(true);
				LabelList[(int)LABEL_LIST_ID.JEWEL_TICKET_TIMES_BALLON].text = _gachaData.settingDataTimes.ticketMessage;
			}
		}

		// Unlike the others, this balloon also stays hidden for an empty message.
		BtnGachaTicketOnly.transform.FindChild("btnTicketOnly/balloon").gameObject.SetActive(false);
		if(!string.IsNullOrEmpty(ticketInfoData.ticketMessage))
		{
			LabelList[(int)LABEL_LIST_ID.JEWEL_TICKET_ONLY_BALLON].text = ticketInfoData.ticketMessage;
			BtnGachaTicketOnly.transform.FindChild("btnTicketOnly/balloon").gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Shows the single-ticket button for a special ticket gacha, or when there is no single-draw
	/// setting, no special multi-ticket draw and at least one ticket held. The multi-ticket button
	/// shows only for a special multi-ticket draw.
	/// </summary>
	void SetUpTicketButton(GachaData _gachaData,int _ticketId,int _ticketNum)
	{
		BtnGachaOnce.SetActive(false);
		BtnBuyJewel.SetActive(false);
		BtnGachaTimes.SetActive(false);

		BtnGachaTicketOnly.SetActive(false);

		BtnGachaTicket.SetActive(
			(_gachaData.isSpecialTicketGacha() || (!_gachaData.isSettingDataOnce() && !_gachaData.isSpecialTicketGachaTimes() && _ticketNum > 0))
		);

		BtnGachaTicketTimes.SetActive(
			(_gachaData.isSpecialTicketGachaTimes())
		);

		// A lone multi-ticket button moves into the single-draw slot; otherwise it takes
		// BtnBuyJewel's spot.
		if(!BtnGachaTicket.activeSelf)
		{
			BtnGachaTicketTimes.transform.position = BtnGachaOnce.transform.position;
		}
		else
		{
			BtnGachaTicketTimes.transform.position = BtnBuyJewel.transform.position;
		}

		// The old icon is cleared before "item_i_" plus the ticket id is requested into it.
		UITexture tex = BtnGachaTicket.transform.FindChild("frame/img").GetComponent<UITexture>();
		tex.mainTexture = (Texture)null;
		TextureAssetCallBack callBack = new TextureAssetCallBack(ref tex, "item_i_" + _ticketId, null);

		UITexture tex2 = BtnGachaTicketTimes.transform.FindChild("frame/img").GetComponent<UITexture>();
		tex2.mainTexture = (Texture)null;
		TextureAssetCallBack callBack2 = new TextureAssetCallBack(ref tex2, "item_i_" + _ticketId, null);

		// Defaults are 1 and 10 tickets for 1 and 10 draws. Each nonzero costTicket or drawCounts
		// in the settings overrides its own label alone: settingDataTimes with costTicket 5 and
		// drawCounts 0 shows "5" and "10回".
		LabelList[(int)LABEL_LIST_ID.TICKET_NUM_BTN].text = "1";
		LabelList[(int)LABEL_LIST_ID.TICKET_TIMES_NUM_BTN].text = "10";

		LabelList[(int)LABEL_LIST_ID.TICKET_NAME_TEXT].text = "1回";
		LabelList[(int)LABEL_LIST_ID.TICKET_TIMES_NAME_TEXT].text = "10回";

		if(_gachaData.isSettingDataOnce())
		{
			if(_gachaData.settingDataOnce.costTicket != 0)
			{
				LabelList[(int)LABEL_LIST_ID.TICKET_NUM_BTN].text = _gachaData.settingDataOnce.costTicket.ToString();
			}
		}
		if(_gachaData.isSettingDataTimes())
		{
			if(_gachaData.settingDataTimes.costTicket != 0)
			{
				LabelList[(int)LABEL_LIST_ID.TICKET_TIMES_NUM_BTN].text = _gachaData.settingDataTimes.costTicket.ToString();
			}
		}
		if(_gachaData.isSettingDataOnce())
		{
			if(_gachaData.settingDataOnce.drawCounts != 0)
			{
				LabelList[(int)LABEL_LIST_ID.TICKET_NAME_TEXT].text = _gachaData.settingDataOnce.drawCounts + "回";
			}
		}
		if(_gachaData.isSettingDataTimes())
		{
			if(_gachaData.settingDataTimes.drawCounts != 0)
			{
				LabelList[(int)LABEL_LIST_ID.TICKET_TIMES_NAME_TEXT].text = _gachaData.settingDataTimes.drawCounts + "回";
			}
		}

		// In the ticket branch the top counter shows held tickets instead of jewels.
		LabelList[(int)LABEL_LIST_ID.RARE_NUM_TOP].text = _ticketNum.ToString();

		LabelList[(int)LABEL_LIST_ID.RARE_TITLE_TOP].text = "所持チケット：";
	}


	/// <summary>
	/// Does nothing unless the gacha is flagged IsUseRareTicketOnly; then it shows the held ticket
	/// count and the per-draw ticketCost on the ticket-only button.
	/// </summary>
	void SetUpTicketOnlyButton(GachaData _gachaData,GachaData.TicketInfoData _ticketInfoData)
	{
		if(_gachaData != null && _gachaData.IsUseRareTicketOnly)
		{
			BtnGachaTicketOnly.SetActive(true);

			UITexture tex = BtnGachaTicketOnly.transform.FindChild("btnTicketOnly/frame/img").GetComponent<UITexture>();
			tex.mainTexture = (Texture)null;
			TextureAssetCallBack callBack = new TextureAssetCallBack(ref tex, "item_i_" + _ticketInfoData.ticketId, null);

			LabelList[(int)LABEL_LIST_ID.TICKET_ONLY_NUM_BTN].text = "1回";
			LabelList[(int)LABEL_LIST_ID.TICKET_ONLY_TITLE_TOP].text = _ticketInfoData.ticketName + ":";
			LabelList[(int)LABEL_LIST_ID.TICKET_ONLY_COST_NAME_TEXT].text = string.Empty;	// 備考を空に

			LabelList[(int)LABEL_LIST_ID.TICKET_ONLY_NUM_TOP].text = _ticketInfoData.ticketNum.ToString();
			LabelList[(int)LABEL_LIST_ID.TICKET_ONLY_COST_NUM_TEXT].text = _ticketInfoData.ticketCost.ToString();
		}
	}

	/// <summary>
	/// Turns raw weights into percentages per rarity. Weights are summed, and each entry adds rate
	/// / total * 100 into the slot for its rarity, so several entries of one rarity add up. Rates
	/// UR 3, SR 17, R 80 give 3.0, 17.0 and 80.0. Rarity values index a five-slot array.
	/// </summary>
	void SetRareLabel(Transform tr,List<GachaData.RateData> glist,bool isSpecial)
	{
		float[] kindRateList = new float[5];
		float total = 0.0f;
		foreach(GachaData.RateData item in glist)
		{
			total += item.rate;
		}
		foreach(GachaData.RateData item in glist)
		{
			kindRateList[(int)item.rarity] += ((float)item.rate / total)*100.0f;
		}

		// Special rates use the parameter-up colour and normal rates the default text colour; the
		// code goes at the start of each line.
		string baseColorStr = isSpecial == false ? Utility.ColorDefaultTextStr : Utility.ColorParameterUpStr;
		string rateStr = string.Empty;
		rateStr += baseColorStr + "ＵＲ：" + Rate2String(kindRateList[(int)CardData.RARITY.UR],baseColorStr) + "%" + "\n";
		rateStr += baseColorStr + "ＳＲ：" + Rate2String(kindRateList[(int)CardData.RARITY.SR],baseColorStr) + "%" + "\n";
		rateStr += baseColorStr + "　Ｒ：" + Rate2String(kindRateList[(int)CardData.RARITY.R],baseColorStr) + "%";
		UILabel uilabel = tr.FindChild("labelRate").GetComponent<UILabel>();
		uilabel.text = rateStr;
	}

	// レート内容を文字列に変換する
	// allargs
	// float	: 割合
	// string	: 色指定文字列
	// return string
	// レート内容を文字列
	private string Rate2String(float rate,string baseColorStr)
	{
		// "[00000000]" is an NGUI colour tag with zero alpha, so these zeros are invisible padding
		// that right-aligns the number. 3.0 gets two hidden zeros, 17.0 one and 100.0 none;
		// baseColorStr then restores the visible colour.
		string rateStr = string.Empty;
		if(rate < 10.0f)
		{
			rateStr += "[00000000]0";
		}
		if(rate < 100.0f)
		{
			rateStr += "[00000000]0";
		}

		rateStr += baseColorStr + rate.ToString("F1");
		return rateStr;
	}

	// Update is called once per frame
	void Update ()
	{
		// While a detail panel is open, auto paging stops. Once the panel object is destroyed the
		// reference compares equal to null, and paging resumes on the next frame.
		if (this.bDetailDisp)
		{
			if (this.mCardDetailDisp == null)
			{
				this.bDetailDisp = false;
			}
			return;
		}
		// Auto paging needs at least two banners. Any scroll-view movement resets the timer, so
		// with ScrollTime 5 the page turns only after 5 idle seconds.
		if (this.mGachaBannerList != null && this.mGachaBannerList.Count >= 2)
		{
			if (this.mScrollView.IsWorking() == true)
			{
				this.fScrollCount = 0;
				return;
			}
			this.fScrollCount += Time.deltaTime;
			if (this.ScrollTime <= this.fScrollCount)
			{
				this.mScrollView.PageScrollNext();
				this.fScrollCount = 0;
			}
		}
	}

	/// <summary>
	/// Adds a second copy of every banner at negative positions -546 * (i + 1). The copies are
	/// named from "2_" upward, so the modulo by banner count in OnClickCardDetail maps "2_" to
	/// banner 0 and "3_" to banner 1.
	/// </summary>
	private void AddCanScrollDummy()
	{
		for (int i = 0; i < this.mGachaBannerList.Count; i++)
		{
			GameObject bannerObj = (GameObject)Instantiate(this.GachaCardDetailPrefab);
			bannerObj.transform.parent = this.BannerListFrame;
			bannerObj.transform.localScale = Vector3.one;
			bannerObj.transform.localPosition = new Vector3(0 + (DECK_FRAME_SIZE_WIDTH + 50) * (-1 * (i + 1)), 0, 0);
			bannerObj.transform.name = (i + 2).ToString() + "_" + bannerObj.name;
			Transform baseFrame = bannerObj.transform.SafeFind("AdFrameBase");
			UITexture tex = baseFrame.SafeFind("AdTex").GetSafeComponent<UITexture>();
			TextureAssetCallBack callBack = new TextureAssetCallBack(ref tex, this.mGachaBannerList[i].img, null);
			if (this.mGachaBannerList[i].card_mst_id > 0)
			{
				baseFrame.SafeFind("DetailBtn").gameObject.SetActive(true);
			}
			else
			{
				baseFrame.SafeFind("DetailBtn").gameObject.SetActive(false);
			}
			bannerObj.SetActive(true);
			this.mContainBaseList.Add(bannerObj);
			this.mContainMatList.Add(baseFrame.gameObject);
		}
	}

	/// <summary>
	/// Maps the scroll bar value to a thumbnail index, rounded to the nearest step and clamped to
	/// 0..kThumbnailLength-1. It returns early with one thumbnail or fewer and updates pager and
	/// title only when the index changes.
	/// </summary>
	public void OnValueChangeScrollBar()
	{
		if (kThumbnailLength <= 1)
		{
			return;
		}

		int deckIndex = kIndex;

		float between = fBetweenSize / 2f;

		kIndex = (int)(Mathf.Clamp((ScrollBar.value+between)/fBetweenSize, 0f, (float)(kThumbnailLength - 1)));

		bFlickMove = false;

		if(deckIndex != kIndex)
		{
			this.mPagerFrame.change (this.kIndex);
			LabelList[(int)LABEL_LIST_ID.TITLE_TEXT].text = this.mGachaBannerTitleList[this.kIndex];
		}
	}

	/// <summary>
	/// Snaps the bar to the exact value for nextIndex and records it as the new reference value.
	/// </summary>
	public void OnFinishedScrollTween()
	{
		ScrollBar.value = nextIndex * fBetweenSize;
		preValueX = ScrollBar.value;
		bFlickMove = false;
	}



	/// <summary>
	/// Page changes from the arrows reach OnMoveScrollView through the callback set in Init.
	/// </summary>
	public void PressArrowLeft()
	{
		Debug.Log("PressOpenDeckChangeLeft");
		this.mScrollView.OnClickPageScrollBack();
	}

	public void PressArrowRight()
	{
		Debug.Log("PressOpenDeckChangeRight");
		this.mScrollView.OnClickPageScrollNext();
	}

	// スクロール後に下に表示させる文言を変更
	public void OnMoveScrollView()
	{
		// Page numbers count the dummy copies too, so the modulo maps them back to real banners:
		// with two banners page 3 is banner 1.
		int pageNo = this.mScrollView.GetPageNo() % this.mGachaBannerList.Count;

		this.mPagerFrame.change(pageNo);
		this.LabelList[(int)LABEL_LIST_ID.TITLE_TEXT].text = this.mGachaBannerTitleList[pageNo];
		if (this.mGachaBannerList [pageNo].status_type == 0)
		{
			this.NewBieSprite.SetActive(false);
		}
		else
		{
			this.NewBieSprite.SetActive(true);
			string texpath = "gacha_lineup_status_" + this.mGachaBannerList [pageNo].status_type.ToString();
			UITexture tex = this.NewBieSprite.GetComponent<UITexture>();
			TextureAssetCallBack callBack = new TextureAssetCallBack(ref tex, texpath, null);
		}
	}


	//カード単体詳細の表示
	public void OnClickCardDetail()
	{
		if (this.bDetailDisp)
		{
			return;
		}

		// The tweener firing the click sits two levels below the banner root, whose name starts
		// with the index set in Init or AddCanScrollDummy. "3_…" with two banners selects banner
		// 1.
		string detailName = UITweener.current.transform.parent.parent.name;
		int selectFrame = int.Parse(detailName.Split ("_" [0]) [0]) % this.mGachaBannerList.Count;

		int cardId = this.mGachaBannerList[selectFrame].card_mst_id;
		CardData card = Singleton<UserStatus>.GetInstance().GetCardPictorial(cardId);

		// The panel is created under this object, and its card frame click and long-press handlers
		// are cleared so the frame does nothing when tapped.
		GameObject detailPrefab = (GameObject)Instantiate(this.CardDetailPanelPrefab);
		detailPrefab.transform.parent = this.transform;

		this.mCardDetailDisp = detailPrefab.GetComponent<CardDetailDisp>();
		this.mCardDetailDisp.Init(CardDetailDisp.DetailType.DEFAULT);
		this.mCardDetailDisp.Setting(card , null);
		UIButtonCustom btnFrame = this.mCardDetailDisp.GetCardFrameButton();
		if (btnFrame != null)
		{
			btnFrame.onClick.Clear();
			btnFrame.onLongPress.Clear();
		}

		// Blocks a second panel from opening and pauses auto paging until Update sees the panel
		// gone.
		this.bDetailDisp = true;
	}

	/// <summary>
	/// Free draws are sent with the FREE type and the ticket flag off.
	/// </summary>
	public void PressFreeDailyGacha()
	{
		Debug.Log("PressFreeDailyGacha");

		mGachaMainInterface.OnPressGachaSelect(GachaData.TYPE.FREE,mGachaData,1,false);

	}
	public void PressFreeOnceGacha()
	{
		Debug.Log("PressFreeOnceGacha");
		mGachaMainInterface.OnPressGachaSelect(GachaData.TYPE.FREE,mGachaData,1,false);
	}
	public void PressFreeTimesGacha()
	{
		Debug.Log("PressFreeTimesGacha");

		mGachaMainInterface.OnPressGachaSelect(GachaData.TYPE.FREE,mGachaData,10,false);

	}
	/// <summary>
	/// Ticket draws are sent with the JEWEL type and the ticket flag set; only that flag sets them
	/// apart from jewel draws.
	/// </summary>
	public void PressTicketGacha()
	{
		Debug.Log("PressTicketGacha");
		mGachaMainInterface.OnPressGachaSelect(GachaData.TYPE.JEWEL,mGachaData,1,true);
	}
	public void PressTicketTimesGacha()
	{
		Debug.Log("PressTicketGacha");
		// Falls back to 10, as the button label does, unless a special multi-ticket draw supplies its own
		// nonzero count.
		int drawCounts = 10;
		if(mGachaData.isSpecialTicketGachaTimes() && mGachaData.settingDataTimes.drawCounts != 0)
		{
			drawCounts = mGachaData.settingDataTimes.drawCounts;
		}
		mGachaMainInterface.OnPressGachaSelect(GachaData.TYPE.JEWEL,mGachaData,drawCounts,true);
	}

	public void PressJewelOnceGacha()
	{
		Debug.Log("PressJewelOnceGacha");

		mGachaMainInterface.OnPressGachaSelect(GachaData.TYPE.JEWEL,mGachaData,1,false);

	}
	public void PressJewelTimesGacha()
	{
		Debug.Log("PressJewelTimesGacha");

		// Uses the configured count only where the button label shows it: a multi-draw setting with
		// its own price, one that differs from the plain total.
		int drawCounts = 10;
		if(mGachaData.isSettingDataTimes() && mGachaData.settingDataTimes.costCP != 0 && mGachaData.settingDataTimes.costCP != mGachaData.costCP * mGachaData.settingDataTimes.drawCounts)
		{
			drawCounts = mGachaData.settingDataTimes.drawCounts;
		}

		mGachaMainInterface.OnPressGachaSelect(GachaData.TYPE.JEWEL,mGachaData,drawCounts,false);
	}

	public void PressGoodsShop()
	{
		Debug.Log("PressGoodsShop");

	}
	public void PressDetailList()
	{
		Debug.Log("PressDetailList");

		// Switches the owning controller to its detail list mode.
		controller.Mode = GachaMainController.MODE.DETAIL_LIST;

	}
	public void PressSCTL()
	{
		Debug.Log("PressSCTL");
	}
}
