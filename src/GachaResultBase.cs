/*
 * Shows the outcome of a gacha draw and offers the next draw or follow-up actions. Init lays out
 * the drawn cards, either one large thumbnail or a fixed grid of medium ones, and writes the
 * summary label. It then chooses the free, ticket or jewel retry frame from the result type and
 * fills its cost labels, which can be replaced by the gacha's once or times setting data. The
 * retry buttons reuse the mGachaData and kDrawCount that Init stored, so Init has to run before
 * any button is pressed. Merge and sell collect the data ids of cards not sent to the present box,
 * and enabling the object refreshes the menu badges.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GachaResultBase : GachaBase, CardThumbnailInterface
{
	/// <summary>
	/// Indexes into LabelList; MAX sizes that array, so the inspector entries have to follow this
	/// exact order.
	/// </summary>
	private enum LABEL_LIST_ID
	{
		FREE_POINT_TOP = 0,
		FREE_TIMES_TEXT,
		FREE_TIMES_BTN,
		TICKET_NUM_TOP,
		TICKET_NUM_TEXT,
		TICKET_NUM_BTN,
		JEWEL_TIMES_TOP,
		JEWEL_TIMES_TEXT,
		JEWEL_TIMES_BTN,
		INFORMATION,
		JEWEL_BALLON_TEXT,		// 独自ジュエルガチャで利用
		TICKET_BALLON_TEXT,		// 独自ガチャチケットガチャで利用
		TICKETCOST_NAME_TEXT,	// 独自ガチャチケットガチャで利用
		JEWEL_TITLE_TEXT,		// 独自ジュエルガチャで利用
		JEWEL_TIMES_NAME_TEXT,	// 独自ガチャチケットガチャで利用
		MAX
	}
	public UILabel[]			LabelList						= new UILabel[(int)LABEL_LIST_ID.MAX];
	public GachaMainController	controller;
	public GameObject			CardDetailDispPrefab;
	public CardThumbnail		PrefabCardThumbnailL;
	public CardThumbnail		PrefabCardThumbnailM;
	public Transform			TransResultSingle;
	public Transform			TransResultList;
	public GameObject			FrameFreeGacha;
	public GameObject			FrameTicketGacha;
	public GameObject			FrameJewelGacha;

	/// <summary>
	/// Layout values for thumbnail placement; the grid arithmetic that uses them is worked through
	/// where each slot is positioned.
	/// </summary>
	private const float			RESULT_SINGLE_SCALE				= 0.65f;
	private const float			RESULT_SINGLE_START_X			= 380f;
	private const float			RESULT_SINGLE_START_Y			= -240f;
	private const float			RESULT_LIST_START_X				= 90f;
	private const float			RESULT_LIST_START_Y				= -120f;
	private const float			RESULT_LIST_BETWEEN_W			= 140f;
	private const float			RESULT_LIST_BETWEEN_H			= -220f;
	private const int			RESULT_LIST_LENGTH			    = 5;
	
	// カード一覧.
    private List<GameObject>    mResultCardList                 = null;
	// 結果データ.
	private OrderData.GachaResultData		mResultData			= null;

	// 説明文の配列.
	private static readonly		string[]	DialogMasssageTemplate =
	{
		"獲得したキャストが全て\nプレゼントＢＯＸに送られたため\n",
	};

	void Awake()
	{
		;
	}
	
	// Use this for initialization
	void Start()
	{
		;
	}
	
	// Update is called once per frame
	void Update()
	{
		;
	}

	/// <summary>
	/// Precondition: getBox holds at least one entry, because the single-card branch reads index 0
	/// without checking the count.
	/// </summary>
	public void Init(
		OrderData.GachaResultData	_resultData,
		GachaData					_gachaData)
	{
		mGachaData		= _gachaData;
		mResultData		= _resultData;
		// Starts as the number of cards just drawn; only the free case replaces it, so in the
		// jewel cases it still equals getBox.Count.
		kDrawCount		= _resultData.getBox.Count;
		
		// Hide
		TransResultSingle.gameObject.SetActive(false);
		TransResultList.gameObject.SetActive(false);
		FrameFreeGacha.SetActive(false);
		FrameTicketGacha.SetActive(false);
		FrameJewelGacha.SetActive(false);
		
		// Calling Init again destroys the thumbnails from the previous result before new ones are
		// built.
		if( mResultCardList != null )
		{
			// 結果が入ってたら削除.
			foreach(GameObject obj in mResultCardList)
			{
				Destroy(obj);
			}
		}
		mResultCardList = new List<GameObject>();

		bool is_present = false;

		if( _resultData.getBox.Count > 1 )
		{
			// リスト表示.
			TransResultList.gameObject.SetActive(true);

			// 重複防止用
			List<int> dup_list	= new List<int>();
			// Always builds ten slots (RESULT_LIST_LENGTH*2) whatever the draw count; slots past
			// getBox.Count get a null card and show as empty thumbnails, and results beyond ten
			// are not shown.
			for( int i=0; i<RESULT_LIST_LENGTH*2; i++ )
			{
				int	index				= i + 1;
				CardData _card			= (_resultData.getBox.Count <= i)? null:_resultData.getBox[ i ].card;
				GameObject obj			= (GameObject)Instantiate( PrefabCardThumbnailM.gameObject );
				obj.transform.parent	= TransResultList;
				obj.transform.localScale	= new Vector3( 1.0f, 1.0f, 1.0f );
				// Five columns per row; for i=7, x=2 and y=1, so jx=90+2*140=370 and
				// jy=-120+1*(-220)=-340.
				int x					= (i % RESULT_LIST_LENGTH);
				int y					= (i / RESULT_LIST_LENGTH);
				float jx				= RESULT_LIST_START_X + (x * RESULT_LIST_BETWEEN_W);
				float jy				= RESULT_LIST_START_Y + (y * RESULT_LIST_BETWEEN_H);
				obj.transform.localPosition	= new Vector3( jx, jy );
				// Names and thumbnail indexes are 1-based, while i indexes getBox from 0.
				obj.name				= ( index ).ToString();

				CardThumbnail thumb		= obj.GetComponent<CardThumbnail>();
				thumb.Init( index, _card, false, true );
				if ( _card != null )
				{
					// Only the first card with a given mstId can show the new mark; a later
					// duplicate stays unmarked even when its own isNew is set.
					bool is_new			= (_resultData.getBox[ i ].isNew) && (dup_list.IndexOf( _card.mstId ) < 0);
					// Empty slots get no interface, so only real cards call back into
					// onPressCardThumbnail and onHoldCardThumbnail.
					thumb.SetInterface(this, null);
					thumb.SettingIcon( false, index, is_new );
					dup_list.Add( _card.mstId );
				}

				mResultCardList.Add( obj );
				
				// One card sent to the present box is enough to add the overflow note to the
				// summary.
				if ( _card != null && _resultData.getBox[ i ].isGotoPresentBox )
				{
					is_present		= true;
				}
			}
		}
		else
		{
			// シングル表示.
			int	index					= 1;
			TransResultSingle.gameObject.SetActive(true);
			CardData			_card	= _resultData.getBox[ 0 ].card;
			GameObject obj				= (GameObject)Instantiate( PrefabCardThumbnailL.gameObject );
			obj.transform.parent		= TransResultSingle;
			obj.transform.localScale	= new Vector3( RESULT_SINGLE_SCALE, RESULT_SINGLE_SCALE, 1.0f );
			obj.transform.localPosition	= new Vector3( RESULT_SINGLE_START_X, RESULT_SINGLE_START_Y );
			obj.name					= ( index ).ToString();
			
			CardThumbnail thumb			= obj.GetComponent<CardThumbnail>();
			thumb.Init( index, _card, false, true );
			thumb.SetInterface(this, null);
			thumb.SettingIcon( false, index, _resultData.getBox[ 0 ].isNew );
			mResultCardList.Add( obj );
			
			if ( _resultData.getBox[ 0 ].isGotoPresentBox )
			{
				is_present					= true;
			}
		}

		// The count comes from getBox.Count, not from the ten slots built in list mode.
		LabelList[(int)LABEL_LIST_ID.INFORMATION].text
			= Utility.ColorDefaultTextStr +
			  "キャスト [FF9600]"   + 
			_resultData.getBox.Count + 
			Utility.ColorDefaultTextStr +
			" 枚獲得";

		// プレゼントボックスのある場合はメッセージ出力.
		if ( is_present )
		{
			LabelList[(int)LABEL_LIST_ID.INFORMATION].text +=
			"：あふれたキャストはプレゼントＢＯＸに送られました";
		}
		
		// ガチャによって呼び出し方法が多少違うので、分けてある.
		switch(_resultData.type)
		{
		// フリー.
		case GachaData.TYPE.FREE:
			FrameFreeGacha.SetActive(true);
            if( _resultData.getBox.Count > 1 )
            {
				// For a multi-draw free gacha, the next retry count is recalculated from the
				// user's current free points and clamped to at least 1.
				kDrawCount = Singleton<UserStatus>.GetInstance().CalcGachaPlayNumByFree(mGachaData);
				if( kDrawCount <= 0 )
				{
					// 表示回数が表示できなくなったら最低1回に戻しておく.
					kDrawCount = 1;
				}
            }

			int user_gacha_point 			= Singleton<UserStatus>.GetInstance().playerState.gacha;
			int cost_point					= mGachaData.costP;
			// Free cost is count times costP; for example, 10 draws at costP 20 shows 200.
			int cost_jewel					= kDrawCount * cost_point;

			LabelList[(int)LABEL_LIST_ID.FREE_POINT_TOP].text	= user_gacha_point.ToString();
			LabelList[(int)LABEL_LIST_ID.FREE_TIMES_TEXT].text	= kDrawCount + "回";
			LabelList[(int)LABEL_LIST_ID.FREE_TIMES_BTN ].text	= cost_jewel.ToString();
			LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_BTN ].color	= new Color( 1.0f, 0.925f, 0.1f, 1f );
			break;
		// ジュエル.
		case GachaData.TYPE.JEWEL:
		case GachaData.TYPE.TOLL_JEWEL:
			controller.gachaMainClass.playGachaId = _gachaData.gachaID;
			// チケットで引けるガチャ
			GachaData.TicketInfoData	ticket_info	= new GachaData.TicketInfoData();
			// Fills ticket_info through ref; the ticket frame also requires that a ticket was
			// really spent, which the next check confirms.
			bool is_ticket	= _gachaData.IsPossibleTicketGachaResult( ref ticket_info, kDrawCount );
			LabelList[(int)LABEL_LIST_ID.TICKETCOST_NAME_TEXT].text = ticket_info.ticketName + ":";

			// 本当に1枚消費しているか.
			if ( is_ticket )
			{
				// Ticket mode survives only if a used asset matches the ticket id; otherwise the
				// jewel frame is shown instead.
				is_ticket	= false;
				foreach( AssetData.Asset use_asset in _resultData.usedAssets )
				{
					if ( use_asset.assetId == ticket_info.ticketId )
					{
						is_ticket	= true;
					}
				}
			}

			if ( is_ticket )
			{
				// チケットの設定.
				FrameTicketGacha.SetActive(true);
				LabelList[(int)LABEL_LIST_ID.TICKET_NUM_TOP].text			= ticket_info.ticketNum.ToString();
				UITexture icon = FrameTicketGacha.transform.Find("btnBuy/frame/img").GetComponent<UITexture>();
				icon.mainTexture = null;
				new TextureAssetCallBack(ref icon, "item_i_"+ticket_info.ticketId, null);
				LabelList[(int)LABEL_LIST_ID.TICKET_NUM_TEXT].text			= kDrawCount + "回";
				LabelList[(int)LABEL_LIST_ID.TICKET_NUM_BTN].text			= ticket_info.ticketCost.ToString();
			}
			else
			{
				// ジュエルの設定.
				FrameJewelGacha.SetActive(true);
				int user_gacha_jewel	= _gachaData.GetJewelNum();
				int draw_num			= _resultData.getBox.Count;
				// Base jewel cost is draws times costCP, e.g. 10 draws at 50 gives 500.
				cost_jewel			= draw_num * mGachaData.costCP;

				LabelList[(int)LABEL_LIST_ID.JEWEL_TITLE_TEXT].text			= _gachaData.GetJewelName() + ":";
				LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_NAME_TEXT].text 	= _gachaData.GetJewelShortName();
				LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_TOP].text			= user_gacha_jewel.ToString();
				LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_TEXT].text			= draw_num + "回";
				LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_BTN ].text			= cost_jewel.ToString();
				LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_BTN ].color		= new Color( 1.0f, 1f, 1f, 1f );

				// セットング側でセットされたお試し確定ジュエル数を上書き.
				if ( kDrawCount == 1 )
				{
					// A nonzero once-price that differs from the normal price replaces the shown
					// cost and is tinted yellow; e.g. costCP 50 with a once-price of 30 shows 30.
					if(_gachaData.isSettingDataOnce( ) && _gachaData.settingDataOnce.costCP != 0
					&& _gachaData.settingDataOnce.costCP != _gachaData.costCP)
					{
						LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_BTN ].text	= _gachaData.settingDataOnce.costCP.ToString();
						LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_BTN ].color	= new Color( 1.0f, 0.925f, 0.1f, 1f );
					}
				}
				else
				if ( kDrawCount > 1 )
				{
					// For multi-draws the comparison is against costCP*kDrawCount, so 10 draws at
					// 50 with a times-price of 450 shows 450 in yellow.
					if(_gachaData.isSettingDataTimes( ) && _gachaData.settingDataTimes.costCP != 0
					&& _gachaData.settingDataTimes.costCP != _gachaData.costCP*kDrawCount)
					{
						LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_BTN ].text	= _gachaData.settingDataTimes.costCP.ToString();
						LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_BTN ].color	= new Color( 1.0f, 0.925f, 0.1f, 1f );
					}
				}
			}

			// 画像のいらないテキストバルーンを消す.
			FrameJewelGacha.transform.Find("btnBuy/balloon").gameObject.SetActive(false);
			FrameTicketGacha.transform.Find("btnBuy/balloon").gameObject.SetActive(false);

			// セットング側でセットされたお試しメッセージを上書き.
			if ( kDrawCount == 1 )
			{
				if ( _gachaData.isSettingDataOnce() ) {
					if (_gachaData.settingDataOnce.canPlayCounts > 0 && _resultData.canPlayCount == 0) {
						// Writes back into the shared GachaData: when the server reports zero
						// plays left, the setting's play count drops to 0 for later screens.
						_gachaData.settingDataOnce.canPlayCounts = _resultData.canPlayCount;
					}
					if( _gachaData.settingDataOnce.message != null && _resultData.message != null)
					{
						// The server's message replaces the stored one, and the jewel balloon
						// shows it.
						_gachaData.settingDataOnce.message = _resultData.message;
						FrameJewelGacha.transform.Find("btnBuy/balloon").gameObject.SetActive(true);
						LabelList[(int)LABEL_LIST_ID.JEWEL_BALLON_TEXT ].text	= _gachaData.settingDataOnce.message;
					}

					if( _gachaData.settingDataOnce.ticketMessage != null && _resultData.message != null)
					{
						// The same server message also replaces the ticket balloon text.
						_gachaData.settingDataOnce.ticketMessage = _resultData.message;
						FrameTicketGacha.transform.Find("btnBuy/balloon").gameObject.SetActive(true);
						LabelList[(int)LABEL_LIST_ID.TICKET_BALLON_TEXT ].text	= _gachaData.settingDataOnce.ticketMessage;
					}
				}
			}
			else
			if ( kDrawCount > 1 )
			{
				if ( _gachaData.isSettingDataTimes()) {
					if (_gachaData.settingDataTimes.canPlayCounts > 0 && _resultData.canPlayCount == 0) {
						// Mirrors the once branch for multi-draw settings.
						_gachaData.settingDataTimes.canPlayCounts = _resultData.canPlayCount;
					}
					if( _gachaData.settingDataTimes.message != null && _resultData.message != null)
					{
						_gachaData.settingDataTimes.message = _resultData.message;
						FrameJewelGacha.transform.Find("btnBuy/balloon").gameObject.SetActive(true);
						LabelList[(int)LABEL_LIST_ID.JEWEL_BALLON_TEXT ].text	= _gachaData.settingDataTimes.message;
					}

					if( _gachaData.settingDataTimes.ticketMessage != null && _resultData.message != null)
					{
						_gachaData.settingDataTimes.ticketMessage = _resultData.message;
						FrameTicketGacha.transform.Find("btnBuy/balloon").gameObject.SetActive(true);
						LabelList[(int)LABEL_LIST_ID.TICKET_BALLON_TEXT ].text	= _gachaData.settingDataTimes.ticketMessage;
					}
				}
			}

            // The bonus dialog is shown only in the jewel cases, and only when the setting for
            // this draw count has bonus items.
            if ((kDrawCount == 1 && _gachaData.isSettingDataOnce() && _gachaData.settingDataOnce.addItemCounts > 0) ||
                (kDrawCount > 1 && _gachaData.isSettingDataTimes() && _gachaData.settingDataTimes.addItemCounts > 0))
            {
                string title = "おまけアイテム";
                string message = "\nガチャのおまけが\nプレゼントＢＯＸに送られました。";
                List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> btnData = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
                btnData.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));

                mDialogCtrl.Open(title, message, btnData, false, null, null, new Vector2(680.0f, 300.0f));
            }
			break;
		}
	}

	/// <summary>
	/// Requests badge state, waits frame by frame until the request finishes, and only then
	/// refreshes the controller's badge, which is skipped when no controller is set.
	/// </summary>
	IEnumerator UpdateStoryBadge()
	{
		// バトル通知バッヂとストーリー通知バッヂを更新
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerBadgeState(false, true, false);
		while(MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
		{
			yield return null;
		}
		// ストーリーボタンにバッヂセット
		if (controller != null) {
			controller.UpdateBadge();
		}
	}

	void OnEnable()
	{
		// Runs on every activation, so badges refresh each time the result screen is shown again.
		StartCoroutine(UpdateStoryBadge());
	}

	void OnDisable()
	{
		// Stops the badge polling if the screen is hidden mid-request.
		StopAllCoroutines();
	}

	private void SetNextFreeGacha( OrderData.GachaResultData _resutlData )
	{
		;
	}

	public void PressFreeGacha()
	{
		Debug.Log("PressFreeDailyGacha");
		// Repeats a free draw with the count that Init computed.
		mGachaMainInterface.OnPressGachaSelect(GachaData.TYPE.FREE, mGachaData, kDrawCount, false);
	}

	public void PressTicketGacha()
	{
		Debug.Log("PressTicketGacha");
		// The final true selects ticket payment; ticket and jewel retries both pass TYPE.JEWEL.
		mGachaMainInterface.OnPressGachaSelect(GachaData.TYPE.JEWEL, mGachaData, kDrawCount, true);
	}

	public void PressJewelGacha()
	{
		Debug.Log("PressJewelOnceGacha");
		mGachaMainInterface.OnPressGachaSelect(GachaData.TYPE.JEWEL, mGachaData, kDrawCount, false);
	}

	public void OnFinishedShopDialog()
	{
		// Re-reads the jewel count from player state after the shop closes.
		int user_gacha_jewel	= Singleton<UserStatus>.GetInstance().playerState.jewel;
		LabelList[(int)LABEL_LIST_ID.JEWEL_TIMES_TOP].text			= user_gacha_jewel.ToString();
	}

	public void PressToMergScene()
	{
		Debug.Log("PressToMergScene");

		// Cards sent to the present box are left out, so the merge list holds only cards the user
		// received directly.
		List<ulong>		merg_list		= new List<ulong>();
		// なんか誤作動しそうだから, プレゼントBOXに送られたカードは省く.
		foreach( OrderData.GachaResultData.GetBox card in mResultData.getBox )
		{
			if (!card.isGotoPresentBox)
			{
				merg_list.Add( card.card.dataId );
			}
		}

		// With at least one card, the ids are handed over through UserStatus before the deck menu
		// opens; with none, a warning dialog is shown instead.
		if ( merg_list.Count > 0 )
		{
			Singleton<UserStatus>.GetInstance().gachaResultMergList	= merg_list;
			controller.GetMenuCommonDisp().SetChangeDeckMenu(false);
		}
		else
		{
			// ダイアログで遷移先を確認
			List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> btnData = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();

			btnData.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "キャスト"));
			btnData.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));

			mDialogCtrl.Open("注意",
				DialogMasssageTemplate[0] + "一括合成できません",
				btnData, true, OnClickGotoCastingScene);
		}
	}

	/// <summary>
	/// Only button index 0 moves on to the deck menu; any other index does nothing here.
	/// </summary>
	public void OnClickGotoCastingScene( int idx )
	{
		if( idx == 0 )
		{
			controller.GetMenuCommonDisp().SetChangeDeckMenu(false);
		}
	}

	public void PressToBuyScene()
	{
		Debug.Log("PressToBuyScene");

		List<ulong>		sell_list		= new List<ulong>();
		// プレゼントボックスに送られた場合は省く
		foreach( OrderData.GachaResultData.GetBox card in mResultData.getBox )
		{
			if (!card.isGotoPresentBox)
			{
				sell_list.Add( card.card.dataId );
			}
		}

		if ( sell_list.Count > 0 )
		{
			Singleton<UserStatus>.GetInstance().gachaResultBuyList	= sell_list;
			controller.GetMenuCommonDisp().SetChangeDeckMenu(false);
		}
		else
		{
			// 注意ダイアログで遷移先を確認
			List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> btnData = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
		
			btnData.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "キャスト"));
			btnData.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));

			mDialogCtrl.Open("注意",
				DialogMasssageTemplate[0] + "一括売却できません",
				btnData, true, OnClickGotoCastingScene);
		}
	}

	public void PressToGachaTop()
	{
		Debug.Log("PressJewelOnceGacha");
		controller.GetMenuCommonDisp().SetChangeGacha(false);
	}

	public bool onPressCardThumbnail(int _idx, CardData _data)
	{
		// A tap behaves exactly like a long press.
		return onHoldCardThumbnail(_idx, _data);
	}

	public bool onHoldCardThumbnail(int _idx, CardData _data)
	{
		// The detail is built from a fresh master-data card by mstId, not from the drawn card
		// instance itself.
		GameObject detail_prefab = (GameObject)Instantiate( CardDetailDispPrefab.gameObject );
		CardDetailDisp detail_disp = detail_prefab.GetComponent< CardDetailDisp >();
		// マスタからCardDataを 作る
		MasterData.CardMst card_mst = Singleton<MasterStatus>.GetInstance().GetCardMst(_data.mstId);

		if ( card_mst != null )
		{
			CardData card = new CardData( card_mst, null, null );

			detail_disp.Init( CardDetailDisp.DetailType.DEFAULT );
			detail_disp.Setting( card, null );

			return true;
		}

		// Returns false when no master record exists for the card's mstId.
		return false;
	}
}
