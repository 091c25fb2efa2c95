// Stand-in for NGUI's layout and scrolling (UIGrid, UITable, UIScrollView, UIDragScrollView, UICenterOnChild, UIWrapContent, SpringPanel, SpringPosition): children are placed, panels move and clip offsets follow.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
	public enum Arrangement { Horizontal, Vertical, CellSnap }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }
	public delegate void OnReposition();

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool animateSmoothly = false;
	public bool hideInactive = true;
	public bool keepWithinPanel = false;
	public OnReposition onReposition;
	public Comparison<Transform> onCustomSort;

	protected bool mReposition = false;
	protected bool mInitDone = false;
	protected UIPanel mPanel;

	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	public List<Transform> GetChildList()
	{
		Transform myTrans = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (!hideInactive || (t != null && t.gameObject.activeSelf)) list.Add(t);
		}
		if (sorting != Sorting.None)
		{
			if (sorting == Sorting.Alphabetic) list.Sort(SortByName);
			else if (sorting == Sorting.Horizontal) list.Sort(SortHorizontal);
			else if (sorting == Sorting.Vertical) list.Sort(SortVertical);
			else if (onCustomSort != null) list.Sort(onCustomSort);
			else Sort(list);
		}
		return list;
	}

	public Transform GetChild(int index) { List<Transform> l = GetChildList(); return index < l.Count ? l[index] : null; }
	public int GetIndex(Transform trans) { return GetChildList().IndexOf(trans); }
	public void AddChild(Transform trans) { AddChild(trans, true); }
	public void AddChild(Transform trans, bool sort) { if (trans != null) { trans.parent = transform; ResetPosition(GetChildList()); } }
	public bool RemoveChild(Transform t) { List<Transform> l = GetChildList(); if (l.Remove(t)) { ResetPosition(l); return true; } return false; }

	public static int SortByName(Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); }
	public static int SortHorizontal(Transform a, Transform b) { return a.localPosition.x.CompareTo(b.localPosition.x); }
	public static int SortVertical(Transform a, Transform b) { return b.localPosition.y.CompareTo(a.localPosition.y); }
	protected virtual void Sort(List<Transform> list) { }

	protected virtual void Init() { mInitDone = true; mPanel = NGUITools.FindInParents<UIPanel>(gameObject); }

	protected virtual void Start()
	{
		if (!mInitDone) Init();
		bool smooth = animateSmoothly;
		animateSmoothly = false;
		Reposition();
		animateSmoothly = smooth;
		enabled = false;
	}

	protected virtual void Update()
	{
		if (mReposition) Reposition();
		enabled = false;
	}

	public virtual void Reposition()
	{
		if (!mInitDone) Init();
		mReposition = false;
		ResetPosition(GetChildList());
		if (keepWithinPanel && mPanel != null) mPanel.ConstrainTargetToBounds(transform, true);
		if (onReposition != null) onReposition();
	}

	protected void ResetPosition(List<Transform> list)
	{
		mReposition = false;
		int x = 0, y = 0, maxX = 0, maxY = 0;
		foreach (Transform t in list)
		{
			Vector3 pos = t.localPosition;
			float depth = pos.z;
			if (arrangement == Arrangement.CellSnap)
			{
				if (cellWidth > 0) pos.x = Mathf.Round(pos.x / cellWidth) * cellWidth;
				if (cellHeight > 0) pos.y = Mathf.Round(pos.y / cellHeight) * cellHeight;
			}
			else pos = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, -cellHeight * y, depth) : new Vector3(cellWidth * y, -cellHeight * x, depth);
			if (animateSmoothly && Application.isPlaying) SpringPosition.Begin(t.gameObject, pos, 15f).updateScrollView = true;
			else t.localPosition = pos;
			maxX = Mathf.Max(maxX, x);
			maxY = Mathf.Max(maxY, y);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
		if (pivot != UIWidget.Pivot.TopLeft)
		{
			Vector2 po = NGUIMath.GetPivotOffset(pivot);
			float fx, fy;
			if (arrangement == Arrangement.Horizontal) { fx = Mathf.Lerp(0f, maxX * cellWidth, po.x); fy = Mathf.Lerp(-maxY * cellHeight, 0f, po.y); }
			else { fx = Mathf.Lerp(0f, maxY * cellWidth, po.x); fy = Mathf.Lerp(-maxX * cellHeight, 0f, po.y); }
			foreach (Transform t in list)
			{
				SpringPosition sp = t.GetComponent<SpringPosition>();
				if (sp != null && sp.enabled) { sp.target.x -= fx; sp.target.y -= fy; }
				else { Vector3 pos = t.localPosition; pos.x -= fx; pos.y -= fy; t.localPosition = pos; }
			}
		}
	}
}

