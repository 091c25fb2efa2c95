/*
 * Shows the card album as a horizontally scrolling strip of frames, each holding three thumbnails.
 * The thumbnails come from the user's card pictorial list, or from 100 placeholder entries when
 * that list is null. OnEnable rebuilds the data sorted by master id and creates or recreates the
 * frames. Dragging or the page buttons' tween goes through ScrollWork, which updates the arrows
 * and page label, activates frames near the view and loads their textures. The sort button
 * reorders and rebuilds, and a tapped thumbnail opens the detail popup over owned cards only.
 */
using UnityEngine;
using System.Collections.Generic;

public class ThumbnailBaseMain : MonoBehaviour {
	
	/// <summary>
	/// Seven frames of three thumbnails; page counts divide the thumbnail count by this.
	/// </summary>
	const int PAGE_THUMBNAIL_NUM	= 21;
	const int PAGE_FRAME_NUM = 7;

	/// <summary>
	/// Width of one page in clip-offset units; each arrow scrolls by this much.
	/// </summary>
	const float PAGE_SIZE_W = 960f;

	AlbumBaseMain m_albumBaseMain = null;

	UIScrollView m_thumbnailView;
	UIPanel m_thumbnailPanel;
	UIScrollBar m_scrollBar;

	List<CardData> m_cardPictrialList = null;

	/// <summary>
	/// Display order; each entry's listIndex points back into the pictorial list, so sorting never
	/// loses the source card.
	/// </summary>
	List<AlbumThumbnailData> m_cardList;
	/// <summary>
	/// One frame per three entries, plus hidden extras; frame i sits at x = -414 + 138 i.
	/// </summary>
	List<ThumbnailFrameMain> m_cardObjList;

	GameObject m_thumbnailFrame;

	/// <summary>
	/// Leftmost frame in view, from clip offset / 138; only a change triggers activation and
	/// texture loads.
	/// </summary>
	int m_topIdx		= 0;
	UILabel m_compLabel;
	UIButton m_allowIconL = null;
	UIButton m_allowIconR = null;

	TweenParam m_scrollTween;

	int m_pageNow = 0;
	UISprite[] m_pagePosList;

	string[] sortNameList = new string[]{"通常","キャスト順"};
	UILabel m_sortNameLabel = null;

	int m_pageMax;
	UILabel m_pagePosLabel = null;

	int m_thumbnailNum;

	string m_sortNow	= null;

	/// <summary>
	/// Set while a page tween runs, so arrow clicks are ignored until OnFinishedScrollTween.
	/// </summary>
	bool m_isClickCancel = false;

	public ThumbnailBaseMain(){}

	public class AlbumThumbnailData
	{
		public bool isOpen;
		public string assetName;
		public int listIndex;
		public int no;
		public int charaId;		// xx_YYYYYYYYのような生成を想定

		public AlbumThumbnailData()
		{
			isOpen = false;
		}
	}
	
