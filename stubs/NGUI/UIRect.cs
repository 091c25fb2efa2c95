// Stand-in for NGUI's UIRect and UIWidget: rectangles with alpha, colour, size, depth, pivot and anchors (kept, not drawn).
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative = 0f;
		public int absolute = 0;
		[NonSerialized] public UIRect rect;
		[NonSerialized] public Camera targetCam;
		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }
		public void Set(float relative, float absolute) { this.relative = relative; this.absolute = Mathf.FloorToInt(absolute + 0.5f); }
		public void Set(Transform target, float relative, float absolute) { this.target = target; Set(relative, absolute); }
	}

	public enum AnchorUpdate { OnEnable, OnUpdate, OnStart }

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint(1f);
	public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

	protected GameObject mGo;
	protected Transform mTrans;
	protected bool mStarted = false;
	protected bool mChanged = true;

	public GameObject cachedGameObject { get { if (mGo == null) mGo = gameObject; return mGo; } }
	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	public bool isFullyAnchored { get { return leftAnchor.target && rightAnchor.target && topAnchor.target && bottomAnchor.target; } }
	public virtual bool isAnchoredHorizontally { get { return leftAnchor.target || rightAnchor.target; } }
	public virtual bool isAnchoredVertically { get { return bottomAnchor.target || topAnchor.target; } }
	public bool isAnchored { get { return isAnchoredHorizontally || isAnchoredVertically; } }

	public UIRect parent { get { Transform p = cachedTransform.parent; return p != null ? NGUITools.FindInParents<UIRect>(p) : null; } }
	public UIRoot root { get { return NGUITools.FindInParents<UIRoot>(cachedTransform); } }

	public abstract float alpha { get; set; }
	public float finalAlpha { get { return CalculateFinalAlpha(Time.frameCount); } }
	public abstract float CalculateFinalAlpha(int frameID);
	public abstract Vector3[] localCorners { get; }
	public virtual Vector3[] worldCorners
	{
		get
		{
			Vector3[] c = localCorners;
			Transform t = cachedTransform;
			for (int i = 0; i < 4; ++i) c[i] = t.TransformPoint(c[i]);
			return c;
		}
	}
	public abstract void SetRect(float x, float y, float width, float height);

	public virtual void Invalidate(bool includeChildren) { mChanged = true; }
	public virtual void ParentHasChanged() { }

	public virtual Vector3[] GetSides(Transform relativeTo)
	{
		Vector3[] c = worldCorners;
		Vector3[] s = new Vector3[4];
		s[0] = (c[0] + c[1]) * 0.5f; s[1] = (c[1] + c[2]) * 0.5f; s[2] = (c[2] + c[3]) * 0.5f; s[3] = (c[3] + c[0]) * 0.5f;
		if (relativeTo != null) for (int i = 0; i < 4; ++i) s[i] = relativeTo.InverseTransformPoint(s[i]);
		return s;
	}

	public void SetAnchor(Transform t)
	{
		leftAnchor.target = t; rightAnchor.target = t; topAnchor.target = t; bottomAnchor.target = t;
	}
	public void SetAnchor(GameObject go) { SetAnchor(go != null ? go.transform : null); }
	public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
	{
		SetAnchor(go);
		leftAnchor.Set(0f, left); bottomAnchor.Set(0f, bottom); rightAnchor.Set(1f, right); topAnchor.Set(1f, top);
	}
	/// <summary>
	/// Both anchor methods are empty in this stub, so the anchors are only stored; in NGUI,
	/// UpdateAnchors moves and resizes the rectangle to follow its anchor targets, and ResetAnchors
	/// looks those targets up again.
	/// </summary>
	public void ResetAnchors() { }
	public void UpdateAnchors() { }

	protected virtual void Awake() { mGo = gameObject; mTrans = transform; }
	protected virtual void OnEnable() { mChanged = true; OnInit(); }
	protected virtual void OnDisable() { }
	protected virtual void OnInit() { }
	protected void Start() { mStarted = true; OnStart(); }
	protected virtual void OnStart() { }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }
	public delegate void OnDimensionsChanged();
	public delegate bool HitCheck(Vector3 worldPos);

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	public OnDimensionsChanged onChange;
	public bool autoResizeBoxCollider = false;
	public bool hideIfOffScreen = false;
	public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
	public float aspectRatio = 1f;
	public HitCheck hitCheck;
	[NonSerialized] public UIPanel mPanelOverride;

	public virtual int minWidth { get { return 2; } }
	public virtual int minHeight { get { return 2; } }

	public UIPanel panel
	{
		get { return mPanelOverride != null ? mPanelOverride : NGUITools.FindInParents<UIPanel>(cachedTransform); }
		set { mPanelOverride = value; }
	}

	public int width
	{
		get { return mWidth; }
		set { SetDimensions(value, mHeight); }
	}

	public int height
	{
		get { return mHeight; }
		set { SetDimensions(mWidth, value); }
	}

	/// <summary>
	/// In this stub, keepAspectRatio and aspectRatio are never applied to the size; NGUI derives
	/// the other side from aspectRatio whenever an aspect ratio is kept.
	/// </summary>
	public void SetDimensions(int w, int h)
	{
		w = Mathf.Max(w, minWidth); h = Mathf.Max(h, minHeight);
		if (mWidth == w && mHeight == h) return;
		mWidth = w; mHeight = h;
		OnDimensionsHaveChanged();
	}

	protected void OnDimensionsHaveChanged()
	{
		MarkAsChanged();
		if (autoResizeBoxCollider) ResizeCollider();
		if (onChange != null) onChange();
	}

	public Color color
	{
		get { return mColor; }
		set { if (mColor != value) { mColor = value; MarkAsChanged(); } }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { if (mColor.a != value) { mColor.a = value; MarkAsChanged(); } }
	}

	public int depth
	{
		get { return mDepth; }
		// In this stub the setter only stores the value; in NGUI, changing depth also moves the
		// widget within its panel's draw order.
		set { mDepth = value; }
	}

	public int raycastDepth { get { UIPanel p = panel; return p != null ? mDepth + p.depth * 1000 : mDepth; } }

	public Pivot rawPivot { get { return mPivot; } set { mPivot = value; MarkAsChanged(); } }

	public Pivot pivot
	{
		get { return mPivot; }
		set
		{
			if (mPivot == value) return;
			Vector3 before = worldCorners[0];
			mPivot = value;
			Vector3 after = worldCorners[0];
			Transform t = cachedTransform;
			t.position += before - after;
			MarkAsChanged();
		}
	}

	public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(mPivot); } }

	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

	public virtual Vector4 drawingDimensions
	{
		get
		{
			Vector2 o = pivotOffset;
			float x0 = -o.x * mWidth, y0 = -o.y * mHeight;
			return new Vector4(x0, y0, x0 + mWidth, y0 + mHeight);
		}
	}

	public virtual Vector4 border { get { return Vector4.zero; } set { } }

	public override Vector3[] localCorners
	{
		get
		{
			Vector2 o = pivotOffset;
			float x0 = -o.x * mWidth, y0 = -o.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
			return new Vector3[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
		}
	}

	public bool isVisible { get { return enabled && cachedGameObject.activeInHierarchy && finalAlpha > 0.001f; } }
	public bool hasBoxCollider { get { return GetComponent<BoxCollider>() != null; } }

	public virtual Texture mainTexture { get { return null; } set { } }
	public virtual Material material { get { return null; } set { } }
	public virtual Shader shader { get { return null; } set { } }

	public override float CalculateFinalAlpha(int frameID)
	{
		UIRect p = parent;
		return p != null ? p.CalculateFinalAlpha(frameID) * mColor.a : mColor.a;
	}

	public virtual void MarkAsChanged() { mChanged = true; }
	public void SetDirty() { mChanged = true; }
	/// <summary>
	/// Empty here; NGUI's CheckLayer logs a warning and moves the widget onto its panel's layer
	/// when the two layers differ.
	/// </summary>
	public void CheckLayer() { }
	public UIPanel CreatePanel() { UIPanel p = panel; return p != null ? p : NGUITools.AddMissingComponent<UIPanel>(cachedGameObject); }

	public void ResizeCollider() { NGUITools.UpdateWidgetCollider(cachedGameObject); }

	public virtual void MakePixelPerfect()
	{
		Vector3 pos = cachedTransform.localPosition;
		pos.x = Mathf.Round(pos.x); pos.y = Mathf.Round(pos.y); pos.z = Mathf.Round(pos.z);
		cachedTransform.localPosition = pos;
		Vector3 ls = cachedTransform.localScale;
		cachedTransform.localScale = new Vector3(Mathf.Sign(ls.x), Mathf.Sign(ls.y), 1f);
	}

	public override void SetRect(float x, float y, float width, float height)
	{
		Vector2 po = pivotOffset;
		float fx = Mathf.Floor(x + 0.5f), fy = Mathf.Floor(y + 0.5f);
		int w = Mathf.FloorToInt(width + 0.5f), h = Mathf.FloorToInt(height + 0.5f);
		fx += po.x * w; fy += po.y * h;
		Transform t = cachedTransform;
		Vector3 pos = t.localPosition; pos.x = fx; pos.y = fy; t.localPosition = pos;
		SetDimensions(w, h);
	}

	public void SetAnchor(Transform t, int left, int bottom, int right, int top)
	{
		SetAnchor(t);
		leftAnchor.Set(0f, left); bottomAnchor.Set(0f, bottom); rightAnchor.Set(1f, right); topAnchor.Set(1f, top);
	}

	/// <summary>
	/// In this stub, FullCompareFunc ignores panels and PanelCompareFunc compares depth alone; NGUI
	/// compares panel depth first and breaks depth ties by material.
	/// </summary>
	public static int FullCompareFunc(UIWidget left, UIWidget right) { return PanelCompareFunc(left, right); }
	public static int PanelCompareFunc(UIWidget left, UIWidget right)
	{
		if (left.mDepth < right.mDepth) return -1;
		if (left.mDepth > right.mDepth) return 1;
		return 0;
	}
}