public class UITable : UIWidgetContainer
{
	public delegate void OnReposition();
	public enum Direction { Down, Up }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public int columns = 0;
	public Direction direction = Direction.Down;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public UIWidget.Pivot cellAlignment = UIWidget.Pivot.TopLeft;
	public bool hideInactive = true;
	public bool keepWithinPanel = false;
	public Vector2 padding = Vector2.zero;
	public OnReposition onReposition;
	public Comparison<Transform> onCustomSort;

	protected UIPanel mPanel;
	protected bool mInitDone = false;
	protected bool mReposition = false;

	public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

	public List<Transform> GetChildList()
	{
		Transform myTrans = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (!hideInactive || (t != null && t.gameObject.activeSelf)) list.Add(t);
		}
		if (sorting != Sorting.None)
		{
			if (sorting == Sorting.Alphabetic) list.Sort(UIGrid.SortByName);
			else if (sorting == Sorting.Horizontal) list.Sort(UIGrid.SortHorizontal);
			else if (sorting == Sorting.Vertical) list.Sort(UIGrid.SortVertical);
			else if (onCustomSort != null) list.Sort(onCustomSort);
			else Sort(list);
		}
		return list;
	}

	protected virtual void Sort(List<Transform> list) { list.Sort(UIGrid.SortByName); }

	protected virtual void Start()
	{
		Init();
		Reposition();
		enabled = false;
	}

	protected virtual void Init() { mInitDone = true; mPanel = NGUITools.FindInParents<UIPanel>(gameObject); }

	protected virtual void LateUpdate()
	{
		if (mReposition) Reposition();
		enabled = false;
	}

	// Each child takes a cell as large as the widest child of its column and the tallest of its row.
	protected void RepositionVariableSize(List<Transform> children)
	{
		int n = children.Count;
		if (n == 0) return;
		int cols = columns > 0 ? columns : n;
		int rows = (n + cols - 1) / cols;
		Bounds[] b = new Bounds[n];
		float[] colW = new float[cols];
		float[] rowH = new float[rows];
		for (int i = 0; i < n; ++i)
		{
			b[i] = NGUIMath.CalculateRelativeWidgetBounds(children[i], !hideInactive);
			colW[i % cols] = Mathf.Max(colW[i % cols], b[i].size.x);
			rowH[i / cols] = Mathf.Max(rowH[i / cols], b[i].size.y);
		}
		Vector2 ca = NGUIMath.GetPivotOffset(cellAlignment);
		float totalW = 0f, totalH = 0f;
		for (int i = 0; i < n; ++i)
		{
			int c = i % cols, r = i / cols;
			float x = 0f, y = 0f;
			for (int k = 0; k < c; ++k) x += colW[k] + padding.x * 2f;
			for (int k = 0; k < r; ++k) y += rowH[k] + padding.y * 2f;
			Transform t = children[i];
			Vector3 pos = t.localPosition;
			float freeX = colW[c] - b[i].size.x, freeY = rowH[r] - b[i].size.y;
			pos.x = x + padding.x - b[i].min.x + freeX * ca.x;
			if (direction == Direction.Down) pos.y = -(y + padding.y) - b[i].max.y - freeY * (1f - ca.y);
			else pos.y = y + padding.y - b[i].min.y + freeY * ca.y;
			t.localPosition = pos;
			totalW = Mathf.Max(totalW, x + colW[c] + padding.x * 2f);
			totalH = Mathf.Max(totalH, y + rowH[r] + padding.y * 2f);
		}
		if (pivot != UIWidget.Pivot.TopLeft)
		{
			Vector2 po = NGUIMath.GetPivotOffset(pivot);
			float fx = Mathf.Lerp(0f, totalW, po.x);
			float fy = direction == Direction.Down ? Mathf.Lerp(-totalH, 0f, po.y) : Mathf.Lerp(0f, totalH, po.y);
			foreach (Transform t in children) { Vector3 p = t.localPosition; p.x -= fx; p.y -= fy; t.localPosition = p; }
		}
	}

	public virtual void Reposition()
	{
		if (!mInitDone) Init();
		mReposition = false;
		RepositionVariableSize(GetChildList());
		if (keepWithinPanel && mPanel != null)
		{
			mPanel.ConstrainTargetToBounds(transform, true);
			UIScrollView sv = mPanel.GetComponent<UIScrollView>();
			if (sv != null) sv.UpdateScrollbars(true);
		}
		if (onReposition != null) onReposition();
	}
}