	void OnEnable()
	{
		if(m_thumbnailPanel == null)
		{

			m_thumbnailPanel = transform.SafeFind("ThumbnailPanel").GetSafeComponent<UIPanel>();
			m_thumbnailView = m_thumbnailPanel.transform.GetSafeComponent<UIScrollView>();

			m_thumbnailFrame = m_thumbnailPanel.transform.SafeFind("ThumbnailFrame").gameObject;
			m_compLabel = transform.SafeFind("TitleBase/CompBase/NumLabel").GetSafeComponent<UILabel>();
			m_allowIconL = transform.SafeFind("AllowBtnLeft").GetSafeComponent<UIButton>();
			m_allowIconL.gameObject.SetActive(false);
			m_allowIconR = transform.SafeFind("AllowBtnRight").GetSafeComponent<UIButton>();
			m_scrollTween = transform.GetSafeComponent<TweenParam>();

			m_sortNameLabel = transform.SafeFind("SortModeBtn/Container/_Label").GetSafeComponent<UILabel>();
		}
		
		if(m_scrollBar == null)
		{
			m_scrollBar = transform.SafeFind("ScrollBar").GetSafeComponent<UIScrollBar>();
		}

		if(m_albumBaseMain == null)	m_albumBaseMain = transform.parent.GetSafeComponent<AlbumBaseMain>();

		m_cardList = new List<AlbumThumbnailData>();

		if(Singleton<UserStatus>.GetInstance().cardPictorialList != null)
		{
			int compCardNum = 0;
			m_thumbnailNum	= Singleton<UserStatus>.GetInstance().cardPictorialList.Count;
			for(int i = 0; i < m_thumbnailNum; i++)
			{
				CardData cardData = Singleton<UserStatus>.GetInstance().cardPictorialList[i];
				AlbumThumbnailData atd = new AlbumThumbnailData();
				atd.listIndex = i;

				atd.assetName = cardData.fileIconS;
				atd.no = cardData.mstId;
				atd.charaId = cardData.characterId;
				// Cast-order key: character 12 with master id 345 gives 12000345, grouping cards
				// by character, then by id; a zero character id gets the fixed key 99999999.
				if(atd.charaId == 0)	atd.charaId = 99999999;
				else atd.charaId = atd.charaId * 1000000 + cardData.mstId;

				if(cardData.totalNum != 0)
				{
					compCardNum++;
					atd.isOpen = true;
				}
				else atd.isOpen = false;
				
				m_cardList.Add(atd);
			}

			m_compLabel.text = compCardNum.ToString()+"/"+m_thumbnailNum.ToString();
		}
		else
		{
			// These 100 placeholders share one icon, are all open, and leave the completion label
			// unchanged.
			m_thumbnailNum	= 100;
			for(int i = 0; i < m_thumbnailNum; i++)
			{
				AlbumThumbnailData atd = new AlbumThumbnailData();
				atd.listIndex		= i;
				atd.assetName = "card_s_10001";
				atd.isOpen = true;
				atd.no = i;
				atd.charaId = 0;
				m_cardList.Add(atd);
			}
		}

		// Each enable resets to the first sort mode, ascending master id.
		m_cardList.Sort((thumA, thumB) => thumA.no - thumB.no);

		m_sortNow = "通常";
		m_sortNo = 0;
		m_sortNameLabel.text = sortNameList[m_sortNo];
		if(m_cardObjList != null)	ReCreateThumbnailList();
		else CreateThumbnailList();

		m_pagePosLabel = transform.SafeFind("PagePositionBase/PageLabel").GetSafeComponent<UILabel>();
		m_pageNow = 0;
		// Example: 50 thumbnails give 50 / 21 + 1 = 3 pages.
		m_pageMax = m_thumbnailNum / PAGE_THUMBNAIL_NUM + 1;

		m_pagePosLabel.text = "[FFFFFF]"+(m_pageNow+1)+"[FFFFFF]/"+m_pageMax;
		
		m_isClickCancel = false;
	}
	
	void CreateThumbnailList()
	{
		if(m_cardObjList == null)
		{
			m_cardObjList = new List<ThumbnailFrameMain>();

			// Rounds up, since a frame holds three: 10 entries give 4 frames.
			int thumSetNum = m_cardList.Count/3;
			thumSetNum += m_cardList.Count%3 == 0 ? 0 : 1;

			for(int i = 0; i < thumSetNum; i++)
			{
				//サムネオブジェクト生成
				GameObject thum = (GameObject)Instantiate(m_thumbnailFrame);
				thum.transform.parent = m_thumbnailView.transform;
				thum.name		= i.ToString();

				thum.transform.localScale = Vector3.one;
				thum.transform.localPosition = new Vector3(-414f+i*138f,0,0);
				thum.SetActive(true);
				ThumbnailFrameMain  frameMain = thum.transform.GetSafeComponent<ThumbnailFrameMain>();

				// Only the first eight frames load textures now; ScrollWork loads the rest as they
				// come into view.
				if(i < 8)	frameMain.LoadTex(m_cardList, i);

				m_cardObjList.Add(frameMain);
			}

			// Adds Count % 7 hidden frames in the next 138 px slots, e.g. 10 frames get 3.
			for(int i = 0; i < m_cardObjList.Count%PAGE_FRAME_NUM; i++)
			{
				GameObject dummyThum = (GameObject)Instantiate(m_thumbnailFrame);
				dummyThum.transform.parent = m_thumbnailView.transform;
				dummyThum.name	= "dummy_"+(thumSetNum+i).ToString();

				dummyThum.transform.localScale = Vector3.one;
				dummyThum.transform.localPosition = new Vector3(-414f+(thumSetNum+i)*138f,0,0);
				dummyThum.SetActive(true);
				ThumbnailFrameMain dummyFrameMain = dummyThum.transform.GetSafeComponent<ThumbnailFrameMain>();
				dummyFrameMain.HideTex();

				m_cardObjList.Add(dummyFrameMain);

			}
		}
	}
	
