/*
 * Builds and drives a horizontally paged carousel of bingo cards. Awake must run first, since it
 * finds the table, the scroll components and the arrow buttons. Initialize then creates one panel
 * per entry in the user's bingo card list, 1000 units apart, jumps the scroll panel to the current
 * card and sets up the page dots. Paging happens by dragging, which ends in OnFinishedCentering,
 * or by the arrow buttons, which start a tween that Update follows each frame and OnFinishedTween
 * finishes. Both endings refresh m_pageNow, the dots, the current card handed to BingoCardMain and
 * the arrow visibility.
 */
using System.Collections.Generic;
using UnityEngine;

public class BingoCardTop : MonoBehaviour
{
	// ビンゴカードのNGUIパネルの横幅
	private const int BINGO_CARD_PANEL_WIDTH = 1000;

	// Prefab ビンゴカードの母体パネル
	public GameObject prefabBingoCardPanel;
	
	// タッチで一ページ進むためのパーツ
	public Transform arrowParent;

	// ページのフレーム
	public Transform framePagePosition;

	// 作ったやつを格納する場所
	private Dictionary<int, BingoCardPanel> m_bingoCardPanelDict = new Dictionary<int, BingoCardPanel>();

	// ビンゴ詳細
	private BingoCardMain m_bingoCardMain;
	
	// ビンゴカードの説明
	private BingoCardDetailInfo m_bingoCardDetailInfo;

	// Table
	private UITable m_bingoCardTable;

	// スロールパネル
	private UIPanel	m_scrollPanel;

	// スクロールView
	private UIScrollView m_scrollView;

	// 矢印関係
	private Transform m_btnArrowLeft;
	private Transform m_btnArrowRight;
	
	// ページング関係
	private BingoPagerFrame m_pagerFrame;

	// 現在のページ
	private int m_pageNow;

	// ロックフラグ
	private bool m_isLock;

	// タッチ滑りエフェクト
	private TweenParam m_arrowTween;

	// ビンゴカードの数（センタリングに利用）
	private ScrollViewCenteringCtrl m_scrollCentering;
	/// <summary>
	/// Counts only the panels actually created, which can be fewer than the list when a prefab
	/// instance has no BingoCardPanel.
	/// </summary>
	private int m_cardListNum;

	// ================================================================
	// MonoBehaviour
	// ================================================================
	public void Initialize(BingoCardMain _bingoCardMain)
	{
		// ビンゴカード詳細画面
		m_bingoCardMain = _bingoCardMain;

		// 初回生成Prefabが存在し、ビンゴカードが一枚以上\nビンゴカードを作る
		if (prefabBingoCardPanel != null && Singleton<UserStatus>.GetInstance().bingoCardInfoList != null)
		{
			int cardNum = Singleton<UserStatus>.GetInstance().bingoCardInfoList.Count;
			// 表示しているビンゴカードのタイトル数だけ
			m_bingoCardTable.columns = cardNum + 2;
			for (int cnt = 0; cnt < cardNum; cnt++)
			{
				// パネルを生成する
				GameObject tmpBingoCardPanel = NGUITools.AddChild(m_bingoCardTable.gameObject, prefabBingoCardPanel);
				if (tmpBingoCardPanel == null)
				{
					continue;
				}
				// 位置調整
				tmpBingoCardPanel.transform.localPosition = new Vector3(cnt * BINGO_CARD_PANEL_WIDTH, 0, 0);

				var bingoCardPanel = tmpBingoCardPanel.GetComponent<BingoCardPanel>();

				// 二重対策
				if (bingoCardPanel == null)
				{
					Destroy(tmpBingoCardPanel);
					continue;
				}

				// ビンゴカード情報から作る
				var targetBingoCardInfo = Singleton<UserStatus>.GetInstance().bingoCardInfoList[cnt];

				// 現在のビンゴカードの場合
				if (m_bingoCardMain.CurrentBingoCardMstId == targetBingoCardInfo.manager_mst_id)
				{
					// The card BingoCardMain currently holds becomes the start page. The panel
					// moves left by the page offset while clipOffset moves right by the same
					// amount, so the clip window stays over that card; for page 2 these are -2000
					// and 2000.
					m_pageNow = cnt;

					// スクロー位置調整
					m_scrollPanel.transform.localPosition = new Vector3( -(m_pageNow * BINGO_CARD_PANEL_WIDTH), 0, 0);
					m_scrollPanel.clipOffset = new Vector2( m_pageNow * BINGO_CARD_PANEL_WIDTH, 0);
				}

				// デバック 名前
				bingoCardPanel.gameObject.name = string.Format( "{0:D2}", targetBingoCardInfo.manager_mst_id);

				bingoCardPanel.CreatePanel(targetBingoCardInfo, this.gameObject);	// 生成

				m_bingoCardPanelDict.Add(targetBingoCardInfo.manager_mst_id, bingoCardPanel);			// 追加
			}

			// リストからカード番号を取得
			m_cardListNum = m_bingoCardPanelDict.Count;

			// ページ番号
			m_pagerFrame = framePagePosition.GetSafeComponent<BingoPagerFrame>();
			// Dots are made for the panels created, then the start page's dot is lit.
			m_pagerFrame.Init( m_cardListNum);
			m_pagerFrame.change( m_pageNow);

			// 再配置
			m_bingoCardTable.Reposition();
		}
		// 現在のビンゴカードを管理へ
		ChangeCurrentBingoCard();

		// 矢印の有効無効
		CheckDispAllow();
	}

