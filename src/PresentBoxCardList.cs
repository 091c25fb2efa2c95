/*
 * Shows the cards just received from the present box as a horizontally scrolling grid of two-card
 * columns, built from a hidden template each time the object is enabled. Cards come from the
 * PresentBoxListPanel node's ReceiveCardList, and each column stores its CardData under the
 * thumbnail name so that holding a thumbnail opens a detail popup for that card. Arrow clicks
 * start a task that moves the panel's clip offset by one 896-unit page, paced by the tween's
 * factor. CheckAllowDisp refreshes the arrows, dragging and the page marker after setup, tweens
 * and drags. OnClickDecide destroys the built columns and hands control back to the list panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class PresentBoxCardList : SystemTreeCtrlBase
{
	private new enum SCROLL_MODE
	{
		LEFT = 0,
		RIGHT = 1,
		MAX = 2
	}

	private const float CELL_W = 128f;

	/// <summary>
	/// Seven columns of 128 fill one page, so the literal 896 used below as the page width equals
	/// CELL_W times PAGE_CELL_NUM.
	/// </summary>
	private const int PAGE_CELL_NUM = 7;

	private const float AREA_MARGIN_X = 39f;

	public CardDetailDisp cardDetailDisp;

	private PresentBoxListMain m_presentBoxlistMain;

	private List<CardData> m_receiveCardList;

	private List<GameObject> m_containtsObjList;

	private CardDetailDisp m_cardDetailDisp;

	private TweenBase m_tweenBase;

	private SCROLL_MODE m_scrollMode;

	private float m_scrollSize;

	private float m_scrollStartPos;

	/// <summary>
	/// With m_maxX, bounds the clip offset x, both to clamp the animated scroll and to hide the
	/// arrow at either end.
	/// </summary>
	private float m_minX;

	private float m_maxX;

	private PagePositionFrameCtrl m_pagePosFrmCtrl;

	/// <summary>
	/// The page count shown by the page marker, kept between 1 and 20.
	/// </summary>
	private int m_pageNum;

	private void OnEnable()
	{
		// The component lookup and appending run only on the first enable, and later enables reuse
		// the cached components.
		if (m_tweenBase == null)
		{
			SearchBasicComponent(false);
			AppendComponent<UIButtonCustom>();
			AppendComponent<ScrollViewContainsBase>();
			m_tweenBase = base.transform.GetSafeComponent<TweenBase>();
			m_pagePosFrmCtrl = base.transform.SafeFind("ListGUIPanel/PagePositionFrame").GetSafeComponent<PagePositionFrameCtrl>();
		}
		m_presentBoxlistMain = ((SystemTreeCtrlBase)ParentNode.AccessNode("PresentBoxListPanel")).transform.GetComponent<PresentBoxListMain>();
		m_receiveCardList = m_presentBoxlistMain.ReceiveCardList;
		string labelText = "[000000]キャストを[F08c00]" + m_receiveCardList.Count + "人[000000]獲得しました。";
		ChangeLabel("GetCardNumLabel", labelText);
		// The column count rounds up: 5 cards give 2 + 1 = 3 columns, the third holding only a top
		// card.
		int num = m_receiveCardList.Count / 2 + m_receiveCardList.Count % 2;
		GameObject obj = AccessComponent<ScrollViewContainsBase>("ContainsBase").gameObject;
		// The template stays hidden, and only its clones are shown and tracked so that
		// OnClickDecide can destroy them.
		obj.SetActive(false);
		m_containtsObjList = new List<GameObject>();
		for (int i = 0; i < num; i++)
		{
			SystemCtrlObject systemCtrlObject = InstantiateSystemCtrlObject(obj, AccessComponent<UIPanel>("ListScrollPanel").transform, true, null, i);
			// Columns are spaced 134 units apart, starting at x -410.
			systemCtrlObject.transform.localPosition = new Vector3(-410 + i * 134, 24f, 0f);
			for (int j = 0; j < 2; j++)
			{
				int num2 = i * 2 + j;
				// This is reached only for the bottom slot of the last column when the count is
				// odd, and it hides that slot's texture and sprite.
				if (num2 >= m_receiveCardList.Count)
				{
					systemCtrlObject.SetActiveObject<UITexture>("BtmCardTex", false);
					systemCtrlObject.SetActiveObject<UISprite>("BtmParamSpr", false);
					break;
				}
				CardData cardData = m_receiveCardList[num2];
				if (num2 % 2 == 0)
				{
					systemCtrlObject.ChangeTexture("TopCardTex", cardData.fileIconM, null);
					systemCtrlObject.ChangeLabel("TopParamLabel", cardData.performance.ToString());
					// The card is stored under the thumbnail object's name, which OnHoldThumnail
					// reads back from the pressed button's parent.
					systemCtrlObject.SetSearchObjectValue("TumbnailTop", cardData);
				}
				else
				{
					systemCtrlObject.ChangeTexture("BtmCardTex", cardData.fileIconM, null);
					systemCtrlObject.ChangeLabel("BtmParamLabel", cardData.performance.ToString());
					systemCtrlObject.SetSearchObjectValue("TumbnailBtm", cardData);
				}
			}
			m_containtsObjList.Add(systemCtrlObject.transform.gameObject);
		}
		AccessComponent<UIScrollView>("ListScrollPanel").onStoppedMoving = OnScrollPanelStoppedMoving;
		AccessComponent<UIScrollView>("ListScrollPanel").onDragStarted = OnScrollPanelDragStarted;
		m_minX = 0f;
		// Example: 8 columns give 1024 - 896 = 128, plus 39 = 167, while 3 columns clamp to 0 and
		// give 39.
		m_maxX = Mathf.Clamp(128f * (float)num - 896f, 0f, 128f * (float)num) + 39f;
		// The value is truncated: 8 columns give 1024 / 896 ≈ 1.14, so 1 page, and 14 columns give
		// 2.
		m_pageNum = (int)Mathf.Clamp(128f * (float)num / 896f, 1f, 20f);
		m_pagePosFrmCtrl.Setting(m_pageNum);
		m_pagePosFrmCtrl.SetActivePoint(0);
		CheckAllowDisp();
	}

	public void OnHoldThumnail()
	{
		// The parent's name is the key written by SetSearchObjectValue, and the column's
		// SystemCtrlObject sits three parents up.
		string name = UIButtonCustom.current.transform.parent.name;
		SystemCtrlObject safeComponent = UIButtonCustom.current.transform.parent.parent.parent.GetSafeComponent<SystemCtrlObject>();
		CardData data = (CardData)safeComponent.GetSearchObjectValue(name);
		// A fresh copy of the cardDetailDisp template is made for each hold.
		GameObject gameObject = Object.Instantiate(cardDetailDisp.transform.gameObject);
		CardDetailDisp safeComponent2 = gameObject.GetSafeComponent<CardDetailDisp>();
		safeComponent2.Init(CardDetailDisp.DetailType.DEFAULT);
		safeComponent2.Setting(data, null);
		gameObject.SetActive(true);
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE);
	}

	public void OnClickScrollLeft()
	{
		// Clicks are ignored while a scroll tween is still running, so scrolls cannot stack.
		if (!m_tweenBase.enabled)
		{
			Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_08", AdxSoundManager.CueSheetType.COMMON_SE);
			// The guard mask stays up until TermScroll hides it.
			DispGuardMaskLayer(true, 0.01f);
			m_scrollMode = SCROLL_MODE.LEFT;
			m_scrollSize = -896f;
			m_scrollStartPos = AccessComponent<UIPanel>("ListScrollPanel").clipOffset.x;
			AddTask(UpdateScroll, InitScroll, TermScroll);
		}
	}

	public void OnClickScrollRight()
	{
		if (!m_tweenBase.enabled)
		{
			Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_08", AdxSoundManager.CueSheetType.COMMON_SE);
			DispGuardMaskLayer(true, 0.01f);
			m_scrollMode = SCROLL_MODE.RIGHT;
			m_scrollSize = 896f;
			m_scrollStartPos = AccessComponent<UIPanel>("ListScrollPanel").clipOffset.x;
			AddTask(UpdateScroll, InitScroll, TermScroll);
		}
	}

	private bool InitScroll(object value_)
	{
		m_tweenBase.ResetToBeginning();
		m_tweenBase.PlayForward();
		return true;
	}

	private bool UpdateScroll(object value_)
	{
		// The position moves from the start by the tween factor and is clamped, so a page step
		// near either end stops at m_minX or m_maxX.
		float num = Mathf.Clamp(m_scrollStartPos + m_scrollSize * m_tweenBase.tweenFactor, m_minX, m_maxX);
		AccessComponent<UIPanel>("ListScrollPanel").clipOffset = new Vector2(num, AccessComponent<UIPanel>("ListScrollPanel").clipOffset.y);
		// The panel transform moves by the negated offset, so the clip region stays in place on
		// screen while the content shifts.
		AccessComponent<UIPanel>("ListScrollPanel").transform.localPosition = new Vector3(0f - num, AccessComponent<UIPanel>("ListScrollPanel").transform.localPosition.y, 0f);
		// Reports done once the tween has disabled itself at its end.
		return !m_tweenBase.enabled;
	}

	private void OnScrollPanelDragStarted()
	{
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_08", AdxSoundManager.CueSheetType.COMMON_SE);
	}

	private void OnScrollPanelStoppedMoving()
	{
		CheckAllowDisp();
	}

	private bool TermScroll(object value_)
	{
		DispGuardMaskLayer(false, 0.5f);
		CheckAllowDisp();
		return true;
	}

	private void CheckAllowDisp()
	{
		// Up to 14 cards fit one page of seven two-card columns, so the arrows and dragging are
		// turned off.
		if (m_receiveCardList.Count <= 14)
		{
			SetActiveObject<UIButton>("AllowBtnL", false);
			SetActiveObject<UIButton>("AllowBtnR", false);
			((UIScrollView)AccessComponent<UIPanel>("ListScrollPanel").transform.GetSafeComponent<UIScrollView>()).enabled = false;
			return;
		}
		Vector2 clipOffset = AccessComponent<UIPanel>("ListScrollPanel").clipOffset;
		((UIScrollView)AccessComponent<UIPanel>("ListScrollPanel").transform.GetSafeComponent<UIScrollView>()).enabled = true;
		SetActiveObject<UIButton>("AllowBtnL", true);
		SetActiveObject<UIButton>("AllowBtnR", true);
		if ((double)clipOffset.x <= (double)m_minX)
		{
			SetActiveObject<UIButton>("AllowBtnL", false);
		}
		if ((double)clipOffset.x >= (double)m_maxX)
		{
			SetActiveObject<UIButton>("AllowBtnR", false);
		}
		// Example: an offset of 900 gives 900 / 896 ≈ 1.004, so page index 1, clamped to the last
		// page.
		int setNum = (int)Mathf.Clamp(clipOffset.x / 896f, 0f, m_pageNum - 1);
		m_pagePosFrmCtrl.SetActivePoint(setNum);
	}

	public void OnClickDecide()
	{
		// The clones made in OnEnable are destroyed here, since the next enable builds a new set.
		foreach (GameObject m_containtsObj in m_containtsObjList)
		{
			Object.Destroy(m_containtsObj);
		}
		(OrderActiveNode("PresentBoxListPanel", true, null) as PresentBoxListMain).OnFinishedReceiveCardList();
	}
}