	/// <summary>
	/// Destroys every frame, rebuilds in the current m_cardList order, then reloads textures from
	/// m_topIdx.
	/// </summary>
	void ReCreateThumbnailList()
	{
		foreach(ThumbnailFrameMain frame in m_cardObjList)
		{
			Destroy(frame.gameObject);
		}
		m_cardObjList = null;

		CreateThumbnailList();
		ThumbnailLoadTex();
	}

	void CheckDispScrollBtn()
	{
		// Last page index: 50 thumbnails give 2, so the right arrow hides from offset 1918 on.
		int MaxIndex = m_thumbnailNum / 21;

		Vector2 panelOffset = m_thumbnailPanel.clipOffset;

		// Allows 2 px of slack so a tween that stops near either end still counts as the first or last page.
		if (panelOffset.x <= 2)
		{
			m_allowIconL.gameObject.SetActive(false);
			m_allowIconR.gameObject.SetActive(true);
		}
		else if (m_thumbnailPanel.clipOffset.x >= MaxIndex * PAGE_SIZE_W - 2)
		{
			
			m_allowIconL.gameObject.SetActive(true);
			m_allowIconR.gameObject.SetActive(false);
		}
		else
		{
			m_allowIconL.gameObject.SetActive(true);
			m_allowIconR.gameObject.SetActive(true);
		}

	}
	
	void CheckPagePositionActive()
	{
		int MaxIndex = m_thumbnailNum / 21;

		// Example: offset 958 gives (958 + 2) / 960 = 1, shown as page 2.
		int pageNow = Mathf.Clamp((int)((m_thumbnailPanel.clipOffset.x + 2) / PAGE_SIZE_W), 0, MaxIndex);

		if (m_pageNow != pageNow)
		{
			m_pageNow = pageNow;

			m_pagePosLabel.text = "[FFFFFF]" + (m_pageNow + 1) + "[FFFFFF]/" + m_pageMax;
		}

	}

	// スクロール処理
	void ScrollWork()
	{
		CheckDispScrollBtn();
		CheckPagePositionActive();
		// Example: offset 1000 gives 7, so frames 6 to 15 stay active and frames 7 to 14 get
		// textures.
		int topIdx = Mathf.Clamp((int)(m_thumbnailPanel.clipOffset.x/138f), 0, m_cardObjList.Count);

		if(m_topIdx == topIdx)	return;

		m_topIdx = topIdx;

		//リスト外のサムネオブジェクト削除
		for(int i = 0; i < m_cardObjList.Count; i++)
		{
			if(i < m_topIdx - 1 || i > m_topIdx + 8)	m_cardObjList[i].gameObject.SetActive(false);
			else m_cardObjList[i].gameObject.SetActive(true);
		}
		
		ThumbnailLoadTex();
	}
	
	
	//表示領域内のサムネをロード
	void ThumbnailLoadTex()
	{
		for(int i = m_topIdx; i < (m_topIdx+8); i++)
		{
			if(i >= m_cardObjList.Count)	break;
			m_cardObjList[i].LoadTex(m_cardList, i);
		}
	}
	
	public void OnScroll()
	{
		ScrollWork();
	}

	public void OnClickScrollBtnR()
	{
		if(m_isClickCancel)	return;
		
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE, false);

		// スクロールタイル終了地
		int MaxIndex = m_thumbnailNum / 21;

		m_scrollTween.from = new Vector3(m_thumbnailPanel.clipOffset.x, 0, 0);
		// Target is one page right, clamped to the start of the last page, MaxIndex * 960.
		m_scrollTween.to = new Vector3(Mathf.Clamp(m_thumbnailPanel.clipOffset.x + PAGE_SIZE_W, 0, MaxIndex * PAGE_SIZE_W), 0, 0);
		m_scrollTween.ResetToBeginning();
		m_scrollTween.PlayForward();