	/// <summary>
	/// Looks the panel up by manager_mst_id and returns null when the stored value is null.
	/// </summary>
	public BingoCardPanel GetBingoCardPanel(int _manager_mst_id)
	{
		if (m_bingoCardPanelDict[_manager_mst_id] != null)
		{
			return m_bingoCardPanelDict[_manager_mst_id];
		}

		return null;
	}

	/// <summary>
	/// Returns the panel's bingoCard, or null when either the panel or its card is missing.
	/// </summary>
	public BingoCard GetBingoCard(int _manager_mst_id)
	{
		var targetPanel = GetBingoCardPanel(_manager_mst_id);
		if (targetPanel != null && targetPanel.bingoCard != null)
		{
			return targetPanel.bingoCard;
		}

		return null;
	}

	/// <summary>
	/// Destroys the GameObject of every stored panel, then empties the dictionary; with no panels
	/// it does nothing.
	/// </summary>
	private void DeleteObjectAll()
	{
		var keyList = new List<int>(m_bingoCardPanelDict.Keys);
		var keyListCount = keyList.Count;
		if (keyListCount > 0)
		{
			for (int cnt = keyListCount - 1; cnt >= 0; cnt--)
			{
				var targetPanel = m_bingoCardPanelDict[keyList[cnt]];
				Destroy(targetPanel.gameObject);
			}

			m_bingoCardPanelDict.Clear();
		}
	}

	void OnDestroy()
	{
		DeleteObjectAll();
	}

	// Awake
	void Awake()
	{
		// スクロールViewの取得
		m_bingoCardTable = transform.SafeFind("list").GetComponent<UITable>();

		// スクロールViewの取得
		m_scrollView = this.transform.GetSafeComponent<UIScrollView>();

		// スクロールパネル
		m_scrollPanel = this.transform.GetSafeComponent<UIPanel>();

		// スクロールセンタリング
		m_scrollCentering = this.transform.GetSafeComponent<ScrollViewCenteringCtrl>();

		// 矢印オブジェ獲得
		m_arrowTween = arrowParent.GetSafeComponent<TweenParam>();

		// ボタンオブジェを取得
		m_btnArrowLeft = arrowParent.SafeFind( "BtnArrowLeft");
		m_btnArrowRight = arrowParent.SafeFind( "BtnArrowRight");

		// 設定
		m_pageNow = 0;
		m_isLock = false;

	}

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		// The tween's x value drives the scroll panel only while the arrow tween is enabled, with
		// the same position and clipOffset pairing as Initialize.
		if (!m_arrowTween.enabled)
		{
			return;
		}