public class UIScrollView : MonoBehaviour
{
	public static List<UIScrollView> list = new List<UIScrollView>();

	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
	public enum DragEffect { None, Momentum, MomentumAndSpring }
	public enum ShowCondition { Always, OnlyIfNeeded, WhenDragging }
	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public DragEffect dragEffect = DragEffect.MomentumAndSpring;
	public bool restrictWithinPanel = true;
	public bool disableDragIfFits = false;
	public bool smoothDragStart = true;
	public bool iOSDragEmulation = true;
	public float scrollWheelFactor = 0.25f;
	public float momentumAmount = 35f;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;
	public ShowCondition showScrollBars = ShowCondition.OnlyIfNeeded;
	public Vector2 customMovement = new Vector2(1f, 0f);
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
	public OnDragNotification onDragStarted, onDragFinished, onMomentumMove, onStoppedMoving;
	[NonSerialized] public UICenterOnChild centerOnChild = null;

	protected Transform mTrans;
	protected UIPanel mPanel;
	protected Vector3 mMomentum = Vector3.zero;
	protected float mScroll = 0f;
	protected Bounds mBounds;
	protected bool mCalculatedBounds = false;
	protected bool mShouldMove = false;
	protected bool mIgnoreCallbacks = false;
	protected bool mPressed = false;
	protected bool mDragStarted = false;
	protected int mDragID = -10;
	protected bool mStarted = false;

	public UIPanel panel { get { if (mPanel == null) Cache(); return mPanel; } }
	public bool isDragging { get { return mPressed && mDragStarted; } }
	public bool isPressed { get { return mPressed; } }

	public virtual Bounds bounds
	{
		get
		{
			if (!mCalculatedBounds)
			{
				mCalculatedBounds = true;
				if (mTrans == null) mTrans = transform;
				mBounds = NGUIMath.CalculateRelativeWidgetBounds(mTrans, mTrans);
			}
			return mBounds;
		}
	}

