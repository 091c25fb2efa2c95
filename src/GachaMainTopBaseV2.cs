/*
 * Drives a gacha top screen: it sorts the user's gacha entries into four per-tab lists, shows one
 * tab's entries as a horizontally scrolled row of banner thumbnails, and sets up the purchase
 * buttons and labels for the banner in view. Init hides all buttons, rebuilds the tab lists
 * through MakeGachaDataList, and then configures the buttons for the banner at kIndex and builds
 * the thumbnails with MakeGachaBannerList; if the tab is empty it hides the whole object instead.
 * Each banner sits fBetweenSize apart on the 0..1 scroll bar. Update turns small drags into
 * tweened one-page steps, and OnValueChangeScrollBar maps the scroll value back to kIndex.
 * Purchase presses pass the gacha at kIndex, with a draw count, to mGachaMainInterface.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GachaMainTopBaseV2 : GachaBase, GachaThumbnailInterface
{
	public GachaMainController controller;
	public GameObject GachaThumbnailPrefab;
	public GameObject PagerFramePrefab;
	public UIScrollBar ScrollBar;
	public Transform PagePositionParent;
	public UITable listTable;
	public GameObject BtnFreeDaily;
	public GameObject BtnFreeOnce;
	public GameObject BtnFreeTimes;
	public UIWidget SubContainer;
	public GameObject BtnGachaTicket;
	public GameObject BtnGachaTicketTimes;
	public GameObject BtnBuyJewel;
	public GameObject BtnGachaOnce;
	public GameObject BtnGachaTimes;
	public GameObject BtnGachaTicketOnly;
	public Transform BannerListFrame;
	public int debugId;
	/// <summary>
	/// Position of the centred banner in the current tab's list. OnValueChangeScrollBar derives it
	/// from the scroll value, and the purchase handlers use it to index mJewelGachaList.
	/// </summary>
	private int kIndex;
	/// <summary>
	/// Target page of the current arrow tween; OnFinishedScrollTween snaps the scroll bar to it.
	/// </summary>
	private int nextIndex;
	/// <summary>
	/// Once a flick starts a tween, this stops Update from reading further drags. It is cleared
	/// again by OnValueChangeScrollBar or OnFinishedScrollTween.
	/// </summary>
	private bool bFlickMove;
	/// <summary>
	/// Scroll value from the previous frame; Update subtracts the current value from it to get that
	/// frame's drag.
	/// </summary>
	private float preValueX;
	/// <summary>
	/// A per-frame change above 0.004 counts as a flick to the next page, and one between 0.002 and
	/// 0.004 tweens back to the current page. Update writes the same numbers as literals.
	/// </summary>
	private const float DECK_FLICK_MOVE_TERMS_VALUE = 0.004f;
	private const float DECK_DONOT_MOVE_TERMS_VALUE = 0.002f;
	private int kThumbnailLength;
	private UISprite[] mPagePositionList;
	private TweenParam mScrollTween;
	private PagerFrame mPagerFrame;
	private List<GameObject> mThumbnailFrameList;
	/// <summary>
	/// While this is true, Update leaves SubContainer's alpha alone; Update clears it whenever no
	/// tween is running.
	/// </summary>
	private bool bIsFirstTween;
	/// <summary>
	/// Gates Update and OnValueChangeScrollBar. It is set at the end of MakeGachaBannerList and
	/// cleared by DeleteGachaBannerList.
	/// </summary>
	private bool bFirstLoadComplete;
	/// <summary>
	/// Scroll-bar distance between adjacent banners, recomputed as 1/(count-1) when the banners are
	/// built.
	/// </summary>
	private float fBetweenSize = 0.33f;
	private GachaData mFreeGachaData;
	private List<GachaData> mJewelGachaList;
	private int kGachaFreeNum = 2;
	/// <summary>
	/// After the banners are deleted, Update counts nReset frames down before it repositions the
	/// table and snaps the scroll bar.
	/// </summary>
	private bool bReset;
	private int nReset;
	public ScrollViewSkip scrollViewSkip;
	public GachaTabRoot gachaTabRoot;
	/// <summary>
	/// Thirty-five slots, as many as LABEL_LIST_ID has entries before MAX; the code indexes them by
	/// raw number.
	/// </summary>
	public UILabel[] LabelList = new UILabel[35];
	private GachaData.TabType currentGachaTabType;
	/// <summary>
	/// One entry per tab, indexed by the TabType cast to int; the loops use the literal 4 as the
	/// tab count.
	/// </summary>
	private GachaData.GachaTabInfoData[] gachaTabInfoDataArray;
	private int mSaveIndex = -1;
	private void Awake()
	{
		// Fetched once here; Update and the arrow handlers then use the tween without a null
		// check.
		this.mScrollTween = base.transform.GetSafeComponent<TweenParam>();
		this.ScrollBar.value = 0f;
		this.preValueX = this.ScrollBar.value;
		this.currentGachaTabType = GachaData.TabType.Default;
		this.gachaTabInfoDataArray = new GachaData.GachaTabInfoData[4];
		for (int i = 0; i < 4; i++)
		{
			this.gachaTabInfoDataArray[i] = new GachaData.GachaTabInfoData();
		}
	}
	private void Start()
	{
	}
	private void OnEnable()
	{
	}
	public void OnFinishedShopDialog()
	{
	}
	/// <summary>
	/// The buttons are all hidden first, so that only those the chosen banner needs are shown
	/// again.
	/// </summary>
	public void Init()
	{
		this.DeleteGachaBannerList();
		this.BtnFreeDaily.SetActive(false);
		this.BtnFreeOnce.SetActive(false);
		this.BtnFreeTimes.SetActive(false);
		this.BtnGachaTicket.SetActive(false);
		this.BtnGachaTicketTimes.SetActive(false);
		this.BtnBuyJewel.SetActive(false);
		this.BtnGachaOnce.SetActive(false);
		this.BtnGachaTimes.SetActive(false);
		this.BannerListFrame.gameObject.SetActive(false);
		this.BtnGachaTicketOnly.SetActive(false);
		this.mFreeGachaData = null;
		// MakeGachaDataList may switch currentGachaTabType to the tab that holds playGachaId, or
		// to the first tab that is not empty.
		this.MakeGachaDataList(GachaData.TabType.Default);
		// playGachaId is cleared only after the lists are built, so the saved selection affects
		// this one rebuild.
		this.controller.gachaMainClass.playGachaId = 0;
		if (this.IsExistBanner())
		{
			// Bounds check, because kIndex may still hold a position from a longer list.
			if (this.currentGachaTabType < GachaData.TabType.Max && this.kIndex < this.gachaTabInfoDataArray[(int)this.currentGachaTabType].gachaList.Count)
			{
				this.SetupJewelButton(this.gachaTabInfoDataArray[(int)this.currentGachaTabType].gachaList[this.kIndex]);
			}
			this.SetupFriendButton();
			this.MakeGachaBannerList(this.currentGachaTabType);
		}
		else
		{
			base.gameObject.SetActive(false);
		}
	}
	private void SetupFriendButton()
	{
	}
	/// <summary>
	/// Picks one of two layouts: the ticket layout for ticket-only gachas, or the jewel layout with
	/// the optional rare-ticket-only button. Balloon messages are shown afterwards for both.
	/// </summary>
	private void SetupJewelButton(GachaData _gachaData)
	{
		if (_gachaData != null)
		{
			// This changes the passed GachaData itself, so later readers of drawType see MULTI
			// rather than NONE.
			if (_gachaData.drawType == GachaData.DRAWTYPE.NONE)
			{
				_gachaData.drawType = GachaData.DRAWTYPE.MULTI;
			}
			GachaData.TicketInfoData ticketInfoData = new GachaData.TicketInfoData();
			// ticketInfoData is filled through the ref parameter; its name, id, count, cost and
			// message feed the labels below.
			bool flag = _gachaData.IsPossibleTicketGacha(ref ticketInfoData);
			this.LabelList[17].text = ticketInfoData.ticketName + ":";
			this.LabelList[19].text = ticketInfoData.ticketName + ":";
			if (_gachaData.isTicketOnlyGacha() || _gachaData.isTicketOnlyGachaTimes())
			{
				this.SetUpTicketButton(_gachaData, ticketInfoData.ticketId, ticketInfoData.ticketNum);
			}
			else
			{
				this.BtnGachaTicket.SetActive(false);
				this.BtnGachaTicketTimes.SetActive(false);
				this.BtnGachaTicketOnly.SetActive(false);
				this.SetUpTicketOnlyButton(_gachaData, ticketInfoData);
				// drawType is a bit set, and each button shows only if its bit is present.
				this.BtnGachaOnce.SetActive((_gachaData.drawType & GachaData.DRAWTYPE.ONCE) > GachaData.DRAWTYPE.NONE);
				this.BtnGachaTimes.SetActive((_gachaData.drawType & GachaData.DRAWTYPE.TIMES) > GachaData.DRAWTYPE.NONE);
				this.LabelList[11].text = "1回";
				this.LabelList[12].text = _gachaData.costCP.ToString();
				this.LabelList[13].text = "10回";
				// The default price for ten draws is ten single draws; for example, a costCP of 50
				// shows 500.
				this.LabelList[14].text = (_gachaData.costCP * 10).ToString();
				this.LabelList[12].color = new Color(1f, 1f, 1f, 1f);
				this.LabelList[14].color = new Color(1f, 1f, 1f, 1f);
				this.LabelList[25].text = _gachaData.GetJewelShortName();
				this.LabelList[26].text = _gachaData.GetJewelShortName();
				// A once setting replaces the label only when its nonzero cost differs from
				// costCP. For example, with costCP 50, a setting cost of 40 shows 40 in yellow,
				// while a setting cost of 50 keeps the default.
				if (_gachaData.isSettingDataOnce() && _gachaData.settingDataOnce.costCP != 0 && _gachaData.settingDataOnce.costCP != _gachaData.costCP)
				{
					this.LabelList[11].text = _gachaData.settingDataOnce.drawCounts + "回";
					this.LabelList[12].text = _gachaData.settingDataOnce.costCP.ToString();
					this.LabelList[12].color = new Color(1f, 0.925f, 0.1f, 1f);
				}
				// The comparison is against costCP times drawCounts. With costCP 50 and 10 draws,
				// a cost of 450 replaces the label and a cost of 500 does not.
				if (_gachaData.isSettingDataTimes() && _gachaData.settingDataTimes.costCP != 0 && _gachaData.settingDataTimes.costCP != _gachaData.costCP * _gachaData.settingDataTimes.drawCounts)
				{
					this.LabelList[13].text = _gachaData.settingDataTimes.drawCounts + "回";
					this.LabelList[14].text = _gachaData.settingDataTimes.costCP.ToString();
					this.LabelList[14].color = new Color(1f, 0.925f, 0.1f, 1f);
				}
				this.LabelList[7].text = _gachaData.GetJewelNum().ToString();
				this.LabelList[15].text = _gachaData.GetJewelName() + ":";
			}
			// Every balloon is hidden first and then shown again only where its message is
			// non-null.
			this.BtnGachaOnce.transform.FindChild("Root/balloon").gameObject.SetActive(false);
			this.BtnGachaTimes.transform.FindChild("Root/balloon").gameObject.SetActive(false);
			this.BtnGachaTicket.transform.FindChild("balloon").gameObject.SetActive(false);
			this.BtnGachaTicketTimes.transform.FindChild("balloon").gameObject.SetActive(false);
			if (_gachaData.isSettingDataOnce())
			{
				if (_gachaData.settingDataOnce.message != null)
				{
					this.BtnGachaOnce.transform.FindChild("Root/balloon").gameObject.SetActive(true);
					this.LabelList[20].text = _gachaData.settingDataOnce.message;
				}
				if (_gachaData.settingDataOnce.ticketMessage != null)
				{
					this.BtnGachaTicket.transform.FindChild("balloon").gameObject.SetActive(true);
					this.LabelList[22].text = _gachaData.settingDataOnce.ticketMessage;
				}
			}
			if (_gachaData.isSettingDataTimes())
			{
				if (_gachaData.settingDataTimes.message != null)
				{
					this.BtnGachaTimes.transform.FindChild("Root/balloon").gameObject.SetActive(true);
					this.LabelList[21].text = _gachaData.settingDataTimes.message;
				}
				if (_gachaData.settingDataTimes.ticketMessage != null)
				{
					this.BtnGachaTicketTimes.transform.FindChild("balloon").gameObject.SetActive(true);
					this.LabelList[23].text = _gachaData.settingDataTimes.ticketMessage;
				}
			}
			this.BtnGachaTicketOnly.transform.FindChild("btnTicketOnly/balloon").gameObject.SetActive(false);
			// Here an empty string also counts as no message, whereas the balloons above show for
			// any non-null one.
			if (!string.IsNullOrEmpty(ticketInfoData.ticketMessage))
			{
				this.LabelList[32].text = ticketInfoData.ticketMessage;
				this.BtnGachaTicketOnly.transform.FindChild("btnTicketOnly/balloon").gameObject.SetActive(true);
			}
		}
	}
	/// <summary>
	/// Lays out the ticket buttons in place of the jewel buttons and shows the held ticket count in
	/// the top counter.
	/// </summary>
	private void SetUpTicketButton(GachaData _gachaData, int _ticketId, int _ticketNum)
	{
		if (_gachaData != null)
		{
			this.BtnGachaOnce.SetActive(false);
			this.BtnGachaTimes.SetActive(false);
			this.BtnBuyJewel.SetActive(false);
			this.BtnGachaTicketOnly.SetActive(false);
			// The single-ticket button shows for a special ticket gacha. Otherwise it shows only
			// when there is no once setting, the gacha is not a special times one, and the player
			// holds at least one ticket.
			this.BtnGachaTicket.SetActive(_gachaData.isSpecialTicketGacha() || (!_gachaData.isSettingDataOnce() && !_gachaData.isSpecialTicketGachaTimes() && _ticketNum > 0));
			this.BtnGachaTicketTimes.SetActive(_gachaData.isSpecialTicketGachaTimes());
			UITexture component = this.BtnGachaTicket.transform.FindChild("frame/img").GetComponent<UITexture>();
			// The texture is cleared before the ticket's item image is requested by a name built
			// from the ticket id.
			component.mainTexture = null;
			new TextureAssetCallBack(ref component, "item_i_" + _ticketId, null);
			UITexture component2 = this.BtnGachaTicketTimes.transform.FindChild("frame/img").GetComponent<UITexture>();
			component2.mainTexture = null;
			new TextureAssetCallBack(ref component2, "item_i_" + _ticketId, null);
			// These defaults of one ticket, ten tickets and one and ten draws stay unless a
			// setting supplies a nonzero value.
			this.LabelList[9].text = "1";
			this.LabelList[24].text = "10";
			this.LabelList[16].text = "1回";
			this.LabelList[18].text = "10回";
			if (_gachaData.isSettingDataOnce() && _gachaData.settingDataOnce.costTicket != 0)
			{
				this.LabelList[9].text = _gachaData.settingDataOnce.costTicket.ToString();
			}
			if (_gachaData.isSettingDataTimes() && _gachaData.settingDataTimes.costTicket != 0)
			{
				this.LabelList[24].text = _gachaData.settingDataTimes.costTicket.ToString();
			}
			if (_gachaData.isSettingDataOnce() && _gachaData.settingDataOnce.drawCounts != 0)
			{
				this.LabelList[16].text = _gachaData.settingDataOnce.drawCounts + "回";
			}
			if (_gachaData.isSettingDataTimes() && _gachaData.settingDataTimes.drawCounts != 0)
			{
				this.LabelList[18].text = _gachaData.settingDataTimes.drawCounts + "回";
			}
			this.LabelList[7].text = _ticketNum.ToString();
			this.LabelList[15].text = "所持チケット：";
		}
	}
	/// <summary>
	/// Shows and fills the rare-ticket-only button when IsUseRareTicketOnly is set; otherwise the
	/// button keeps the hidden state the caller gave it.
	/// </summary>
	private void SetUpTicketOnlyButton(GachaData _gachaData, GachaData.TicketInfoData _ticketInfoData)
	{
		if (_gachaData != null && _gachaData.IsUseRareTicketOnly)
		{
			this.BtnGachaTicketOnly.SetActive(true);
			UITexture component = this.BtnGachaTicketOnly.transform.FindChild("btnTicketOnly/frame/img").GetComponent<UITexture>();
			component.mainTexture = null;
			new TextureAssetCallBack(ref component, "item_i_" + _ticketInfoData.ticketId, null);
			this.LabelList[29].text = "1回";
			this.LabelList[27].text = _ticketInfoData.ticketName + ":";
			this.LabelList[30].text = _ticketInfoData.ticketName + ":";
			this.LabelList[28].text = _ticketInfoData.ticketNum.ToString();
			this.LabelList[31].text = _ticketInfoData.ticketCost.ToString();
		}
	}
	private void Update()
	{
		// During the reset countdown every frame returns early, so no drag is read. With nReset at
		// 2, the reposition runs on the second frame.
		if (this.bReset && this.bFirstLoadComplete)
		{
			if (--this.nReset <= 0)
			{
				this.listTable.Reposition();
				this.OnFinishedScrollTween();
				this.bReset = false;
				this.nReset = 0;
			}
			return;
		}
		if (this.IsExistBanner() && this.bFirstLoadComplete)
		{
			// A positive value means the bar moved toward 0 since the last frame, which is read as
			// a flick left.
			float num = this.preValueX - this.ScrollBar.value;
			if (this.mScrollTween.enabled)
			{
				// While the tween runs, the scroll bar follows the tween and no drags are read.
				this.ScrollBar.value = this.mScrollTween.value.x;
			}
			else
			{
				this.bIsFirstTween = false;
				if (!this.bFlickMove)
				{
					// For example, going from 0.500 to 0.495 gives 0.005, so the view steps one
					// page left.
					if (num > 0.004f)
					{
						this.bFlickMove = true;
						this.PressArrowLeft();
					}
					else if (num < -0.004f)
					{
						this.bFlickMove = true;
						this.PressArrowRight();
					}
					else if (Mathf.Abs(num) > 0.002f)
					{
						this.bFlickMove = true;
						this.mScrollTween.ResetToBeginning();
						this.mScrollTween.from = new Vector3(this.ScrollBar.value, 0f, 0f);
						this.mScrollTween.to = new Vector3((float)this.kIndex * this.fBetweenSize, 0f, 0f);
						this.mScrollTween.PlayForward();
					}
					else if (Mathf.Abs((float)this.kIndex * this.fBetweenSize - this.ScrollBar.value) > 0.0005f)
					{
						this.ScrollBar.value = (float)this.kIndex * this.fBetweenSize;
					}
				}
			}
			if (!this.bIsFirstTween)
			{
				if (this.mScrollTween.enabled)
				{
					// Alpha is twice the distance of the tween value from half the tween's span.
					// For a tween from 0 to 1, alpha is 1 at 0, falls to 0 at 0.5, and returns to
					// 1 at 1.
					float num2 = Mathf.Abs(this.mScrollTween.to.x - this.mScrollTween.from.x) / 2f;
					num2 = Mathf.Abs(this.mScrollTween.value.x - num2) * 2f;
					this.SubContainer.alpha = num2;
				}
				else
				{
					this.SubContainer.alpha = 1f;
				}
			}
			// Saved last, so the next frame measures only that frame's change.
			this.preValueX = this.ScrollBar.value;
		}
	}
	/// <summary>
	/// Maps the scroll value to the nearest banner. When the page changes, it updates the pager,
	/// the page labels and the tab root.
	/// </summary>
	public void OnValueChangeScrollBar()
	{
		if (this.kThumbnailLength > 1 && this.bFirstLoadComplete)
		{
			int num = this.kIndex;
			float num2 = this.fBetweenSize / 2f;
			// Adding half a spacing and then truncating rounds to the nearest page. For example,
			// with four banners the spacing is 1/3, and a value of 0.2 gives (0.2+0.167)/0.333 ≈
			// 1.1, so kIndex becomes 1.
			this.kIndex = (int)Mathf.Clamp((this.ScrollBar.value + num2) / this.fBetweenSize, 0f, (float)(this.kThumbnailLength - 1));
			this.bFlickMove = false;
			if (num != this.kIndex)
			{
				this.mPagerFrame.change(this.kIndex);
				// The left label shows the previous banner's 1-based number and the right label
				// the next one's. For kIndex 1 of 4, they read "1/4" and "3/4".
				if (this.kIndex > 0)
				{
					this.LabelList[33].text = string.Format("{0}/{1}", this.kIndex, this.kThumbnailLength);
				}
				else
				{
					this.LabelList[33].text = string.Empty;
				}
				if (this.kIndex + 1 < this.kThumbnailLength)
				{
					this.LabelList[34].text = string.Format("{0}/{1}", this.kIndex + 2, this.kThumbnailLength);
				}
				else
				{
					this.LabelList[34].text = string.Empty;
				}
				this.listTable.Reposition();
				if (this.currentGachaTabType < GachaData.TabType.Max && this.kIndex < this.gachaTabInfoDataArray[(int)this.currentGachaTabType].gachaList.Count)
				{
					this.gachaTabRoot.ChangeIndex(this.currentGachaTabType, this.kIndex);
				}
			}
		}
	}
	/// <summary>
	/// Snaps exactly onto the target page and clears the flick lock. Update's reset also calls this
	/// after nextIndex has been zeroed.
	/// </summary>
	public void OnFinishedScrollTween()
	{
		this.ScrollBar.value = (float)this.nextIndex * this.fBetweenSize;
		this.preValueX = this.ScrollBar.value;
		this.bFlickMove = false;
	}
	public void PressArrowLeft()
	{
		Debug.Log("PressOpenDeckChangeLeft");
		// The clamp keeps the first page as the limit, so no tween starts at the edge; kIndex
		// itself changes only through OnValueChangeScrollBar.
		this.nextIndex = Mathf.Clamp(this.kIndex - 1, 0, this.kThumbnailLength - 1);
		if (this.kIndex != this.nextIndex)
		{
			this.mScrollTween.ResetToBeginning();
			this.mScrollTween.from = new Vector3(this.ScrollBar.value, 0f, 0f);
			this.mScrollTween.to = new Vector3((float)this.nextIndex * this.fBetweenSize, 0f, 0f);
			this.mScrollTween.PlayForward();
		}
	}
	public void PressArrowRight()
	{
		Debug.Log("PressOpenDeckChangeRight");
		// Mirrors PressArrowLeft, with the last page as the limit.
		this.nextIndex = Mathf.Clamp(this.kIndex + 1, 0, this.kThumbnailLength - 1);
		if (this.kIndex != this.nextIndex)
		{
			this.mScrollTween.ResetToBeginning();
			this.mScrollTween.from = new Vector3(this.ScrollBar.value, 0f, 0f);
			this.mScrollTween.to = new Vector3((float)this.nextIndex * this.fBetweenSize, 0f, 0f);
			this.mScrollTween.PlayForward();
		}
	}
	/// <summary>
	/// The free handlers pass mFreeGachaData, with one draw, or with kGachaFreeNum draws for the
	/// times button.
	/// </summary>
	public void PressFreeDailyGacha()
	{
		Debug.Log("PressFreeDailyGacha");
		this.mGachaMainInterface.OnPressGachaSelect(GachaData.TYPE.FREE, this.mFreeGachaData, 1, false);
	}
	public void PressFreeOnceGacha()
	{
		Debug.Log("PressFreeOnceGacha");
		this.mGachaMainInterface.OnPressGachaSelect(GachaData.TYPE.FREE, this.mFreeGachaData, 1, false);
	}
	public void PressFreeTimesGacha()
	{
		Debug.Log("PressFreeTimesGacha");
		this.mGachaMainInterface.OnPressGachaSelect(GachaData.TYPE.FREE, this.mFreeGachaData, this.kGachaFreeNum, false);
	}
	public void PressTicketGacha()
	{
		Debug.Log("PressTicketGacha");
		// The final true marks a ticket draw; the jewel handlers pass false.
		this.mGachaMainInterface.OnPressGachaSelect(GachaData.TYPE.JEWEL, this.mJewelGachaList[this.kIndex], 1, true);
	}
	public void PressTicketTimesGacha()
	{
		Debug.Log("PressTicketGacha");
		int drawCounts = 10;
		// Falls back to 10 draws, as the button label does, unless this is a special ticket times gacha
		// with its own nonzero count.
		if (this.mJewelGachaList[this.kIndex].isSpecialTicketGachaTimes() && this.mJewelGachaList[this.kIndex].settingDataTimes.drawCounts != 0)
		{
			drawCounts = this.mJewelGachaList[this.kIndex].settingDataTimes.drawCounts;
		}
		this.mGachaMainInterface.OnPressGachaSelect(GachaData.TYPE.JEWEL, this.mJewelGachaList[this.kIndex], drawCounts, true);
	}
	public void PressJewelOnceGacha()
	{
		Debug.Log("PressJewelOnceGacha");
		this.mGachaMainInterface.OnPressGachaSelect(GachaData.TYPE.JEWEL, this.mJewelGachaList[this.kIndex], 1, false);
	}
	public void PressJewelTimesGacha()
	{
		Debug.Log("PressJewelTimesGacha");
		int drawCounts = 10;
		// A times setting overrides the default 10 draws only where the button label shows its count:
		// when it has its own price, one that differs from the plain total.
		if (this.mJewelGachaList[this.kIndex].isSettingDataTimes() && this.mJewelGachaList[this.kIndex].settingDataTimes.costCP != 0 && this.mJewelGachaList[this.kIndex].settingDataTimes.costCP != this.mJewelGachaList[this.kIndex].costCP * this.mJewelGachaList[this.kIndex].settingDataTimes.drawCounts)
		{
			drawCounts = this.mJewelGachaList[this.kIndex].settingDataTimes.drawCounts;
		}
		this.mGachaMainInterface.OnPressGachaSelect(GachaData.TYPE.JEWEL, this.mJewelGachaList[this.kIndex], drawCounts, false);
	}
	/// <summary>
	/// The index is only logged; any press switches the controller to DETAIL_LIST.
	/// </summary>
	public void OnPressGachaThumbnailLinenap(int _index)
	{
		Debug.Log("OnPressGachaThumbnailLinenap: " + _index);
		this.controller.Mode = GachaMainController.MODE.DETAIL_LIST;
	}
	public void OnPressGachaThumbnailDetail(int _index)
	{
		Debug.Log("OnPressGachaThumbnailDetail: " + _index);
		// Stores the pressed banner's gacha in the inherited mGachaData. The mode switches only
		// when master data holds commercial entries for that gacha.
		this.mGachaData = this.gachaTabInfoDataArray[(int)this.currentGachaTabType].gachaList[_index];
		List<MasterData.GachaCommercial> gachaCommercial = Singleton<MasterStatus>.GetInstance().GetGachaCommercial(this.mGachaData.gachaID);
		if (gachaCommercial != null && gachaCommercial.Count != 0)
		{
			this.controller.Mode = GachaMainController.MODE.LINENAP;
		}
	}
	/// <summary>
	/// False when the tab is out of range, the array or list is null, or the list is empty.
	/// </summary>
	private bool IsExistBanner()
	{
		bool result = false;
		if (this.currentGachaTabType < GachaData.TabType.Max)
		{
			if (this.gachaTabInfoDataArray == null)
			{
				return result;
			}
			if (this.gachaTabInfoDataArray[(int)this.currentGachaTabType].gachaList == null)
			{
				return result;
			}
			result = (this.gachaTabInfoDataArray[(int)this.currentGachaTabType].gachaList.Count > 0);
		}
		return result;
	}
	/// <summary>
	/// Rebuilds the lists and banners for another tab without resetting the buttons the way Init
	/// does.
	/// </summary>
	private void OnChangeTab(GachaData.TabType _tabType)
	{
		this.DeleteGachaBannerList();
		this.MakeGachaDataList(_tabType);
		this.SetupFriendButton();
		this.MakeGachaBannerList(_tabType);
	}
	private void DeleteGachaBannerList()
	{
		// On the first Init the list is still null, so no reset countdown is scheduled.
		if (this.mThumbnailFrameList != null)
		{
			while (this.mThumbnailFrameList.Count > 0)
			{
				UnityEngine.Object.Destroy(this.mThumbnailFrameList[0].gameObject);
				this.mThumbnailFrameList.RemoveAt(0);
			}
			this.ScrollBar.value = 0f;
			this.preValueX = this.ScrollBar.value;
			this.bFlickMove = false;
			this.bFirstLoadComplete = false;
			this.kIndex = 0;
			this.nextIndex = 0;
			// Gives Update two frames before it repositions the table and snaps to page 0.
			this.bReset = true;
			this.nReset = 2;
		}
	}
	/// <summary>
	/// Refills each tab's gachaList from the user's gacha list and decides which tab becomes
	/// current. The local array serves only as per-tab counters.
	/// </summary>
	private void MakeGachaDataList(GachaData.TabType _tabType)
	{
		GachaData.GachaTabInfoData[] array = new GachaData.GachaTabInfoData[4];
		for (int i = 0; i < 4; i++)
		{
			this.gachaTabInfoDataArray[i].Init((GachaData.TabType)i);
			array[i] = new GachaData.GachaTabInfoData();
			array[i].Init((GachaData.TabType)i);
		}
		this.mSaveIndex = 0;
		int count = Singleton<UserStatus>.GetInstance().gachaDataList.Count;
		this.currentGachaTabType = _tabType;
		for (int j = 0; j < count; j++)
		{
			GachaData gachaData = Singleton<UserStatus>.GetInstance().gachaDataList[j];
			// Entries whose tab is not below Max are left out of every list.
			if (gachaData.GachaTabType < GachaData.TabType.Max)
			{
				int gachaTabType = (int)gachaData.GachaTabType;
				this.gachaTabInfoDataArray[gachaTabType].gachaList.Add(gachaData);
				// The entry matching playGachaId makes its tab current and records its position
				// within that tab, taken from the running counter.
				if (this.controller.gachaMainClass.playGachaId > 0 && gachaData.gachaID == this.controller.gachaMainClass.playGachaId)
				{
					this.mSaveIndex = j;
					this.currentGachaTabType = gachaData.GachaTabType;
					this.gachaTabInfoDataArray[gachaTabType].gachaID = gachaData.gachaID;
					this.gachaTabInfoDataArray[gachaTabType].index = array[gachaTabType].index;
				}
				else if (this.gachaTabInfoDataArray[gachaTabType].gachaID == 0)
				{
					this.gachaTabInfoDataArray[gachaTabType].gachaID = gachaData.gachaID;
					this.gachaTabInfoDataArray[gachaTabType].index = 0;
					this.kIndex = 0;
				}
				// After each entry, the counter holds the number of entries added so far to that
				// tab.
				array[gachaTabType].index++;
			}
		}
		// With no saved id and the requested tab empty, the first tab that has entries becomes
		// current. For example, if tab 0 is empty and tab 2 has entries, tab 2 is chosen.
		if (this.controller.gachaMainClass.playGachaId == 0 && array[(int)_tabType].index == 0)
		{
			for (int k = 0; k < 4; k++)
			{
				if (array[k].index > 0)
				{
					this.currentGachaTabType = (GachaData.TabType)k;
					break;
				}
			}
		}
	}
	/// <summary>
	/// Creates one thumbnail per gacha in the tab and sets the scroll spacing, pager and page
	/// labels. It finally sets bFirstLoadComplete so that scrolling is handled.
	/// </summary>
	private void MakeGachaBannerList(GachaData.TabType _tabType)
	{
		this.kThumbnailLength = this.gachaTabInfoDataArray[(int)_tabType].gachaList.Count;
		// This shares the tab's list, so the purchase handlers index the same entries that the
		// thumbnails show.
		this.mJewelGachaList = this.gachaTabInfoDataArray[(int)_tabType].gachaList;
		this.BannerListFrame.gameObject.SetActive(true);
		this.mThumbnailFrameList = new List<GameObject>();
		for (int i = 0; i < this.kThumbnailLength; i++)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(this.GachaThumbnailPrefab) as GameObject;
			// Clones are named "01", "02" and so on, one-based.
			gameObject.name = string.Format("{0:D2}", i + 1);
			GachaThumbnail component = gameObject.GetComponent<GachaThumbnail>();
			component.Init(this.gachaTabInfoDataArray[(int)_tabType].gachaList[i].banner_asset_name, null);
			component.Setting(this, i);
			gameObject.transform.parent = this.BannerListFrame.transform;
			// Every clone starts at the same local position until listTable.Reposition lays the
			// row out.
			gameObject.transform.localPosition = new Vector3(310f, -213f, 0f);
			gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			gameObject.SetActive(true);
			this.mThumbnailFrameList.Add(gameObject);
		}
		this.GachaThumbnailPrefab.SetActive(false);
		// Four banners give 1/3, putting them at 0, 0.333, 0.667 and 1; a single banner gives 1.
		this.fBetweenSize = ((this.kThumbnailLength - 1 > 0) ? (1f / (float)(this.kThumbnailLength - 1)) : 1f);
		this.listTable.Reposition();
		if (this.scrollViewSkip != null)
		{
			// The arrows are hidden when there are fewer than two banners.
			this.scrollViewSkip.ForceArrowDispOff = (this.kThumbnailLength < 2);
		}
		if (this.mPagerFrame != null)
		{
			this.mPagerFrame.Delete();
		}
		// The pager comes from the prefab's own component and is not instantiated; the previous
		// pager is deleted first.
		this.mPagerFrame = this.PagerFramePrefab.GetComponent<PagerFrame>();
		this.mPagerFrame.Init(this.PagePositionParent, this.kThumbnailLength);
		this.mPagerFrame.change(this.kIndex);
		if (this.kIndex > 0)
		{
			this.LabelList[33].text = string.Format("{0}/{1}", this.kIndex, this.kThumbnailLength);
		}
		else
		{
			this.LabelList[33].text = string.Empty;
		}
		if (this.kIndex + 1 < this.kThumbnailLength)
		{
			this.LabelList[34].text = string.Format("{0}/{1}", this.kIndex + 2, this.kThumbnailLength);
		}
		else
		{
			this.LabelList[34].text = string.Empty;
		}
		this.bFirstLoadComplete = true;
	}
	/// <summary>
	/// Names the LabelList slots in order; for example, 33 is PAGE_INFO_LEFT_TEXT and 34 is
	/// PAGE_INFO_RIGHT_TEXT.
	/// </summary>
	private enum LABEL_LIST_ID
	{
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
		MAX
	}
}