		m_scrollPanel.transform.localPosition = new Vector3( -( m_arrowTween.value.x), 0, 0);
		m_scrollPanel.clipOffset = new Vector2( ( m_arrowTween.value.x), 0);

	}

	// ================================================================
	// NGUIイベント
	// ================================================================
	public void OnStartDragging()
	{
		// ビンゴカードの矢印を消す
		m_btnArrowLeft.gameObject.SetActive(false);
		// Both arrows stay hidden during the drag until OnFinishedCentering runs CheckDispAllow
		// again.
		m_btnArrowRight.gameObject.SetActive(false);
		DORVELIOCmnLib.GetInstance().PlaySE ("yt_08", AdxSoundManager.CueSheetType.COMMON_SE, false);
	}

	/// <summary>
	/// Runs after a drag settles; the page comes from ScrollViewCenteringCtrl, and the dots, the
	/// current card and the arrows follow from it.
	/// </summary>
	public void OnFinishedCentering()
	{
		// 到着したページを求める
		m_pageNow = m_scrollCentering.GetPageNo();

		// インジケーターの変更
		if (m_pagerFrame != null)
		{
			m_pagerFrame.change(m_pageNow);
		}

		// 現在のビンゴカードを管理へ
		ChangeCurrentBingoCard();

		// 矢印の有効無効
		CheckDispAllow();
	}

	/// <summary>
	/// Snaps the panel to the exact page-width multiple for m_pageNow, which the arrow click
	/// already changed, then refreshes and unlocks so the next arrow click is accepted.
	/// </summary>
	public void OnFinishedTween()
	{
		// スクロー位置調整
		m_scrollPanel.transform.localPosition = new Vector3( -(m_pageNow * BINGO_CARD_PANEL_WIDTH), 0, 0);
		m_scrollPanel.clipOffset = new Vector2( (m_pageNow * BINGO_CARD_PANEL_WIDTH), 0);

		// インジケーターの変更
		if (m_pagerFrame != null)
		{
			m_pagerFrame.change(m_pageNow);
		}

		// 現在のビンゴカードを管理へ
		ChangeCurrentBingoCard();

		// 矢印の有効無効
		CheckDispAllow();

		// アンロック
		m_isLock = false;
	}


	/// <summary>
	/// 有効無効
	/// </summary>
	private void CheckDispAllow()
	{
		// With one card both arrows hide. Otherwise the right arrow shows when a later page exists
		// and the left arrow when the page is above 0; with 3 cards, page 0 shows only right and
		// page 2 only left.
		if (m_cardListNum == 1)
		{
			// 一枚のみ矢印見せない
			m_btnArrowRight.gameObject.SetActive(false);
			m_btnArrowLeft.gameObject.SetActive(false);
			return;
		}

		if (m_pageNow + 1 < m_cardListNum)
		{
			m_btnArrowRight.gameObject.SetActive(true);
		}
		else
		{
			m_btnArrowRight.gameObject.SetActive(false);
		}
		if (m_pageNow > 0)
		{
			m_btnArrowLeft.gameObject.SetActive(true);
		}
		else
		{
			m_btnArrowLeft.gameObject.SetActive(false);
		}
	}


	/// <summary>
	/// スプライトを変えつつリサイズ
	/// </summary>
	/// <param name="spr_">Spr_.</param>
	/// <param name="name_">Name.</param>
	private void ChangeSprite(UISprite spr_, string name_)
	{
		// Sets the sprite, then resizes the widget to that atlas sprite's pixel size.
		spr_.spriteName = name_;
		UISpriteData atlasSpr = spr_.GetAtlasSprite();
		spr_.width = atlasSpr.width;
		spr_.height = atlasSpr.height;
	}

	/// <summary>
	/// 現在のビンゴカードを管理へ
	/// </summary>
	private void ChangeCurrentBingoCard()
	{
		if (Singleton<UserStatus>.GetInstance().bingoCardInfoList == null || Singleton<UserStatus>.GetInstance().bingoCardInfoList.Count == 0){ return; }

		// ビンゴカードのIdから本体を取得
		BingoCardInfo cardInfo = Singleton<UserStatus>.GetInstance().bingoCardInfoList[m_pageNow];
		if (cardInfo == null){ return; }

		// ビンゴカード本体を取ろう
		var targetBingoCardData = Singleton<UserStatus>.GetInstance().bingoCardDataList.Find((BingoCardData data) =>
		{
			return (data.manager_mst_id == cardInfo.manager_mst_id);
		});

		// 現在のビンゴカードを管理者へ
		if (targetBingoCardData != null && m_bingoCardMain != null)
		{
			m_bingoCardMain.SetCurrentBingoCard(targetBingoCardData);
		}
	}

	/// <summary>
	/// ミッションボタンプレス
	/// </summary>
	private void OnPressBingoCardButton(BingoCardData.BingoCardStatus _bingoCardStatus)
	{
		// 情報の存在確認
		if (_bingoCardStatus == null) { return; }

		// ボタンの状態でわける
		var state = _bingoCardStatus.InfoState;
		// Close, Open and GetReward open the mission detail, MissionComplete marks the mission
		// clear, and any other state does nothing.
		switch (state)
		{
			case BingoCardButton.InfoState.Close:
			case BingoCardButton.InfoState.Open:
			case BingoCardButton.InfoState.GetReward:
			{
				if (m_bingoCardMain != null)
				{
					m_bingoCardMain.OpenMissionDetail(_bingoCardStatus);
					state = BingoCardButton.InfoState.Wait;
				}
			}break;
			
			case BingoCardButton.InfoState.MissionComplete:
			{
				if (m_bingoCardMain != null)
				{
					m_bingoCardMain.SetMissionClear(_bingoCardStatus);
				}
			}break;
		}
	}
	// ================================================================
	// ボタンイベント
	// ================================================================
	/// <summary>
	/// スクロールを左へ
	/// </summary>
	public void OnClickScrollLeft()
	{
		if (m_isLock){ return; }
		// 左へスクロールできるかどうか
		if (m_pageNow <= 0){ return; }

		DORVELIOCmnLib.GetInstance().PlaySE("yt_08", AdxSoundManager.CueSheetType.COMMON_SE, false);
		// フラグ設定
		m_arrowTween.ResetToBeginning();
		// from uses the page before the decrement and to uses the page after it, so the tween
		// covers one page width, for example 2000 to 1000.
		m_arrowTween.from = new Vector3( (m_pageNow * BINGO_CARD_PANEL_WIDTH), 0, 0);
		m_pageNow--;
		m_arrowTween.to = new Vector3( (m_pageNow * BINGO_CARD_PANEL_WIDTH), 0, 0);
		m_arrowTween.enabled = true;
		// スクロール開始
		m_arrowTween.PlayForward();

		m_isLock = true;
	}

	/// <summary>
	/// スクロールを右へ
	/// </summary>
	public void OnClickScrollRight()
	{
		if (m_isLock){ return; }
		// 右へスクロールできるかどうか
		if (m_pageNow >= m_cardListNum - 1){ return; }

		// 決定音
		DORVELIOCmnLib.GetInstance().PlaySE("yt_08", AdxSoundManager.CueSheetType.COMMON_SE, false);

		// フラグ設定
		m_arrowTween.ResetToBeginning();
		// Moving right stops at the last created panel, m_cardListNum - 1.
		m_arrowTween.from = new Vector3( (m_pageNow * BINGO_CARD_PANEL_WIDTH), 0, 0);
		m_pageNow++;
		m_arrowTween.to = new Vector3( (m_pageNow * BINGO_CARD_PANEL_WIDTH), 0, 0);
		m_arrowTween.enabled = true;
		// スクロール開始
		m_arrowTween.PlayForward();

		m_isLock = true;

	}

	/// <summary>
	/// ライン報酬プレス
	/// </summary>
	/// <param name="_lineReward"></param>
	private void OnPressLineRewardButton(BingoCardData.RewardBingoCardLine _lineReward)
	{
		// Only non-null rewards are forwarded to BingoCardMain; the completion reward path passes
		// the whole BingoCard instead.
		if (_lineReward != null)
		{
			m_bingoCardMain.OpenMissionRewardDialog(_lineReward);
		}
	}

	private void OnPressCompleteRewardButton(BingoCard _bingoCard)
	{
		if (_bingoCard != null)
		{
			m_bingoCardMain.OpenCompleteRewardDialog(_bingoCard);
		}
	}


}