	public bool canMoveHorizontally { get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); } }
	public bool canMoveVertically { get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); } }

	public virtual bool shouldMoveHorizontally
	{
		get
		{
			float size = bounds.size.x;
			if (panel.clipping == UIDrawCall.Clipping.SoftClip) size += mPanel.clipSoftness.x * 2f;
			return Mathf.RoundToInt(size - mPanel.width) > 0;
		}
	}

	public virtual bool shouldMoveVertically
	{
		get
		{
			float size = bounds.size.y;
			if (panel.clipping == UIDrawCall.Clipping.SoftClip) size += mPanel.clipSoftness.y * 2f;
			return Mathf.RoundToInt(size - mPanel.height) > 0;
		}
	}

	protected virtual bool shouldMove
	{
		get
		{
			if (!disableDragIfFits) return true;
			if (panel == null) return false;
			return (canMoveHorizontally && shouldMoveHorizontally) || (canMoveVertically && shouldMoveVertically);
		}
	}

	public Vector3 currentMomentum { get { return mMomentum; } set { mMomentum = value; mShouldMove = true; } }

	void Cache()
	{
		mTrans = transform;
		mPanel = GetComponent<UIPanel>();
		if (mPanel == null) mPanel = gameObject.AddComponent<UIPanel>();
	}

	protected virtual void Awake() { Cache(); }

	protected virtual void OnEnable()
	{
		list.Add(this);
		if (mStarted) CheckScrollbars();
	}

	protected virtual void Start() { mStarted = true; CheckScrollbars(); }

	protected virtual void OnDisable() { list.Remove(this); }

	void CheckScrollbars()
	{
		if (horizontalScrollBar != null)
		{
			EventDelegate.Add(horizontalScrollBar.onChange, OnScrollBar);
			horizontalScrollBar.alpha = (showScrollBars == ShowCondition.Always || shouldMoveHorizontally) ? 1f : 0f;
		}
		if (verticalScrollBar != null)
		{
			EventDelegate.Add(verticalScrollBar.onChange, OnScrollBar);
			verticalScrollBar.alpha = (showScrollBars == ShowCondition.Always || shouldMoveVertically) ? 1f : 0f;
		}
	}

	public bool RestrictWithinBounds(bool instant) { return RestrictWithinBounds(instant, true, true); }

	public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
	{
		if (panel == null) return false;
		Bounds b = bounds;
		Vector3 constraint = mPanel.CalculateConstrainOffset(b.min, b.max);
		if (!horizontal) constraint.x = 0f;
		if (!vertical) constraint.y = 0f;
		if (constraint.sqrMagnitude > 0.1f)
		{
			if (!instant && dragEffect == DragEffect.MomentumAndSpring)
			{
				Vector3 pos = mTrans.localPosition + constraint;
				pos.x = Mathf.Round(pos.x);
				pos.y = Mathf.Round(pos.y);
				SpringPanel.Begin(mPanel.gameObject, pos, 8f);
			}
			else
			{
				MoveRelative(constraint);
				if (Mathf.Abs(constraint.x) > 0.01f) mMomentum.x = 0f;
				if (Mathf.Abs(constraint.y) > 0.01f) mMomentum.y = 0f;
				if (Mathf.Abs(constraint.z) > 0.01f) mMomentum.z = 0f;
				mScroll = 0f;
			}
			return true;
		}
		return false;
	}

	public void DisableSpring()
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
	}

	public void UpdateScrollbars() { UpdateScrollbars(true); }

	// Scroll bar value: 0 when the view shows the content's left/top edge, 1 at the right/bottom edge; bar size: view / content.
	public virtual void UpdateScrollbars(bool recalculateBounds)
	{
		if (panel == null) return;
		if (recalculateBounds) { mCalculatedBounds = false; mShouldMove = shouldMove; }
		if (horizontalScrollBar == null && verticalScrollBar == null) return;
		Bounds b = bounds;
		Vector4 clip = mPanel.finalClipRegion;
		bool soft = mPanel.clipping == UIDrawCall.Clipping.SoftClip;
		if (horizontalScrollBar != null && b.max.x > b.min.x)
		{
			float half = clip.z * 0.5f - (soft ? mPanel.clipSoftness.x : 0f);
			UpdateScrollbar(horizontalScrollBar, b.max.x - b.min.x, half * 2f, (clip.x - half) - b.min.x);
		}
		if (verticalScrollBar != null && b.max.y > b.min.y)
		{
			float half = clip.w * 0.5f - (soft ? mPanel.clipSoftness.y : 0f);
			UpdateScrollbar(verticalScrollBar, b.max.y - b.min.y, half * 2f, b.max.y - (clip.y + half));
		}
	}

	void UpdateScrollbar(UIProgressBar bar, float contentSize, float viewSize, float scrolled)
	{
		mIgnoreCallbacks = true;
		float range = contentSize - viewSize;
		float val = range > 0.001f ? Mathf.Clamp01(scrolled / range) : (scrolled > 0f ? 1f : 0f);
		if (range <= 0.001f && Mathf.Abs(scrolled) < 0.001f) val = 0f;
		bar.value = val;
		UIScrollBar sb = bar as UIScrollBar;
		if (sb != null)
		{
			float visible = viewSize - Mathf.Max(0f, -scrolled) - Mathf.Max(0f, scrolled - Mathf.Max(range, 0f));
			sb.barSize = contentSize > 0f ? Mathf.Clamp01(Mathf.Min(viewSize, visible) / Mathf.Max(contentSize, viewSize)) : 1f;
		}
		mIgnoreCallbacks = false;
	}

	public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		if (panel == null) return;
		DisableSpring();
		Bounds b = bounds;
		if (b.min.x == b.max.x || b.min.y == b.max.y) return;
		Vector4 clip = mPanel.finalClipRegion;
		float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
		float left = b.min.x + hx, right = b.max.x - hx, bottom = b.min.y + hy, top = b.max.y - hy;
		if (mPanel.clipping == UIDrawCall.Clipping.SoftClip)
		{
			left -= mPanel.clipSoftness.x; right += mPanel.clipSoftness.x;
			bottom -= mPanel.clipSoftness.y; top += mPanel.clipSoftness.y;
		}
		float ox = Mathf.Lerp(left, right, x);
		float oy = Mathf.Lerp(top, bottom, y);
		if (!updateScrollbars)
		{
			Vector3 pos = mTrans.localPosition;
			if (canMoveHorizontally) pos.x += clip.x - ox;
			if (canMoveVertically) pos.y += clip.y - oy;
			mTrans.localPosition = pos;
		}
		if (canMoveHorizontally) clip.x = ox;
		if (canMoveVertically) clip.y = oy;
		Vector4 cr = mPanel.baseClipRegion;
		mPanel.clipOffset = new Vector2(clip.x - cr.x, clip.y - cr.y);
		if (updateScrollbars) UpdateScrollbars(mDragID == -10);
	}

	public void InvalidateBounds() { mCalculatedBounds = false; }

	[ContextMenu("Reset Clipping Position")]
	public void ResetPosition()
	{
		if (!NGUITools.GetActive(this)) return;
		mCalculatedBounds = false;
		Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
		SetDragAmount(pv.x, 1f - pv.y, false);
		SetDragAmount(pv.x, 1f - pv.y, true);
	}

	public void UpdatePosition()
	{
		if (mIgnoreCallbacks || (horizontalScrollBar == null && verticalScrollBar == null)) return;
		mIgnoreCallbacks = true;
		mCalculatedBounds = false;
		Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
		float x = horizontalScrollBar != null ? horizontalScrollBar.value : pv.x;
		float y = verticalScrollBar != null ? verticalScrollBar.value : 1f - pv.y;
		SetDragAmount(x, y, false);
		UpdateScrollbars(true);
		mIgnoreCallbacks = false;
	}

	public void OnScrollBar()
	{
		if (mIgnoreCallbacks) return;
		mIgnoreCallbacks = true;
		float x = horizontalScrollBar != null ? horizontalScrollBar.value : 0f;
		float y = verticalScrollBar != null ? verticalScrollBar.value : 0f;
		SetDragAmount(x, y, false);
		mIgnoreCallbacks = false;
	}

	public virtual void MoveRelative(Vector3 relative)
	{
		if (panel == null) return;
		mTrans.localPosition += relative;
		Vector2 co = mPanel.clipOffset;
		co.x -= relative.x;
		co.y -= relative.y;
		mPanel.clipOffset = co;
		UpdateScrollbars(false);
	}

	public void MoveAbsolute(Vector3 absolute)
	{
		Vector3 a = mTrans.InverseTransformPoint(absolute);
		Vector3 b = mTrans.InverseTransformPoint(Vector3.zero);
		MoveRelative(a - b);
	}

	public void Press(bool pressed)
	{
		if (!enabled || !NGUITools.GetActive(gameObject)) return;
		if (pressed)
		{
			mShouldMove = shouldMove;
			if (!mShouldMove) return;
			mMomentum = Vector3.zero;
			mScroll = 0f;
			DisableSpring();
			mPressed = true;
			mDragStarted = false;
			mDragID = UICamera.currentTouchID;
		}
		else
		{
			if (!mPressed) return;
			mPressed = false;
			mDragID = -10;
			if (restrictWithinPanel && panel.clipping != UIDrawCall.Clipping.None)
				RestrictWithinBounds(dragEffect == DragEffect.None, canMoveHorizontally, canMoveVertically);
			if (mDragStarted)
			{
				mDragStarted = false;
				if (onDragFinished != null) onDragFinished();
			}
			if (!mShouldMove && onStoppedMoving != null) onStoppedMoving();
		}
	}

	// The touch's delta is taken as a move in the panel's own units (there is no screen projection here).
	public void Drag()
	{
		if (!enabled || !NGUITools.GetActive(gameObject) || !mShouldMove || !mPressed) return;
		Vector2 d = UICamera.currentTouch != null ? UICamera.currentTouch.delta : Vector2.zero;
		Vector3 offset = new Vector3(d.x, d.y, 0f);
		if (movement == Movement.Horizontal) offset.y = 0f;
		else if (movement == Movement.Vertical) offset.x = 0f;
		else if (movement == Movement.Custom) { offset.x *= customMovement.x; offset.y *= customMovement.y; }
		if (!mDragStarted)
		{
			mDragStarted = true;
			if (onDragStarted != null) onDragStarted();
		}
		mMomentum = Vector3.Lerp(mMomentum, mMomentum + offset * (0.01f * momentumAmount), 0.67f);
		MoveRelative(offset);
		// iOSDragEmulation and smoothDragStart are never read in this stub. In NGUI,
		// smoothDragStart removes the touch travel made before the drag began, so the content does
		// not jump. With MomentumAndSpring, iOSDragEmulation damps movement past the content
		// bounds. Here every drag moves the content by the full touch delta.
		if (restrictWithinPanel && mPanel.clipping != UIDrawCall.Clipping.None && dragEffect != DragEffect.MomentumAndSpring)
			RestrictWithinBounds(true, canMoveHorizontally, canMoveVertically);
	}

	public void Scroll(float delta)
	{
		if (!enabled || !NGUITools.GetActive(gameObject) || scrollWheelFactor == 0f) return;
		DisableSpring();
		mShouldMove |= shouldMove;
		if (Mathf.Sign(mScroll) != Mathf.Sign(delta)) mScroll = 0f;
		mScroll += delta * scrollWheelFactor;
	}

	/// <summary>
	/// Scroll bar alpha is set only in CheckScrollbars in this stub. NGUI's LateUpdate also fades
	/// the bars each frame when showScrollBars is not Always, for example showing them only while
	/// dragging for WhenDragging. Here the bars keep the alpha they got on enable or start.
	/// </summary>
	protected virtual void LateUpdate()
	{
		if (!mShouldMove || panel == null) return;
		float delta = Time.unscaledDeltaTime;
		if (mPressed) { mScroll = 0f; NGUIMath.SpringDampen(ref mMomentum, 9f, delta); return; }
		if (mScroll != 0f)
		{
			Vector3 dir = canMoveVertically ? new Vector3(0f, -mScroll * 0.05f * momentumAmount, 0f) : new Vector3(mScroll * 0.05f * momentumAmount, 0f, 0f);
			mMomentum += dir;
			mScroll = 0f;
		}
		if (mMomentum.magnitude > 0.0001f)
		{
			Vector3 offset = NGUIMath.SpringDampen(ref mMomentum, 9f, delta);
			MoveRelative(offset);
			if (restrictWithinPanel && mPanel.clipping != UIDrawCall.Clipping.None)
			{
				if (centerOnChild != null && centerOnChild.enabled && centerOnChild.nextPageThreshold != 0f) { mMomentum = Vector3.zero; centerOnChild.Recenter(); }
				else RestrictWithinBounds(false, canMoveHorizontally, canMoveVertically);
			}
			if (onMomentumMove != null) onMomentumMove();
			if (mMomentum.magnitude <= 0.0001f) mMomentum = Vector3.zero;
		}
		else
		{
			mScroll = 0f;
			mMomentum = Vector3.zero;
			SpringPanel sp = GetComponent<SpringPanel>();
			if (sp != null && sp.enabled) return;
			mShouldMove = false;
			if (onStoppedMoving != null) onStoppedMoving();
		}
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
	[HideInInspector] [SerializeField] UIScrollView draggablePanel;

	Transform mTrans;
	UIScrollView mScroll;
	bool mAutoFind = false;
	bool mStarted = false;

	void OnEnable()
	{
		mTrans = transform;
		if (scrollView == null && draggablePanel != null) { scrollView = draggablePanel; draggablePanel = null; }
		if (mStarted && (mAutoFind || mScroll == null)) FindScrollView();
	}

	void Start() { mStarted = true; FindScrollView(); }

	void FindScrollView()
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(mTrans);
		if (scrollView == null || (mAutoFind && sv != scrollView)) { scrollView = sv; mAutoFind = true; }
		else if (scrollView == sv) mAutoFind = true;
		mScroll = scrollView;
	}

	void OnPress(bool pressed)
	{
		if (mAutoFind && mScroll != scrollView) { mScroll = scrollView; mAutoFind = false; }
		if (scrollView && enabled && NGUITools.GetActive(gameObject))
		{
			scrollView.Press(pressed);
			if (!pressed && mAutoFind) { scrollView = NGUITools.FindInParents<UIScrollView>(mTrans); mScroll = scrollView; }
		}
	}

	void OnDrag(Vector2 delta) { if (scrollView && NGUITools.GetActive(this)) scrollView.Drag(); }
	void OnScroll(float delta) { if (scrollView && NGUITools.GetActive(this)) scrollView.Scroll(delta); }
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public float springStrength = 8f;
	public float nextPageThreshold = 0f;
	public SpringPanel.OnFinished onFinished;
	public OnCenterCallback onCenter;

	UIScrollView mScrollView;
	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	void Start() { Recenter(); }
	void OnEnable() { if (mScrollView) { mScrollView.centerOnChild = this; Recenter(); } }
	void OnDisable() { if (mScrollView) mScrollView.centerOnChild = null; }
	void OnDragFinished() { if (enabled) Recenter(); }
	void OnValidate() { nextPageThreshold = Mathf.Abs(nextPageThreshold); }

	bool FindScrollView()
	{
		if (mScrollView != null) return true;
		mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (mScrollView == null) { enabled = false; return false; }
		mScrollView.centerOnChild = this;
		mScrollView.onDragFinished += OnDragFinished;
		if (mScrollView.horizontalScrollBar != null) mScrollView.horizontalScrollBar.onDragFinished += OnDragFinished;
		if (mScrollView.verticalScrollBar != null) mScrollView.verticalScrollBar.onDragFinished += OnDragFinished;
		return true;
	}

	[ContextMenu("Execute")]
	public void Recenter()
	{
		if (!FindScrollView() || mScrollView.panel == null) return;
		Transform trans = transform;
		if (trans.childCount == 0) return;
		Vector3[] corners = mScrollView.panel.worldCorners;
		Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;
		// nextPageThreshold is not read here: Recenter always springs to the active child nearest
		// the panel centre. NGUI's Recenter instead moves to the next or previous child when the
		// finished drag travelled farther than that threshold.
		float min = float.MaxValue;
		Transform closest = null;
		for (int i = 0, imax = trans.childCount; i < imax; ++i)
		{
			Transform t = trans.GetChild(i);
			if (!t.gameObject.activeInHierarchy) continue;
			float sqr = (t.position - panelCenter).sqrMagnitude;
			if (sqr < min) { min = sqr; closest = t; }
		}
		CenterOn(closest, panelCenter);
	}

	void CenterOn(Transform target, Vector3 panelCenter)
	{
		if (target != null && mScrollView != null && mScrollView.panel != null)
		{
			Transform panelTrans = mScrollView.panel.cachedTransform;
			mCenteredObject = target.gameObject;
			Vector3 localOffset = panelTrans.InverseTransformPoint(target.position) - panelTrans.InverseTransformPoint(panelCenter);
			if (!mScrollView.canMoveHorizontally) localOffset.x = 0f;
			if (!mScrollView.canMoveVertically) localOffset.y = 0f;
			localOffset.z = 0f;
			SpringPanel.Begin(mScrollView.panel.cachedGameObject, panelTrans.localPosition - localOffset, springStrength).onFinished = onFinished;
		}
		else mCenteredObject = null;
		if (onCenter != null) onCenter(mCenteredObject);
	}

	public void CenterOn(Transform target)
	{
		if (FindScrollView() && mScrollView.panel != null)
		{
			Vector3[] corners = mScrollView.panel.worldCorners;
			CenterOn(target, (corners[2] + corners[0]) * 0.5f);
		}
	}
}

