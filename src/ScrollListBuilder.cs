/*
 * Builds an NGUI scrolling list at runtime from a template child. Each Build makes a child object
 * with a UIPanel, a UIScrollView and a ScrollListBuilderUpdate, clones the template once per cell
 * at evenly spaced positions, adds a collider covering the list, and attaches a real or dummy
 * scroll bar. Once the scroll view has moved that child, caller-supplied delegates fill the cells
 * in task steps (init, repeated update, term), and only then is IsInit set. After that, Update
 * refreshes the visible cells whenever the scroll position changes. In loop mode, padding cells at
 * both ends let the view jump to the matching place at the other end.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Create UIScrollView List
/// </summary>
public class ScrollListBuilder : SystemCtrlBase
{

	/// <summary>
	/// Receives CellList, which in loop mode holds only the real cells. Each step reads the bool
	/// result differently: see OnInitCellSetting, OnUpdateCellSetting and OnTermCellSetting.
	/// </summary>
	public delegate bool CellSettingDelegate(List<ScrollListBuilderObject> cellList_);




	// =====================================
	// [[[ Editor Settings ]]]
	// =====================================
	// パネルの設定
	[HideInInspector] public float				alpha = 1f;								// パネルの透過値
	[HideInInspector] public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.SoftClip;// クリッピングの種類
	[HideInInspector] public Vector2			clipCenter = new Vector2(0, 0);			// クリッピングエリアの中央座標(おそらくスクロールさせるエリア)
	[HideInInspector] public Vector2			clipSize = new Vector2(300f, 300f);		// クリッピングエリアのサイズ
	[HideInInspector] public Vector2			clipSoftness = new Vector2(4f, 4f);		// クリッピングのソフトネス


	// ドラッグスクロールビュー
	[HideInInspector] public int							depth;						// パネルの深度
	[HideInInspector] public UIScrollView.Movement			movement;					// 移動モード
	[HideInInspector] public UIScrollView.DragEffect		dragEffect = UIScrollView.DragEffect.MomentumAndSpring;	// ドラッグ効果
	/// <summary>
	/// With isLoop, ClipActiveNum padding cells are added at each end, assigned scroll bars are
	/// hidden, MomentumAndSpring is reduced to Momentum, and BeginScroll ignores requests.
	/// </summary>
	[HideInInspector] public bool							isLoop;						// スクロールを無限ループにするか
	[HideInInspector] public float							scrollWheelFactor = 0.25f;	// ホールの慣性
	[HideInInspector] public float							momentumAmount = 35f;		// 運動量
	[HideInInspector] public UIScrollView.ShowCondition		showScrollBars;
	/// <summary>
	/// Distance between cell centres, used only along the movement axis; it also sizes the
	/// collision area and turns an index into a scroll position.
	/// </summary>
	[HideInInspector] public Vector2						listCellSize = new Vector2(0, 0);	// リストセルのサイズ
	[HideInInspector] public bool							isFitting;					// ドラッグエフェクトを切ったときに子要素が親の大きさに合わせて移動するか
	[HideInInspector] public UIScrollBar					horizontalScrollBar;
	[HideInInspector] public UIScrollBar					verticalScrollBar;
	// =====================================

	// 親オブジェクトのトランスフォーム
	private Transform											m_target;
	// パネルオブジェクト
	private UIPanel												m_panel;
	// スクロールビューオブジェクト
	private UIScrollView										m_scrollView;
	// 初期化したかどうか
	private bool												m_isInit;


	// リストセル (GameObject
	private GameObject 											m_containtsBase;
	// リストセルのコンテンツ
	private List<SystemCtrlObject>								m_cellContentsList;
	// リストセル
	private List<ScrollListBuilderObject>						m_cellListFull, m_cellList;

	// リストセル初期位置
	private Vector3												m_listStartPosition;
	// リストセルから次のリストセルへの座標差分
	private Vector3												m_listCellPosAdd;

	// 当たり判定エリア
	private GameObject											m_collisionArea;

	/// <summary>
	/// m_firstPos is this object's local position, taken when the child is created, and the init
	/// wait compares the child's position against it. m_startPos is the child's position once that
	/// wait ends and is the base used by SetScrollPosition.
	/// </summary>
	private Vector3 m_firstPos, m_startPos;

	// Contents Setting Delegate
	private CellSettingDelegate									m_cellSettingInitDelegate, m_cellSettingUpdateDelegate, m_cellSettingTermDelegate;

	/// <summary>
	/// The bar actually attached to the scroll view, real or dummy. OffScroll and
	/// OnFinishedTweenScroll act on it, so SettingScrollBar must have set it first.
	/// </summary>
	private UIScrollBar											m_useScrollBar;

	/// <summary>
	/// Cell count used by the rebuild in OnFinishedDispHideToBuild; it is reset to 0 after that
	/// rebuild.
	/// </summary>
	int m_tmpCellNum = 0;

	// スクロール停止
	bool m_isScrollOff;

	/// <summary>
	/// Last position along the scroll axis that Update saw (x for horizontal, y for vertical), used
	/// to skip frames where nothing moved.
	/// </summary>
	float m_prevScrollViewY;





	// コンポーネント
	private ScrollListBuilderUpdate m_update;


	/////////////////

	// 親オブジェクトのトランスフォーム
	public Transform Target { get { return m_target; } }
	// パネルオブジェクト
	public UIPanel Panel { get { return m_panel; } }
	// スクロールビューオブジェクト
	public UIScrollView ScrollView { get { return m_scrollView; } }
	// 初期化したかどうか
	public bool IsInit { get { return m_isInit; } }


	// リストセル
	public List<ScrollListBuilderObject> CellListFull { get { return m_cellListFull; } }
	/// <summary>
	/// For a non-loop list this is the same list object as CellListFull. In loop mode it is a
	/// separate list of only the real cells, so entry k has contents number k.
	/// </summary>
	public List<ScrollListBuilderObject> CellList { get { return m_cellList; } }

	// リストセル初期位置
	public Vector3 ListStartPosition { get { return m_listStartPosition; } }
	// リストセルから次のリストセルへの座標差分
	public Vector3 ListCellPosAdd { get { return m_listCellPosAdd; } }


	// スクロール初期位置
	public Vector3 StartPosition { get { return m_startPos; } }


	/// <summary>
	/// スクロールリストのビルド
	/// </summary>
	/// <param name="cellNum_">リストの数</param>
	public ScrollListBuilder Build(int cellNum_)
	{
		// The three steps must run in this order, because ListSetting uses the panel, the update
		// component and the start position that PanelSetting creates.
		Debug.Log("ScrollListBuilder : Build");

		// 生成されていたら、消す
		if(m_target != null) { DestroyTargetObject(); }

		// ターゲットオブジェクト生成
		CreateTargetObject();
		// パネル設定
		PanelSetting();
		// リスト作成
		ListSetting(cellNum_);

		// Cleared here and set again only at the end of the task-based init, so BeginScroll and
		// Update stay idle until the cells are filled.
		m_isInit = false;

		return this;
	}


	/// <summary>
	/// セル設定初期化用デリゲートをはめる
	/// </summary>
	public ScrollListBuilder SetCellSettingInitDelegate(CellSettingDelegate init_)
	{
		m_cellSettingInitDelegate = init_;
		return this;
	}


	/// <summary>
	/// セル設定更新用デリゲートをはめる
	/// </summary>
	public ScrollListBuilder SetCellSettingUpdateDelegate(CellSettingDelegate update_)
	{
		m_cellSettingUpdateDelegate = update_;
		return this;
	}


	/// <summary>
	/// セル設定終了用デリゲートをはめる
	/// </summary>
	public ScrollListBuilder SetCellSettingTermDelegate(CellSettingDelegate term_)
	{
		m_cellSettingTermDelegate = term_;
		return this;
	}




	/// <summary>
	/// ターゲットオブジェクト生成
	/// </summary>
	private void CreateTargetObject()
	{
		GameObject targetObj = new GameObject();
		m_target = targetObj.transform;
		m_target.parent = this.transform;
		m_target.localPosition = Vector3.zero;
		m_target.localScale = Vector3.one;
		m_target.gameObject.layer = this.gameObject.layer;		// Unity Lay...



		// PanelSetting skips the child with exactly this name when it looks for the template, so
		// the two strings must match.
		m_target.name = "BuildScrollList";
		// Recorded before the scroll view has touched the new child; OnUpdateWaitScrollViewInit
		// keeps waiting while the child's local position still equals this value.
		m_firstPos = transform.localPosition;



		// Through this callback the target component hands control back to OnStart, which queues
		// the init wait.
		ScrollListBuilderTarget targetCmp = m_target.gameObject.AddComponent<ScrollListBuilderTarget>();
		targetCmp.OnStart = OnStart;
	}

	/// <summary>
	/// ターゲットオブジェクト破破棄
	/// </summary>
	public void DestroyTargetObject()
	{
		if(m_target != null) { Destroy(m_target.gameObject); }
		m_target = null;
		AssetbundleLoader.UnloadUnusedAssets();

		m_isInit = false;
	}

	/// <summary>
	/// Execute only "DisplayChangeHide to Build" cells
	/// </summary>
	void OnFinishedDispHideToBuild() { DestroyTargetObject(); Build(m_tmpCellNum); m_tmpCellNum = 0; }


	/// <summary>
	/// パネル設定
	/// </summary>
	private void PanelSetting()
	{
		// パネル作成
		m_panel = m_target.gameObject.AddComponent<UIPanel>();
		// スクロールビュー
		m_scrollView = m_target.gameObject.AddComponent<UIScrollView>();

		// Takes the first child not named BuildScrollList as the cell template and hides it, so
		// that only its clones show. At least one such child must exist, or m_containtsBase is not
		// assigned here.
		foreach(Transform trans in this.transform)
		{
			if(trans.name != "BuildScrollList")
			{
				m_containtsBase = trans.gameObject;
				break;
			}
		}
		m_containtsBase.SetActive(false);


		// パネル設定
		m_panel.alpha = this.alpha;
		m_panel.depth = this.depth;
		m_panel.clipping = this.clipping;
		m_panel.clipOffset = new Vector2(0f, 0f);
		m_panel.baseClipRegion = new Vector4(this.clipCenter.x, this.clipCenter.y, this.clipSize.x, this.clipSize.y);
		m_panel.clipSoftness = clipSoftness;

		// スクロールビュー設定
		m_scrollView.movement = this.movement;
		m_scrollView.dragEffect = this.dragEffect;
		// In loop mode the spring that pulls content back inside its bounds is dropped, leaving
		// plain momentum.
		if(this.isLoop)
		{
			if(m_scrollView.dragEffect == UIScrollView.DragEffect.MomentumAndSpring)
			{
				m_scrollView.dragEffect = UIScrollView.DragEffect.Momentum;
			}
		}
		m_scrollView.scrollWheelFactor = this.scrollWheelFactor;
		m_scrollView.momentumAmount = this.momentumAmount;
		
		// スタート座標設定
		m_listStartPosition = new Vector3(clipCenter.x, clipCenter.y, 0) +
							  new Vector3(-clipSize.x / 2, clipSize.y / 2, 0) -
							  new Vector3(-listCellSize.x / 2, listCellSize.y / 2, 0);
		// Worked example for the start point above: clipCenter (0,0), clipSize (300,300) and
		// listCellSize (100,50) give (0,0)+(-150,150)-(-50,25) = (-100,125). That is the centre of
		// a cell sitting in the clip area's top-left corner. For vertical movement x is then
		// zeroed, giving (0,125).
		if(this.movement == UIScrollView.Movement.Horizontal)
		{
			m_listStartPosition.y = 0f;
		}
		else if(this.movement == UIScrollView.Movement.Vertical)
		{
			m_listStartPosition.x = 0f;
		}


		// 各セル座標追加設定
		m_listCellPosAdd = new Vector3(listCellSize.x, listCellSize.y, 0);
		// Cells advance downward, so y is negated: size (100,50) gives a step of (100,-50),
		// reduced to (0,-50) for vertical or (100,0) for horizontal. Cell i then sits at start +
		// step * i, for example (0,25) for i = 2.
		m_listCellPosAdd.y *= -1;
		if(this.movement == UIScrollView.Movement.Horizontal)
		{
			m_listCellPosAdd.y = 0f;
		}
		else if(this.movement == UIScrollView.Movement.Vertical)
		{
			m_listCellPosAdd.x = 0f;
		}


		// コンポーネント調べ
		SearchBasicComponent();
		// コンポーネント追加
		m_update = m_target.gameObject.AddComponent<ScrollListBuilderUpdate>();
		// The update component is created and initialised here, before ListSetting reads its
		// ClipActiveNum. OnRenewIndex is registered as its index-change callback, which drives
		// loop wrapping.
		m_update.Init(this).SetOnRenewIndex(OnRenewIndex);
	}


	/// <summary>
	/// ダミースクロールバール
	/// </summary>
	private UIScrollBar CreateDummyScrollBar(UIProgressBar.FillDirection dire_)
	{
		GameObject dummyBar = new GameObject();
		// 移動の基軸設定
		dummyBar.transform.parent = this.transform;
		// 名前の効率化してみたり
		dummyBar.name = "DummyScrollBar";

		UIScrollBar scrollBar = dummyBar.AddComponent<UIScrollBar>();

		scrollBar.value = 0f;
		scrollBar.barSize = 0f;
		scrollBar.alpha = 1f;
		scrollBar.fillDirection = dire_;

		return scrollBar;
	}


	/// <summary>
	/// スクロール設定
	/// </summary>
	private void SettingScrollBar()
	{
		// 方向によって処理分岐
		if(movement == UIScrollView.Movement.Horizontal)
		{
			// A real bar is used only when one is assigned and the list does not loop. Otherwise
			// both assigned bars are hidden and a dummy bar of matching direction takes its place.
			if(horizontalScrollBar != null && !isLoop)
			{
				
				m_scrollView.horizontalScrollBar = horizontalScrollBar;
				EventDelegate.Set(m_scrollView.horizontalScrollBar.onChange, OnValueChangeScrollBar);
				m_scrollView.showScrollBars = showScrollBars;
				m_useScrollBar = horizontalScrollBar;

			}
			else
			{
				if(horizontalScrollBar != null)
				{
					horizontalScrollBar.gameObject.SetActive(false);
				}
				if(verticalScrollBar != null)
				{
					verticalScrollBar.gameObject.SetActive(false);
				}
				m_scrollView.horizontalScrollBar = CreateDummyScrollBar(UIProgressBar.FillDirection.LeftToRight);
				m_scrollView.showScrollBars = UIScrollView.ShowCondition.OnlyIfNeeded;
			}
			m_useScrollBar = (UIScrollBar)m_scrollView.horizontalScrollBar;
		}

		else if(movement == UIScrollView.Movement.Vertical)
		{
			if(verticalScrollBar != null && !isLoop)
			{
				m_scrollView.verticalScrollBar = verticalScrollBar;
				EventDelegate.Set(m_scrollView.verticalScrollBar.onChange, OnValueChangeScrollBar);
				m_scrollView.showScrollBars = showScrollBars;
			}
			else
			{
				if(horizontalScrollBar != null)
				{
					horizontalScrollBar.gameObject.SetActive(false);
				}
				if(verticalScrollBar != null)
				{
					verticalScrollBar.gameObject.SetActive(false);
				}
				m_scrollView.verticalScrollBar = CreateDummyScrollBar(UIProgressBar.FillDirection.TopToBottom);
				m_scrollView.showScrollBars = UIScrollView.ShowCondition.OnlyIfNeeded;
			}
			// m_useScrollBar ends up pointing at whichever bar the view now uses. Only Horizontal
			// and Vertical movement reach an assignment, so other movement modes leave it as it
			// was for the lines below.
			m_useScrollBar = (UIScrollBar)m_scrollView.verticalScrollBar;
		}

		m_useScrollBar.value = 0f;
		m_useScrollBar.alpha = 1f;
		m_useScrollBar.enabled = true;
	}


	/// <summary>
	/// セル生成
	/// </summary>
	private void CreateCell(Vector3 pos_, int idx_, int contentsNo_)
	{
		// Each cell is an empty parent, named by its list index and placed under the panel,
		// holding one template clone chosen by contentsNo_. The clone goes into m_cellContentsList
		// and the cell into m_cellListFull, keeping both lists in creation order.
		GameObject cell = new GameObject();
		cell.transform.parent = m_panel.transform;
		cell.transform.localPosition = Vector3.zero;
		cell.transform.localScale = Vector3.one;
		cell.name = idx_.ToString();
		cell.SetActive(true);


		SystemCtrlObject contents = InstantiateSystemCtrlObject(m_containtsBase, cell.transform, true, null, contentsNo_);


		BoxCollider[] box = contents.transform.GetComponentsInChildren<BoxCollider>();
		// A UIDragScrollView on every collider lets drags that start on a cell's widgets move the
		// scroll view.
		foreach(BoxCollider b in box) { b.gameObject.AddComponent<UIDragScrollView>(); }

		m_cellContentsList.Add(contents);

		{
			ScrollListBuilderObject obj = cell.AddComponent<ScrollListBuilderObject>();
			obj.Init(idx_, contentsNo_, contents);

			m_cellListFull.Add(obj);

			cell.transform.localPosition = pos_;
		}
	}


	/// <summary>
	/// 当たり判定エリアに生成
	/// </summary>
	private void CreateCollisionArea()
	{
		GameObject collisionArea = new GameObject();
		collisionArea.transform.parent = m_panel.transform;
		// セル数が偶数だったら
		if(m_cellListFull.Count % 2 == 0)
		{
			// Centres the area on the list span. With 4 cells and step (0,-50) it sits at start +
			// step*2 - step/2 = start + (0,-75), midway between cells 1 and 2; with 5 cells the
			// odd branch puts it at start + step*2, on cell 2.
			collisionArea.transform.localPosition = m_listStartPosition + (m_listCellPosAdd * (m_cellListFull.Count / 2)) - m_listCellPosAdd / 2;
		}
		else
		{
			collisionArea.transform.localPosition = m_listStartPosition + (m_listCellPosAdd * (m_cellListFull.Count / 2));
		}
		collisionArea.transform.localScale = Vector3.one;
		collisionArea.name = "CollisionArea";
		BoxCollider cc;
		cc = collisionArea.AddComponent<BoxCollider>();
		if(this.movement == UIScrollView.Movement.Horizontal)
		{
			// Covers all cells along the movement axis: 5 cells of height 50 give a vertical size
			// of 250. For other movement modes the collider keeps its default size.
			cc.size = new Vector3(listCellSize.x * m_cellListFull.Count, listCellSize.y, 0);
		}
		else if(this.movement == UIScrollView.Movement.Vertical)
		{
			cc.size = new Vector3(listCellSize.x, listCellSize.y * m_cellListFull.Count, 0);
		}
		
		// Lets drags that land in gaps between cell colliders also reach the scroll view.
		collisionArea.AddComponent<UIDragScrollView>();

		// A texture loaded from Resources, at alpha 1/255 and sized like the collider, keeps the
		// area almost invisible.
		UITexture texture = collisionArea.AddComponent<UITexture>();
		texture.mainTexture = (Texture)Resources.Load("DORVELIO/Common/Effect/dot_black");
		texture.alpha = 1f/255;
		texture.width  = (int)cc.size.x;
		texture.height = (int)cc.size.y;

		m_collisionArea = collisionArea;
	}



	/// <summary>
	/// リスト作成
	/// </summary>
	private void ListSetting(int cellNum_)
	{
		m_cellContentsList = new List<SystemCtrlObject>();

		m_cellListFull = new List<ScrollListBuilderObject>();

		// In loop mode ClipActiveNum padding cells go on each end. With 5 cells and ClipActiveNum
		// 2, 9 cells are made with contents numbers 3,4 | 0,1,2,3,4 | 0,1, so each end repeats the
		// contents of the opposite end.
		if(isLoop) { cellNum_ += m_update.ClipActiveNum * 2; }

		// 初期化するセル作成
		for(int i = 0; i < cellNum_; i++)
		{
			if(!isLoop)
			{
				CreateCell(m_listStartPosition + (m_listCellPosAdd * i), i, i);
			}
			else
			{
				if(i < m_update.ClipActiveNum)
				{
					// For head padding this reduces to original count - ClipActiveNum + i; in the
					// example 9-1-4-(1-i) = 3+i, giving the last contents numbers.
					CreateCell(m_listStartPosition + (m_listCellPosAdd * i), i, cellNum_ - 1 - (m_update.ClipActiveNum * 2) - ((m_update.ClipActiveNum - 1) - i));
				}
				else if(i >= (cellNum_ - m_update.ClipActiveNum))
				{
					// Tail padding restarts at contents number 0.
					CreateCell(m_listStartPosition + (m_listCellPosAdd * i), i, i - (cellNum_ - m_update.ClipActiveNum));
				}
				else
				{
					CreateCell(m_listStartPosition + (m_listCellPosAdd * i), i, i - m_update.ClipActiveNum);
				}
			}
		}

		// 当たり判定設定
		CreateCollisionArea();
		// スクロールバー
		SettingScrollBar();

		// CellList takes only the middle cells, from index ClipActiveNum up to count -
		// ClipActiveNum - 1 (2 to 6 in the example), whose contents numbers run 0 to 4.
		if(!isLoop)
		{
			m_cellList = m_cellListFull;
		}
		else
		{
			m_cellList = new List<ScrollListBuilderObject>();
			for(int i = m_update.ClipActiveNum; i < (cellNum_ - m_update.ClipActiveNum); i++)
			{
				m_cellList.Add(m_cellListFull[i]);
			}
		}
	}





	/// <summary>
	/// 最初の空を待機する処理
	/// </summary>
	private void OnStart()
	{
		// Queued as a task that repeats until the scroll view has moved the target.
		AddTask(OnUpdateWaitScrollViewInit);
	}

	/// <summary>
	/// スクロール初期化待機処理
	/// </summary>
	private bool OnUpdateWaitScrollViewInit(object value_)
	{
		Debug.Log("waiting scroll view init");

			// スクロールビューでターゲットオブジェクトに何かセットされてセットされてなかった場合
		if(m_target.localPosition == m_firstPos) { return false; }


		// Base for SetScrollPosition. In loop mode the view then jumps to index ClipActiveNum, so
		// the first real cell, not padding, is at the top.
		m_startPos = m_target.localPosition;
		if(isLoop) { SetIndexScrollPosition(m_update.ClipActiveNum); }


		// セルの設定を行うのがセットされていたら
		if(m_cellSettingInitDelegate != null)
		{
			// Init runs once, update repeats until its delegate returns true, and term finishes
			// setup. Without an init delegate the update and term delegates are never called, and
			// setup ends right here.
			AddTask(OnUpdateCellSetting, OnInitCellSetting, OnTermCellSetting);
		}
		else
		{
			m_update.ClipObjectActive();

			Debug.Log("ScrollListBuilder : Create Finish.");
			m_isInit = true;
		}


		return true;
	}


	/// <summary>
	/// セル設定初期化処理
	/// </summary>
	private bool OnInitCellSetting(object value_)
	{
		// The result only decides whether the delegate is kept: false drops it. The step itself
		// always reports done.
		bool loop = m_cellSettingInitDelegate(CellList);
		if(!loop)
		{
			m_cellSettingInitDelegate = null;
		}

		return true;
	}

	/// <summary>
	/// セル設定更新処理
	/// </summary>
	private bool OnUpdateCellSetting(object value_)
	{
		// Without an update delegate the step finishes at once; otherwise it finishes when the
		// delegate returns true.
		if(m_cellSettingUpdateDelegate == null) { return true; }

		bool loop = m_cellSettingUpdateDelegate(CellList);

		return loop;
	}

	/// <summary>
	/// セル設定終了処理
	/// </summary>
	private bool OnTermCellSetting(object value_)
	{
		// それぞれのアクティブ設定
		m_update.ClipObjectActive();

		// ループだったら、複製
		if(isLoop)
		{
			// Padding cells receive the real cells' contents only now, after the delegates have
			// filled the real cells. m_cellList[ContentsNo] is the real cell with the same
			// contents number.
			LoopListContentsAdjust();
		}

		Debug.Log("ScrollListBuilder : Create Finish.");
		m_isInit = true;


		m_isScrollOff = false;
		// Scrolling is turned off when the cells do not fill the clip height. Clip height 300 and
		// cell height 50 give 6, so 4 cells disable it. The height ratio is used for both movement
		// directions.
		if(m_cellList.Count < (clipSize.y / listCellSize.y))
		{
			OffScroll();
		}


		// デリゲートがはめられていたら
		if(m_cellSettingTermDelegate != null)
		{
			// As with init, false drops the term delegate.
			bool loop = m_cellSettingTermDelegate(CellList);
			if(!loop)
			{
				m_cellSettingTermDelegate = null;
			}
		}


		m_scrollView.UpdateScrollbars();

		// Sets the panel fully opaque at the end of setup, overriding the alpha copied in
		// PanelSetting.
		m_panel.alpha = 1f;

		return true;
	}


	/// <summary>
	/// スクロールさせない
	/// </summary>
	private void OffScroll()
	{
		// Disables every UIDragScrollView under the target, covering cells and the collision area,
		// and hides and disables the bar. m_isScrollOff then makes BeginScroll ignore requests.
		UIDragScrollView[] dragScrolls = m_target.GetComponentsInChildren<UIDragScrollView>();

		foreach(UIDragScrollView d in dragScrolls)
		{
			d.enabled = false;
		}

		m_useScrollBar.alpha = 0f;
		m_useScrollBar.enabled = false;

		m_isScrollOff = true;
	}


	/// <summary>
	/// Puts the target at m_startPos offset by move_, sets a matching clip offset, and recomputes
	/// the top index. The signs differ by axis. Horizontal subtracts move_.x from the position but
	/// adds it to the offset; vertical adds move_.y to the position and subtracts it from the
	/// offset.
	/// </summary>
	public void SetScrollPosition(Vector3 move_)
	{
		if(this.movement == UIScrollView.Movement.Horizontal)
		{
			m_target.localPosition = new Vector3(m_startPos.x - move_.x, m_startPos.y + move_.y);
			m_panel.clipOffset = new Vector2(m_startPos.x + move_.x, m_startPos.y + move_.y);
		}
		else if(this.movement == UIScrollView.Movement.Vertical)
		{
			m_target.localPosition = new Vector3(m_startPos.x + move_.x, m_startPos.y + move_.y);
			m_panel.clipOffset = new Vector2(m_startPos.x + move_.x, m_startPos.y - move_.y);
		}


		m_update.RenewTopIdx();
	}

	/// <summary>
	/// インデックスの指定座標にスクロールを移動させる
	/// </summary>
	public void SetIndexScrollPosition(int idx_)
	{
		// Position and clip offset are set together so the clip area stays put while the content
		// shifts. RenewTopIdx then runs, and in loop mode it can call back into LoopControll.
		m_target.localPosition = GetScrollLocalPosition(idx_);
		m_panel.clipOffset = ConvScrollPanelOffset(m_target.localPosition);

		m_update.RenewTopIdx();
	}

	/// <summary>
	/// インデックスからローカル座標を割り出す
	/// </summary>
	public Vector3 GetScrollLocalPosition(int idx_)
	{
		// Turns an index into a scroll position. Vertical cell height 50 and index 3 give y = 150
		// with x kept; horizontal cell width 100 and index 3 give x = -300 with y kept. Other
		// movement modes return zero.
		Vector2 addPos = listCellSize * idx_;

		if(this.movement == UIScrollView.Movement.Horizontal)
		{
			return new Vector3(-addPos.x, m_target.localPosition.y, 0);
		}

		else if(this.movement == UIScrollView.Movement.Vertical)
		{
			return new Vector3(m_target.localPosition.x, addPos.y, 0);
		}

		// 処理的にこねーーー
		return Vector3.zero;
	}

	/// <summary>
	/// ローカル位置からパネルオフセット位置を割り出す
	/// </summary>
	public Vector2 ConvScrollPanelOffset(Vector3 localPos_)
	{
		// Negates the scroll-axis component: vertical local position (0,150) gives offset
		// (0,-150), the counter-move that keeps the clip region in place.
		if(this.movement == UIScrollView.Movement.Horizontal)
		{
			return new Vector2(-localPos_.x, localPos_.y);
		}

		else if(this.movement == UIScrollView.Movement.Vertical)
		{
			return new Vector2(localPos_.x, -localPos_.y);
		}

		return Vector2.zero;
	}



	/// <summary>
	/// Acts only in loop mode. Padding cells are those with an index below ClipActiveNum or at
	/// least count - ClipActiveNum.
	/// </summary>
	public void LoopListContentsAdjust()
	{
		if(!isLoop) { return; }

		int maxIdx = m_cellListFull.Count;

		foreach(ScrollListBuilderObject cell in m_cellListFull)
		{
			if(cell.Index < m_update.ClipActiveNum || cell.Index >= maxIdx - m_update.ClipActiveNum)
			{
				cell.AttachContentsClone(m_cellList[cell.ContentsNo].Contents);
			}
		}
	}

	/// <summary>
	/// ループのコントロール
	/// </summary>
	private void LoopControll()
	{

		// 上端に辿り着いて、上にスクロールしようとしたら
		if(m_update.TopIdx < (m_update.ClipActiveNum - 1))
		{
			// 反対端にスクロール座標移動
			SetIndexScrollPosition(m_cellListFull.Count - 2 - m_update.ClipActiveNum);
			// Example with 9 cells and ClipActiveNum 2: a top index of 0, which shows contents 3,
			// jumps to index 5, which also shows contents 3. The visible set is refreshed after
			// the jump.
			m_update.ClipObjectActive();
		}

		// 下端に辿り着いて、下にスクロールしようとしたら
		else if(m_update.TopIdx >= m_cellListFull.Count - 1 - m_update.ClipActiveNum)
		{
			// 反対端にスクロール座標移動
			SetIndexScrollPosition(m_update.ClipActiveNum - 1);
			// A top index of 6 or more (index 6 shows contents 4) jumps to index 1, which also
			// shows contents 4.
			m_update.ClipObjectActive();
		}
	}

	/// <summary>
	/// ループ端に辿り着いたときの処理
	/// </summary>
	private void OnRenewIndex()
	{
		// ループだったらループ処理
		if(isLoop) { LoopControll(); }
	}





	/// <summary>
	/// スクロール(次)
	/// </summary>
	public void OnClickScrollNext()
	{
		// Pages forward by ClipActiveNum cells; BeginScroll clamps the move at the list end.
		BeginScroll(m_update.ClipActiveNum, false);
	}

	/// <summary>
	/// スクロール(前)
	/// </summary>
	public void OnClickScrollPrev()
	{
		BeginScroll(-m_update.ClipActiveNum);
	}


	/// <summary>
	/// スクロールを指定のインデックスまで移動させる
	/// </summary>
	public void ToIndexScroll(int idx_)
	{

		Debug.Log("scroll target = " + idx_);

		Debug.Log("move index = " + (idx_ - m_update.TopIdx));
		// The tail flag is set when idx_ is at or past the last index, and it makes the tween
		// finish by setting the bar value to 1.
		if(idx_ < CellListFull.Count - 1) { BeginScroll(idx_ - m_update.TopIdx); }
		else { BeginScroll(idx_ - m_update.TopIdx, true); }
	}


	/// <summary>
	/// スクロール
	/// </summary>
	public void BeginScroll(int addIdx_, bool isTail_ = false)
	{
		// 初期化されてなかったら
		if(!m_isInit) { return; }

		// ループだったら
		if(isLoop) { return; }

		// Requests are ignored before init, in loop mode, while the top index is negative, and
		// when scrolling is off.
		if(m_update.TopIdx < 0) { return; }

		if(m_isScrollOff) { return; }

		// Clamped so the last page stays full: with 10 cells, ClipActiveNum 3 and top index 5, a
		// move of +3 gives 8, which is clamped to 7.
		int resultIdx = Mathf.Clamp(m_update.TopIdx + addIdx_, 0, CellListFull.Count - m_update.ClipActiveNum);

		if(!isTail_)
		{
			m_update.SetTweenScrollPos(GetScrollLocalPosition(resultIdx));
		}
		else
		{
			m_update.SetTweenScrollPos(GetScrollLocalPosition(resultIdx), OnFinishedTweenScroll);
		}

	}

	/// <summary>
	/// Pushes the bar to its end after a scroll to the tail.
	/// </summary>
	void OnFinishedTweenScroll() { m_useScrollBar.value = 1; }

	/// <summary>
	/// スクロールバーの値が動いたときの処理
	/// </summary>
	private void OnValueChangeScrollBar()
	{
		// 初期化されてなかったら
		if(!m_isInit) { return; }
	}


	/// <summary>
	/// スクロール時の更新処理
	/// </summary>
	private void Update()
	{
		// 初期化されてなかったら
		if(!m_isInit) { return; }
		// スクロールしてなかったら
		float scrollPos = (this.movement == UIScrollView.Movement.Horizontal) ? m_update.transform.localPosition.x : m_update.transform.localPosition.y;
		// Refreshes only when the target has moved along the scroll axis since the last frame.
		// m_update sits on the target, so its transform is the scrolled object.
		if(m_prevScrollViewY == scrollPos) { return; }
		m_prevScrollViewY = scrollPos;
		

		m_update.RenewTopIdx();
		m_update.ClipObjectActive();
	}

}
