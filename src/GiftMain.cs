/*
 * Runs a gift-selection menu: it builds a horizontal list of gift items from the user status
 * singleton, lets the player sort it, shows the tapped item's details in a side panel, and sends
 * an order request for the chosen character. Callers set the character with SetChara before Init,
 * because Init loads that character's model, and the list, built only on the first Init, marks
 * favorites against it. The inherited m_isDecide flag blocks taps and sorting while a fade or a
 * dialog close is running, and the fade-finished callbacks clear it again. Update keeps the
 * character model following touches and the device gyro.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class GiftMain : MenuBase
{
	//-------------------------------------------------------------
	public UITweener[] ActiveTweeners;
	public GameObject FadeMaskFull;

	public GameObject m_GiftItemFramePrefab;
	public GameObject m_GiftItemListBase;
	public GameObject GuardMask;
	public GameObject SelectedBase;
	public GameObject UnlockDialog;
	public UILabel m_GiftItemSortNameLabel;

	
	public GiftMainController m_Controller;
	/// <summary>
	/// Alpha tween on this menu's own object, reused for both the opening and closing cross-fade;
	/// only the closing one gets the hide callback attached.
	/// </summary>
	private TweenAlpha m_myAnim;
	public LAppModelTheatreBase m_LAppModelTheatreBase;

	public GyroBG m_GyroBG;

	/// <summary>
	/// Character whose model, voices, send checks and favorite icons the menu uses; tap_voice only
	/// has rows for IDs 1 to 7.
	/// </summary>
	private int m_CharaID;

	/// <summary>
	/// Sort modes; the values double as indexes into sort_name, so their order must match that
	/// array.
	/// </summary>
	public enum SORT {
		_NO = 0,
		_CHEAP,
		_EXPENSIVE,
		_NUMBER,
		_MAX
	};
	private bool m_initGiftItemList;
	/// <summary>
	/// Indexed by position in the user's gift list; hidden items leave null slots, so only indexes
	/// held in m_giftItemSortList point at real frames.
	/// </summary>
	private GameObject[] m_giftItemListObject;

	/// <summary>
	/// Indexes of displayed items in display order, sorted in place by CompareGiftItem.
	/// </summary>
	private List<int> m_giftItemSortList;
	private TextureAssetCallBack[] m_giftItemListTexsCb;
	private UITexture[] m_giftItemListTexs;
	/// <summary>
	/// Static, so the chosen sort survives across menu instances and is shared by the static
	/// comparer.
	/// </summary>
	private static SORT sort_type = SORT._CHEAP;
	private static string[] sort_name = {"なし", "安い順", "高い順", "所持数",};

	private TextureAssetCallBack m_selectedItemTexsCb;
	private UITexture m_selectedItemTexs;
	private UITexture m_selectedItemTexTarget;
	private GameObject m_selectedItemIcon;
	private GameObject m_selectedItemIconLd;

	private float lookat_timer;

	/// <summary>
	/// Gift list index of the highlighted item, -1 until the first selection.
	/// </summary>
	private int m_select_num = -1;

	/// <summary>
	/// One row per character, picked as character ID minus 1, with three tap voice cue names chosen
	/// at random.
	/// </summary>
	private string[,] tap_voice = { {"sv_01222", "sv_01223", "sv_01224",}
									,{"sv_02222", "sv_02223", "sv_02224",}
									,{"sv_03222", "sv_03223", "sv_03224",}
									,{"sv_04222", "sv_04223", "sv_04224",}
									,{"sv_05222", "sv_05223", "sv_05224",}
									,{"sv_06222", "sv_06223", "sv_06224",}
									,{"sv_07222", "sv_07223", "sv_07224",} };


	//-------------------------------------------------------------
	//フェードアニメ終了処理
	public void SetEnd()
	{
		// Blocks further input before the closing fade starts.
		m_isDecide = true;
		this.SetEndAnim();
	}
	//-------------------------------------------------------------
	//開始＆終了処理
	/// <summary>
	/// 開始アニメ再生
	/// </summary>
	private void SetBeginAnim()
	{
		this.FadeMaskFull.SetActive(false);

		//クロスフェード開始
		this.SetTweenAlpha(this.gameObject, ref this.m_myAnim, 0.0f, 1.0f, 0.2f, UITweener.Method.EaseIn);

		// Each tweener is played, rewound and played again so it restarts from its beginning even
		// if it was mid-run.
		foreach (UITweener tw in this.ActiveTweeners)
		{
			tw.Play(true);

			tw.ResetToBeginning();
			tw.Play(true);
		}
	}
	/// <summary>
	/// 終了アニメ再生
	/// </summary>
	private void SetEndAnim()
	{
		foreach (UITweener tw in this.ActiveTweeners)
		{
			tw.Play(false);

			tw.ResetToBeginning();
			tw.Play(false);
		}
		//クロスフェード開始
		this.SetTweenAlpha(this.gameObject, ref this.m_myAnim, 1.0f, 0.0f, 0.2f, UITweener.Method.EaseIn);
		//myAnimが終了したらSetActiveFalseを呼ぶようにする
		var del = new EventDelegate();
		del.Set(this, "EventSetActiveFalse" );
		EventDelegate.Add( this.m_myAnim.onFinished, del, true /* oneShot */);
	}
	/// <summary>
	/// 非アクティブ処理
	/// </summary>
	public void EventSetActiveFalse()
	{
		this.m_isDecide = false;
		this.FadeMaskFull.SetActive(false);
		//決定ボタン被りしない為非アクティブ処理に任せる
		this.gameObject.SetActive(false);
	}

	//-------------------------------------------------------------

	public void SetChara(int _id)
	{
		// Must be set before Init; the list's favorite icons read this value only when the list is
		// first built.
		this.m_CharaID = _id;
	}

	/// <summary>
	/// Texture-loaded callback for list icons: reveals the icon and hides the loading placeholder
	/// that shares its parent frame.
	/// </summary>
	public void ItemTexLoaded(UITexture _tex) {
		_tex.gameObject.SetActive(true);
		_tex.gameObject.transform.parent.FindChild("ItemIconLd").gameObject.SetActive(false);
	}

	/// <summary>
	/// Creates one frame per gift item that is held or salable; items with zero held that are not
	/// salable get no frame and stay out of the sort list. Each frame's labels depend on salable,
	/// isopen and price, and its button ID decides whether taps reach OnClickID.
	/// </summary>
	private void InitGiftItemList() {
		Int32 num = Singleton<UserStatus>.GetInstance().giftItemList.Count;

		this.m_giftItemListObject = new GameObject[num];
		this.m_giftItemSortList = new List<int>();

		this.m_giftItemListTexs = new UITexture[num];
		this.m_giftItemListTexsCb = new TextureAssetCallBack[num];
		Int32 emotional = Singleton<UserStatus>.GetInstance().playerState.emotional;
		for (int i = 0; i < num; i++) {
			var item = Singleton<UserStatus>.GetInstance().giftItemList[i];
			if ( (item.num == 0) && (!item.salable)) continue;                 //非表示にする

			GameObject gObj = (GameObject)Instantiate(m_GiftItemFramePrefab);
			gObj.transform.parent = m_GiftItemListBase.transform;
			gObj.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
			gObj.name = "GiftItem" + i;

			var icon = gObj.transform.FindChild("ItemIcon").gameObject;
			this.m_giftItemListTexs[i] = icon.GetSafeComponent<UITexture>();
			icon.SetActive(false);
			gObj.transform.FindChild("ItemIconLd").gameObject.SetActive(true);
			// Starts the icon load; ItemTexLoaded swaps the placeholder for the icon once the
			// texture arrives.
			this.m_giftItemListTexsCb[i] = new TextureAssetCallBack(ref this.m_giftItemListTexs[i], item.fileIconS, ItemTexLoaded);

			if (item.salable)
			{
				if (item.isopen)
				{
				    // Opened items with no price show the free label and hide price, count and
				    // their backing.
				    if ( item.price > 0 )
				    {
				        gObj.transform.FindChild("FreeLabel").gameObject.SetActive(false);
				        gObj.transform.FindChild("EpIcon").gameObject.SetActive(true);
				        var priceLabel = gObj.transform.FindChild("PriceLabel").gameObject;
				        priceLabel.SetActive(true);

				        string priceStr;
				        // The price turns red when the player's emotional value is below it, e.g.
				        // 150 held against a price of 200.
				        if (emotional < item.price)
				        {
				            priceStr = "[ff0000]" + item.price.ToString();
				        }
				        else
				        {
				            priceStr = item.price.ToString();
				        }
				        priceLabel.GetSafeComponent<UILabel>().text = priceStr;
						string numberStr;
						if ( item.num > 0 )
						{
							numberStr = "x" + item.num.ToString();
						}
						else
						{
							//0なので文字を赤く表示
							numberStr = "x" + "[ff0000]" + item.num.ToString();
						}
				        gObj.transform.FindChild("NumLabel").GetComponent<UILabel>().text = numberStr;
				    }
				    else
				    {
				        gObj.transform.FindChild("FreeLabel").gameObject.SetActive(true);
				        gObj.transform.FindChild("PriceLabel").gameObject.SetActive(false);
				        gObj.transform.FindChild("EpIcon").gameObject.SetActive(false);
				        gObj.transform.FindChild("NumLabel").gameObject.SetActive(false);
				        gObj.transform.FindChild("NumBase").gameObject.SetActive(false);
				    }
				}
				else
				{
				    // Locked salable items show the unlock-condition text in place of a price and
				    // hide the count.
				    gObj.transform.FindChild("FreeLabel").gameObject.SetActive(false);
				    gObj.transform.FindChild("EpIcon").gameObject.SetActive(true);
				    var priceLabel = gObj.transform.FindChild("PriceLabel").gameObject;
				    priceLabel.SetActive(true);
				    priceLabel.GetSafeComponent<UILabel>().text = "[ffeb04]開放条件";
				    gObj.transform.FindChild("NumLabel").gameObject.SetActive(false);
				    gObj.transform.FindChild("NumBase").gameObject.SetActive(false);
				}
			}
			else
			{
				//購入品ではなくて、入手式アイテムです。
				gObj.transform.FindChild("FreeLabel").gameObject.SetActive(false);
				gObj.transform.FindChild("EpIcon").gameObject.SetActive(true);
				var priceLabel = gObj.transform.FindChild("PriceLabel").gameObject;
				priceLabel.SetActive(true);
				priceLabel.GetSafeComponent<UILabel>().text = "[ff0000]－";
				string numberStr;
				if ( item.num > 0 )
				{
						numberStr = "x" + item.num.ToString();
				}
				else
				{
						//0なので文字を赤く表示
						numberStr = "x" + "[ff0000]" + item.num.ToString();
				}
				gObj.transform.FindChild("NumLabel").GetComponent<UILabel>().text = numberStr;
			}

			var btnMsgID = gObj.GetComponent<BtnMessageOnClickID>();
			btnMsgID.OnClickNotify = this.gameObject;
			// A frame is tappable if the item is held, still locked (so a tap can open the unlock
			// dialog), or salable and free or affordable; otherwise its ID is -1, which OnClickID
			// ignores, and frame and icon are dimmed to half grey.
			if ( (item.num  > 0) ||
				 (item.isopen == false) ||
			     (item.salable && ( item.price <= 0 || emotional >= item.price) ) )
			{
			    btnMsgID.ID = (Int32)i;
			}
			else
			{
			    btnMsgID.ID = -1;
			    gObj.GetSafeComponent<UIWidget>().color = new Color(0.5f, 0.5f, 0.5f);

			    icon.GetSafeComponent<UIWidget>().color = new Color(0.5f, 0.5f, 0.5f);
			}
			var newbie = false;
			if (item.isopen)
			{
			    // Per-item PlayerPrefs key: the NEW badge shows only the first time an opened item
			    // is listed, because the key is written at once and saved after the loop.
			    var newbieKey = "GiftItem" + item.stdId + "Newbie";
			    if ( !PlayerPrefs.HasKey(newbieKey) )
			    {
			        newbie = true;
			        PlayerPrefs.SetInt(newbieKey, 0);
			    }
			}
			gObj.transform.FindChild("NewIcon").gameObject.SetActive(newbie);

			gObj.transform.FindChild("LockFrame").gameObject.SetActive(!item.isopen);
			//[M-123] キャラのお気に入り発生で中身が入る場合はオレンジになる
			int fav_chara = 0;
			// Shows the current character's favorite icon only if a favorite entry of type
			// ISEKAI_TEXT1 or later names this character and the item has already been sent to it.
			if (( item.favList != null )&&( item.sendCharaIDs != null )&&(item.sendCharaIDs.Count > 0)) {
				foreach (GiftData.GiftItem.favData fd in item.favList ){
					if ((fd.type >= GiftData.GiftItem.FAVTYPE.ISEKAI_TEXT1)&&( m_CharaID == fd.charaID )&&( item.sendCharaIDs.Contains(fd.charaID) )){
						fav_chara = fd.charaID;
						break;
					}
				}
			}
			if ( fav_chara == 0 ){
				gObj.transform.FindChild("CharaIcon1").gameObject.SetActive(false);
			}else{
				var chara_icon = gObj.transform.FindChild("CharaIcon1");
				chara_icon.gameObject.SetActive(true);
				chara_icon.GetSafeComponent<UISprite>().spriteName = "icon_favorite_" + fav_chara;
			}

			this.m_giftItemListObject[i] = gObj;
			this.m_giftItemSortList.Add(i);
		}
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Orders by the static sort_type and breaks ties, including every pair under _NO, by stdId.
	/// Example under _CHEAP: prices 300 and 100 give 200, so the 100 item comes first; under
	/// _NUMBER larger held counts come first.
	/// </summary>
	private static int CompareGiftItem(int a, int b)
	{
		GiftData.GiftItem ia = Singleton<UserStatus>.GetInstance().giftItemList[a];
		GiftData.GiftItem ib = Singleton<UserStatus>.GetInstance().giftItemList[b];

		int result = 0;
		switch (sort_type) {
			case SORT._NO: break;
			case SORT._CHEAP: result = ia.price - ib.price; break;
			case SORT._EXPENSIVE: result = ib.price - ia.price; break;
			case SORT._NUMBER: result = ib.num - ia.num; break;
		}
		if (result == 0) {
			result = ia.stdId - ib.stdId;
		}
		return result;
	}

	public void SortGiftItemList()
	{
		this.m_giftItemSortList.Sort(CompareGiftItem);

		int localPositionNum = 0;
		foreach (int key in this.m_giftItemSortList) {
			GameObject gObj = this.m_giftItemListObject[key];
			// Lays frames out left to right 150 units apart, so the third sorted item sits at x =
			// 300.
			gObj.transform.localPosition = new Vector3(150 * localPositionNum, 6.96f, 0.0f);
			localPositionNum++;
		}
	}

	private void SetSortName()
	{
		m_GiftItemSortNameLabel.text = sort_name[(int)sort_type];
	}

	public void PressSortGiftItemToggle()
	{
		if (this.m_isDecide) { return; }

		// Cycles _CHEAP, _EXPENSIVE, _NUMBER and back to _CHEAP; the toggle never selects _NO.
		sort_type += 1;
		if (sort_type >= SORT._MAX) sort_type = SORT._CHEAP;

		SetSortName();
		SortGiftItemList();

		var scrollView = this.m_GiftItemListBase.GetSafeComponent<UIScrollView>();
		// After a re-sort the scroll returns to its start and the selection moves to the first
		// usable item in the new order.
		scrollView.ResetPosition();

		SetSelectedItem(GetActiveTopItemNum());
	}

	/// <summary>
	/// First opened item in the current sort order that the player holds or can get for free or
	/// afford. It returns the first listed item when none qualify.
	/// </summary>
	private int GetActiveTopItemNum()
	{
		int plan_get_ep = Singleton<UserStatus>.GetInstance().playerState.emotional;
		foreach (int key in this.m_giftItemSortList) {
			GiftData.GiftItem giftItem = Singleton<UserStatus>.GetInstance().giftItemList[key];
			if (giftItem.isopen)
			{
			    if ( (giftItem.num  > 0)||(giftItem.salable && ( giftItem.price <= 0 || plan_get_ep >= giftItem.price)) ) {
					return key;
				}
			}
		}
		if (this.m_giftItemSortList.Count > 0)
		{
			return this.m_giftItemSortList[0];
		}
		return 0;
	}


	/// <summary>
	/// Polls once per frame until the list icon's texture has loaded, then copies it into the
	/// detail panel and swaps out the loading placeholder.
	/// </summary>
	public IEnumerator ItemSelectedTexLoadWait()
	{
		while (this.m_selectedItemTexTarget.mainTexture == null)
		{
			yield return null;
		}
		m_selectedItemTexs.mainTexture = this.m_selectedItemTexTarget.mainTexture;

		this.SelectedBase.transform.FindChild("ItemIcon").gameObject.SetActive(true);
		this.SelectedBase.transform.FindChild("ItemIconLd").gameObject.SetActive(false);
	}

	/// <summary>
	/// Updates the highlight frame and detail panel for a gift list index and returns true only
	/// when the selection actually changed; the panel is activated either way.
	/// </summary>
	private bool SetSelectedItem(int _list_num)
	{
		bool select_changed = false;
		if (this.m_select_num != _list_num)
		{
			select_changed = true;
			if (this.m_select_num >= 0)
			{
				this.m_giftItemListObject[this.m_select_num].transform.FindChild("SelectFrame").gameObject.SetActive(false);
				// The selection sound plays only when switching away from an earlier selection,
				// not on the first one.
				this.SelectedBase.GetSafeComponent<AdxSoundPlay>().Play();
			}

			this.m_select_num = _list_num;
			var giftItemObject = this.m_giftItemListObject[this.m_select_num].transform;

			var selectedFrame = giftItemObject.FindChild("SelectFrame").gameObject;
			selectedFrame.SetActive(true);
			var selectedFrameTween = selectedFrame.GetSafeComponent<UITweener>();
			selectedFrameTween.ResetToBeginning();
			selectedFrameTween.PlayForward();

			var giftItem = Singleton<UserStatus>.GetInstance().giftItemList[_list_num];
			var selectedItem = SelectedBase.transform;
			selectedItem.FindChild("ItemName").GetComponent<UILabel>().text = giftItem.name;

			this.m_selectedItemTexTarget = giftItemObject.FindChild("ItemIcon").GetComponent<UITexture>();
			if (this.m_selectedItemIcon == null)
			{
				this.m_selectedItemIcon = selectedItem.FindChild("ItemIcon").gameObject;
			}

			// When the list icon is already loaded its texture is reused directly; otherwise the
			// panel shows the loading placeholder and the coroutine fills it in later.
			if (this.m_selectedItemTexTarget.mainTexture != null)
			{
				this.m_selectedItemIcon.SetActive(true);
				this.m_selectedItemIcon.GetComponent<UITexture>().mainTexture = this.m_selectedItemTexTarget.mainTexture;
			}
			else
			{
				base.StopCoroutine(ItemSelectedTexLoadWait());
				this.m_selectedItemIcon.SetActive(true);
				this.m_selectedItemTexs = this.m_selectedItemIcon.GetSafeComponent<UITexture>();

				new TextureAssetCallBack(ref this.m_selectedItemTexs, null, null);//解放時にテクスチャが解放されてクッソ重かったので放置するよ
				this.m_selectedItemTexs.mainTexture = null;
				this.m_selectedItemIcon.SetActive(false);

				if (this.m_selectedItemIconLd == null)
				{
					this.m_selectedItemIconLd = selectedItem.FindChild("ItemIconLd").gameObject;
				}
				this.m_selectedItemIconLd.SetActive(true);
				base.StartCoroutine(ItemSelectedTexLoadWait());
			}
			//[M-122]カウントインジケータ
			//キャラに渡せるかどうか
			bool sendable;
			// sendable is true only when this item has already been sent to the current character.
			if (giftItem.sendCharaIDs != null) {
				sendable = giftItem.sendCharaIDs.Contains(m_CharaID);
			}else{
				sendable = false;
			}

			//キャラのお気に入りを抽出
			var fav_chara = new List<int>();
			var num_isekai_text = 0;
			// Counts favorite entries of type ISEKAI_TEXT1 or later and collects the characters
			// among them that have already received the item.
			if ((giftItem.favList != null)&&(giftItem.sendCharaIDs != null)){
				foreach (GiftData.GiftItem.favData fd in giftItem.favList){
					if (fd.type >= GiftData.GiftItem.FAVTYPE.ISEKAI_TEXT1){
						num_isekai_text++;
						if ((giftItem.sendCharaIDs.Count > 0)&&(giftItem.sendCharaIDs.Contains(fd.charaID))){
							fav_chara.Add(fd.charaID);
						}
					}
				}
			}
			if (num_isekai_text > 0){
				//表示が消えなくなったので一度消してから表示ではなく、毎回書き替え
				if (fav_chara.Count > 0){
					var chara_icons = selectedItem.FindChild("FavIconBase");
					chara_icons.gameObject.SetActive(true);
					// Only seven icon slots exist, so favorites beyond the seventh are not shown.
					for (int i = 0; i < 7; i++){
						var icon_i = chara_icons.FindChild("FavIcon" + (i + 1)).gameObject;
						if (i < fav_chara.Count){
							icon_i.SetActive(true);
							icon_i.GetSafeComponent<UISprite>().spriteName = "icon_favorite_" + fav_chara[i];
						}else{
							icon_i.SetActive(false);
						}
					}
					selectedItem.FindChild("FavIconLabel").gameObject.SetActive(false);
				}else{
					// With favorites present but none yet sent to their characters, the label
					// replaces the icon row.
					selectedItem.FindChild("FavIconBase").gameObject.SetActive(false);
					selectedItem.FindChild("FavIconLabel").gameObject.SetActive(true);
				}
			}else{
				selectedItem.FindChild("FavIconBase").gameObject.SetActive(false);
				selectedItem.FindChild("FavIconLabel").gameObject.SetActive(false);
			}

			// Gauge text tiers by tension: under 50, under 100, under 200, then 200 or more; e.g.
			// 120 picks the third tier. Items not yet sent to this character hide the tier behind
			// question marks.
			string toleranceText = "[000000]ゲージ：";
			if (!sendable)
			{
				toleranceText += "[ff0000]？？？[-]アップ";
			}
			else if (giftItem.tension < 50)
			{
				toleranceText += "小アップ";
			}
			else if (giftItem.tension < 100)
			{
				toleranceText += "中アップ";
			}
			else if (giftItem.tension < 200)
			{
				toleranceText += "大アップ";
			}
			else
			{
				toleranceText += "超アップ";
			}
			selectedItem.FindChild("ItemDetail1").GetComponent<UILabel>().text = toleranceText;
			// Priced items show the held count dropping by one when any are held, e.g. 3 → 2;
			// otherwise the emotional value minus the price, e.g. 500 → 300 for a price of 200.
			if (giftItem.price > 0)
			{
				if (giftItem.num > 0)
				{
					selectedFrame = selectedItem.FindChild("ItemDetail3").gameObject;
					selectedFrame.SetActive(true);
					selectedFrame.GetComponent<UILabel>().text = "[000000]所持：" + giftItem.num + " → " + Utility.ColorParameterDownStr + (giftItem.num - 1);
					selectedItem.FindChild("EpIcon").gameObject.SetActive(false);
					selectedItem.FindChild("ItemDetail2").gameObject.SetActive(false);
				}
				else
				{
					Int32 emotional = Singleton<UserStatus>.GetInstance().playerState.emotional;
					selectedFrame = selectedItem.FindChild("ItemDetail2").gameObject;
					selectedFrame.SetActive(true);
					selectedFrame.GetComponent<UILabel>().text = "[000000]" + emotional + " → " + Utility.ColorParameterDownStr + (emotional - giftItem.price);
					selectedItem.FindChild("EpIcon").gameObject.SetActive(true);
					selectedItem.FindChild("ItemDetail3").gameObject.SetActive(false);
				}
			}
			else
			{
				selectedItem.FindChild("ItemDetail2").GetComponent<UILabel>().text = "[ff8000]無料";
				selectedItem.FindChild("EpIcon").gameObject.SetActive(false);
				selectedItem.FindChild("ItemDetail3").gameObject.SetActive(false);
			}

			selectedFrameTween = this.SelectedBase.GetSafeComponent<UITweener>();
			if (selectedFrameTween != null)
			{
				selectedFrameTween.ResetToBeginning();
				selectedFrameTween.PlayForward();
			}
		}
		this.SelectedBase.SetActive(true);

		return select_changed;
	}

	//-------------------------------------------------------------
	// リクエスト
	private void GiftItemRequest()
	{
		// Sends the order for the selected item by the tutorial or normal path, then mirrors it
		// locally: the held count drops by one if any are held, and the character joins
		// sendCharaIDs once, so later selections treat the item as sendable.
		if (this.m_select_num >= 0)
		{
			var giftItem = Singleton<UserStatus>.GetInstance().giftItemList[this.m_select_num];
			if (!m_Controller.IsTutorial())
			{
				MonoSingleton<RequestManager>.GetInstance().RequestOrderGiftItem(this.m_CharaID, giftItem.stdId);
			}
			else
			{
				MonoSingleton<RequestManager>.GetInstance().RequestOrderGiftItemTutorial(this.m_CharaID, giftItem.stdId);
			}
			Singleton<UserStatus>.GetInstance().giftItemList[this.m_select_num].newbie = false;
			if (Singleton<UserStatus>.GetInstance().giftItemList[this.m_select_num].num > 0)
			{
				Singleton<UserStatus>.GetInstance().giftItemList[this.m_select_num].num -= 1;
			}
			if (Singleton<UserStatus>.GetInstance().giftItemList[this.m_select_num].sendCharaIDs == null)
			{
				Singleton<UserStatus>.GetInstance().giftItemList[this.m_select_num].sendCharaIDs = new List<int>();
			}
			if (!Singleton<UserStatus>.GetInstance().giftItemList[this.m_select_num].sendCharaIDs.Contains(m_CharaID))
			{
				Singleton<UserStatus>.GetInstance().giftItemList[this.m_select_num].sendCharaIDs.Add(m_CharaID);
			}
		}
	}

	//-------------------------------------------------------------
	//ここから基本操作
	// Use this for initialization
	void Awake()
	{
		this.m_isDecide = false;
	}
	void OnEnable()
	{
		//開始演出
		this.SetBeginAnim();
	}

	/// <summary>
	/// Loads the character model, builds and sorts the list only on the first call, then resets the
	/// scroll and selects the first usable item.
	/// </summary>
	public void Init() {
		var charaNameID = StorySceneView.GetCharaNameID(this.m_CharaID);
		
		this.m_LAppModelTheatreBase.SetModel(charaNameID);

		if (!m_initGiftItemList) {
			InitGiftItemList();
			SetSortName();
			SortGiftItemList();
			m_initGiftItemList = true;
		}

		var scrollView = this.m_GiftItemListBase.GetSafeComponent<UIScrollView>();
		scrollView.ResetPosition();

		SetSelectedItem(GetActiveTopItemNum());
	}

	//-----------------------------------------------------------
	// 通常処理
	// --Use this for initialization
	private void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// fovmove
		if(m_LAppModelTheatreBase.GetModel() != null )
		{
			// While the pointer is held the model looks at it; after release it keeps that gaze
			// for 3 seconds, then returns to its default look.
			if( Input.GetMouseButton(0)){
				m_LAppModelTheatreBase.GetModel().SetLookAtScreen( Input.mousePosition.x, Input.mousePosition.y );
				lookat_timer = 3.0f;
			}else{
				lookat_timer -= Time.deltaTime;
				if (lookat_timer <= 0.0f)
				{
					m_LAppModelTheatreBase.GetModel().SetLookAtScreen();
				}
			}
			// Gyro angle is scaled by -1/5 and clamped to [-1, 1]; an angle of 10 gives -2,
			// clamped to -1.
			float gyroX = Mathf.Clamp(-m_GyroBG.GetAngleY/5.0f, -1.0f, 1.0f);
			m_LAppModelTheatreBase.GetModel().setAccel( gyroX, 0, 0);
		}
	}


	//-----------------------------------------------------------
	//イベントトリガー
	/// <summary>
	/// ボタン押下
	/// </summary>
	public void OnClickID(int _id)
	{
		// Locked items open the unlock dialog; opened ones are selected, with a tap voice only
		// when the selection changed and no voice is already playing.
		if (this.m_isDecide) { return; }
		if (_id >= 0)
		{
			GiftData.GiftItem giftItem = Singleton<UserStatus>.GetInstance().giftItemList[_id];
			if (giftItem.isopen)
			{
				if (this.SetSelectedItem(_id))
				{
					if(m_LAppModelTheatreBase.GetModel() != null && !m_LAppModelTheatreBase.GetModel().isVoicePlaying()) 
					{
						string cue_sheet = AdxSoundManager.CueSheetName[1];
						// Random.Range with int bounds excludes the upper bound, so the column is
						// 0 to 2.
						string cue_name = this.tap_voice[(this.m_CharaID - 1), UnityEngine.Random.Range(0, 3)];
						m_LAppModelTheatreBase.SetVoice(cue_sheet, cue_name, 0.5f, 1.0f);
					}
				}
			}
			else
			{
				OpenUnlockDialog(giftItem.unlockText);
			}
		}
	}
	public void OpenUnlockDialog(string _msg)
	{
		this.UnlockDialog.SetActive(true);
		this.UnlockDialog.transform.FindChild("LabelMsg").GetSafeComponent<UILabel>().text = _msg;

		this.GuardMask.SetActive(true);
		var dialogTween = this.UnlockDialog.GetSafeComponent<UITweener>();
		// Clears any close callback left on the shared tween so opening the dialog does not
		// trigger CloseUnlockDialog.
		dialogTween.onFinished.Clear();
		dialogTween.PlayForward();
		dialogTween.ResetToBeginning();
		dialogTween.PlayForward();
	}
	public void PressCloseUnlockDialog()
	{
		// Blocks input until the reverse tween finishes and CloseUnlockDialog clears the flag.
		this.m_isDecide = true;
		var dialogTween = this.UnlockDialog.GetSafeComponent<UITweener>();
		var del = new EventDelegate();
		del.Set(this, "CloseUnlockDialog");
		EventDelegate.Add(dialogTween.onFinished, del, true);
		dialogTween.PlayReverse();
		dialogTween.ResetToBeginning();
		dialogTween.PlayReverse();
	}
	public void CloseUnlockDialog()
	{
		this.UnlockDialog.SetActive(false);
		this.GuardMask.SetActive(false);
		this.m_isDecide = false;
	}


	/// <summary>
	/// 決定ボタン押下
	/// </summary>
	public void PressChangeSubMode()
	{
		if (this.m_isDecide) { return; }

		// The order request goes out before the fade, and m_isDecide stays set until
		// EventPressChangeSubMode switches the controller mode.
		this.GiftItemRequest();

		this.FadeMaskFull.SetActive(true);
		TweenAlpha myAnim = null;
		this.SetTweenAlpha(FadeMaskFull, ref myAnim, 0.0f, 1.0f, 0.5f, UITweener.Method.EaseIn);

		//アニメ終了後EventPressChangeSubModeを呼ぶようにする
		var del = new EventDelegate();
		del.Set(this, "EventPressChangeSubMode");
		EventDelegate.Add(myAnim.onFinished, del, true);
		this.m_isDecide = true;
	}
	/// <summary>
	/// 決定終了処理
	/// </summary>
	public void EventPressChangeSubMode()
	{
		this.m_isDecide = false;
		// Hands control back to the controller by switching it to the gift scene mode once the
		// fade-out has finished.
		m_Controller.Mode = GiftMainController.MODE.gift_SCENE;
	}

}