public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	public bool cullContent = true;
	public int minIndex = 0;
	public int maxIndex = 0;
	public OnInitializeItem onInitializeItem;

	protected Transform mTrans;
	protected UIPanel mPanel;
	protected UIScrollView mScroll;
	protected bool mHorizontal = false;
	protected bool mFirstTime = true;
	protected List<Transform> mChildren = new List<Transform>();

	protected virtual void Start()
	{
		SortBasedOnScrollMovement();
		WrapContent();
		if (mScroll != null) mScroll.GetComponent<UIPanel>().onClipMove = OnMove;
		mFirstTime = false;
	}

	protected virtual void OnMove(UIPanel panel) { WrapContent(); }

	[ContextMenu("Sort Based on Scroll Movement")]
	public void SortBasedOnScrollMovement()
	{
		if (!CacheScrollView()) return;
		CollectChildren();
		if (mHorizontal) mChildren.Sort(UIGrid.SortHorizontal); else mChildren.Sort(UIGrid.SortVertical);
		ResetChildPositions();
	}

	[ContextMenu("Sort Alphabetically")]
	public void SortAlphabetically()
	{
		if (!CacheScrollView()) return;
		CollectChildren();
		mChildren.Sort(UIGrid.SortByName);
		ResetChildPositions();
	}

	void CollectChildren()
	{
		mChildren.Clear();
		for (int i = 0; i < mTrans.childCount; ++i) mChildren.Add(mTrans.GetChild(i));
	}

	protected bool CacheScrollView()
	{
		mTrans = transform;
		mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
		mScroll = mPanel != null ? mPanel.GetComponent<UIScrollView>() : null;
		if (mScroll == null) return false;
		if (mScroll.movement == UIScrollView.Movement.Horizontal) mHorizontal = true;
		else if (mScroll.movement == UIScrollView.Movement.Vertical) mHorizontal = false;
		else return false;
		return true;
	}

	void ResetChildPositions()
	{
		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			t.localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
			UpdateItem(t, i);
		}
	}

	// Items that fall more than half the strip away from the panel's centre jump to the other end (within minIndex..maxIndex when those differ).
	public void WrapContent()
	{
		if (mPanel == null || mTrans == null || mChildren.Count == 0) return;
		float extents = itemSize * mChildren.Count * 0.5f;
		Vector3[] corners = mPanel.worldCorners;
		for (int i = 0; i < 4; ++i) corners[i] = mTrans.InverseTransformPoint(corners[i]);
		Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);
		bool allWithinRange = true;
		float ext2 = extents * 2f;
		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			Vector3 pos = t.localPosition;
			float distance = mHorizontal ? pos.x - center.x : pos.y - center.y;
			if (distance < -extents || distance > extents)
			{
				float shift = distance < -extents ? ext2 : -ext2;
				if (mHorizontal) pos.x += shift; else pos.y += shift;
				int realIndex = Mathf.RoundToInt((mHorizontal ? pos.x : pos.y) / itemSize);
				if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex)) { t.localPosition = pos; UpdateItem(t, i); }
				else allWithinRange = false;
			}
			else if (mFirstTime) UpdateItem(t, i);
			if (cullContent && !UICamera.IsPressed(t.gameObject))
			{
				Vector3 p = t.localPosition;
				float d = mHorizontal ? p.x - center.x : p.y - center.y;
				float half = (mHorizontal ? corners[2].x - corners[0].x : corners[2].y - corners[0].y) * 0.5f + itemSize;
				NGUITools.SetActive(t.gameObject, Mathf.Abs(d) < half, false);
			}
		}
		mScroll.restrictWithinPanel = !allWithinRange;
	}

	protected virtual void UpdateItem(Transform item, int index)
	{
		if (onInitializeItem == null) return;
		int realIndex = mScroll.movement == UIScrollView.Movement.Vertical ? Mathf.RoundToInt(item.localPosition.y / itemSize) : Mathf.RoundToInt(item.localPosition.x / itemSize);
		onInitializeItem(item.gameObject, index, realIndex);
	}
}