		m_isClickCancel = true;
	}

	public void OnClickScrollBtnL()
	{
		if(m_isClickCancel)	return;
		
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE, false);


		int MaxIndex = m_thumbnailNum / 21;

		m_scrollTween.from = new Vector3(m_thumbnailPanel.clipOffset.x, 0, 0);
		m_scrollTween.to = new Vector3(Mathf.Clamp(m_thumbnailPanel.clipOffset.x - PAGE_SIZE_W, 0, MaxIndex * PAGE_SIZE_W), 0, 0);
		m_scrollTween.ResetToBeginning();
		m_scrollTween.PlayForward();

		m_isClickCancel = true;
	}

	public void OnFinishedScrollTween()
	{
		// Snaps panel and clip offset to the tween's end point (the panel drops a clip offset change under 0.001, hence the 2 px slack above).
		m_thumbnailPanel.gameObject.transform.localPosition = new Vector3(-m_scrollTween.to.x, m_thumbnailPanel.gameObject.transform.localPosition.y, 0);
		m_thumbnailPanel.clipOffset = new Vector2(m_scrollTween.to.x, m_thumbnailPanel.clipOffset.y);

		ScrollWork();
		m_isClickCancel = false;
	}

	void Update()
	{
		// While the page tween plays, moves the panel opposite to its clip offset so the content
		// scrolls by the tweened value.
		if (!m_scrollTween.enabled)
		{
			return;
		}
		m_thumbnailPanel.gameObject.transform.localPosition = new Vector3(-m_scrollTween.value.x, m_thumbnailPanel.gameObject.transform.localPosition.y, 0);
		m_thumbnailPanel.clipOffset = new Vector2(m_scrollTween.value.x, m_thumbnailPanel.clipOffset.y);

		ScrollWork();
	}
	
	int m_sortNo;
	
	public void OnValueChangeSortButton()
	{
		// Cycles 0, 1, 0 through the two sort names.
		m_sortNo = (m_sortNo + 1) % sortNameList.Length;
		m_sortNameLabel.text = sortNameList[m_sortNo];

		switch(m_sortNo)
		{
			case 0:
				m_cardList.Sort( (thumA, thumB) => thumA.no - thumB.no );
				break;
			case 1:
				m_cardList.Sort( (thumA, thumB) => thumA.charaId - thumB.charaId );
				break;
		}
		
		ReCreateThumbnailList();
	}
	
	public void OnClickThumbnail()
	{
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE, false);

		string thumName = UIButton.current.name;
		string objName = UIButton.current.transform.parent.name;
		// Frame index from the parent's name times three, plus the number after the first
		// underscore in the button's name: frame 4, slot 2 gives 14.
		int idx = int.Parse(objName) * 3 + int.Parse(thumName.Split(new char[]{"_"[0]})[1]);
		AlbumThumbnailData atd = m_cardList[idx];
		
		if(Singleton<UserStatus>.GetInstance().cardPictorialList != null)
		{
			m_cardPictrialList = new List<CardData>();
			for(int i = 0; i < m_cardList.Count; i++)
			{
				// Rebuilds the card data in display order through listIndex.
				m_cardPictrialList.Add(Singleton<UserStatus>.GetInstance().cardPictorialList[ m_cardList[i].listIndex ]);
			}

			int _currentMstId = m_cardPictrialList[idx].mstId;
			// Keeps only owned cards and finds the tapped card again by master id; an unowned one
			// gives -1.
			m_cardPictrialList = m_cardPictrialList.FindAll(item => item.totalNum > 0);
			idx = m_cardPictrialList.FindIndex(item => item.mstId == _currentMstId);

			m_albumBaseMain.OrderCardDetailDisp(m_cardPictrialList, idx);
		}
		else
		{
			// Without pictorial data the popup gets three blank cards with master ids 10001 to
			// 10003, opened at the first.
			List<CardData> _cardDatas = new List<CardData>();
			for (int i = 0; i < 3; i++)
			{
				var _cardData = new CardData();
				_cardData.mstId = 10001 + i;
				_cardDatas.Add(_cardData);
			}
			m_albumBaseMain.OrderCardDetailDisp(_cardDatas, 0);
		}
	}
}