public class SpringPanel : MonoBehaviour
{
	public static SpringPanel current;
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	UIPanel mPanel;
	Transform mTrans;
	UIScrollView mDrag;

	void Cache() { if (mTrans == null) { mPanel = GetComponent<UIPanel>(); mDrag = GetComponent<UIScrollView>(); mTrans = transform; } }

	void Start() { Cache(); }
	void Update() { AdvanceTowardsPosition(); }

	protected virtual void AdvanceTowardsPosition()
	{
		Cache();
		float delta = Time.unscaledDeltaTime;
		bool trigger = false;
		Vector3 before = mTrans.localPosition;
		Vector3 after = NGUIMath.SpringLerp(before, target, strength, delta);
		if ((after - target).sqrMagnitude < 0.01f) { after = target; enabled = false; trigger = true; }
		mTrans.localPosition = after;
		Vector3 offset = after - before;
		if (mPanel != null)
		{
			Vector2 cr = mPanel.clipOffset;
			cr.x -= offset.x;
			cr.y -= offset.y;
			mPanel.clipOffset = cr;
		}
		if (mDrag != null) mDrag.UpdateScrollbars(false);
		if (trigger && onFinished != null)
		{
			current = this;
			try { onFinished(); }
			finally { current = null; }
		}
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}

public class SpringPosition : MonoBehaviour
{
	public static SpringPosition current;
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public bool worldSpace = false;
	public bool ignoreTimeScale = false;
	public bool updateScrollView = false;
	public OnFinished onFinished;

	void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		Transform t = transform;
		Vector3 before = worldSpace ? t.position : t.localPosition;
		Vector3 after = NGUIMath.SpringLerp(before, target, strength, delta);
		bool done = (after - target).sqrMagnitude < 0.01f;
		if (done) { after = target; enabled = false; }
		if (worldSpace) t.position = after; else t.localPosition = after;
		if (updateScrollView)
		{
			UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
			if (sv != null) sv.UpdateScrollbars(true);
		}
		if (done && onFinished != null)
		{
			current = this;
			try { onFinished(); }
			finally { current = null; }
		}
	}

	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = go.GetComponent<SpringPosition>();
		if (sp == null) sp = go.AddComponent<SpringPosition>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		if (!sp.enabled) sp.enabled = true;
		return sp;
	}
}
