// Stand-in for NGUI's UIPanel, UIDrawCall and UIRoot: panel alpha, depth and clip region (offset, softness, visibility and constrain maths); no draw calls are made.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This stub keeps only the clipping modes and the list. Unlike NGUI's UIDrawCall, it builds no
/// mesh, material or renderer.
/// </summary>
public class UIDrawCall : MonoBehaviour
{
	public enum Clipping { None = 0, TextureMask = 1, SoftClip = 3, ConstrainButDontClip = 4 }
	public static List<UIDrawCall> activeList = new List<UIDrawCall>();
}

public class UIPanel : UIRect
{
	public static List<UIPanel> list = new List<UIPanel>();

	public enum RenderQueue { Automatic, StartAt, Explicit }
	public delegate void OnGeometryUpdated();
	public delegate void OnClippingMoved(UIPanel panel);

	public OnGeometryUpdated onGeometryUpdated;
	public OnClippingMoved onClipMove;
	public bool showInPanelTool = true;
	public bool generateNormals = false;
	public bool widgetsAreStatic = false;
	public bool cullWhileDragging = true;
	public bool alwaysOnScreen = false;
	public bool anchorOffset = false;
	public bool softBorderPadding = true;
	public RenderQueue renderQueue = RenderQueue.Automatic;
	public int startingRenderQueue = 3000;

	[SerializeField] float mAlpha = 1f;
	[SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField] Vector2 mClipSoftness = new Vector2(4f, 4f);
	[SerializeField] int mDepth = 0;
	[SerializeField] int mSortingOrder = 0;
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public static int CompareFunc(UIPanel a, UIPanel b)
	{
		if (a == b) return 0;
		if (a.mDepth != b.mDepth) return a.mDepth < b.mDepth ? -1 : 1;
		return a.GetInstanceID() < b.GetInstanceID() ? -1 : 1;
	}

	public override float alpha
	{
		get { return mAlpha; }
		set { float v = Mathf.Clamp01(value); if (mAlpha != v) { mAlpha = v; SetDirty(); } }
	}

	public int depth
	{
		get { return mDepth; }
		set { if (mDepth != value) { mDepth = value; list.Sort(CompareFunc); } }
	}

	public int sortingOrder { get { return mSortingOrder; } set { mSortingOrder = value; } }
	public float width { get { return GetViewSize().x; } }
	public float height { get { return GetViewSize().y; } }

	public UIPanel parentPanel { get { Transform p = cachedTransform.parent; return p != null ? NGUITools.FindInParents<UIPanel>(p) : null; } }

	public UIDrawCall.Clipping clipping { get { return mClipping; } set { if (mClipping != value) { mClipping = value; SetDirty(); } } }
	public bool hasClipping { get { return mClipping == UIDrawCall.Clipping.SoftClip || mClipping == UIDrawCall.Clipping.TextureMask; } }
	public bool hasCumulativeClipping { get { return clipCount != 0; } }
	public int clipCount
	{
		get { int n = 0; for (UIPanel p = this; p != null; p = p.parentPanel) if (p.hasClipping) ++n; return n; }
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set
		{
			if (Mathf.Abs(mClipOffset.x - value.x) > 0.001f || Mathf.Abs(mClipOffset.y - value.y) > 0.001f)
			{
				mClipOffset = value;
				if (onClipMove != null) onClipMove(this);
			}
		}
	}

	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set
		{
			if (mClipRange != value)
			{
				mClipRange = value;
				SetDirty();
				if (onClipMove != null) onClipMove(this);
			}
		}
	}

	[Obsolete("Use 'finalClipRegion' or 'baseClipRegion' instead")]
	public Vector4 clipRange { get { return baseClipRegion; } set { baseClipRegion = value; } }

	public Vector4 finalClipRegion
	{
		get
		{
			Vector2 size = GetViewSize();
			if (mClipping != UIDrawCall.Clipping.None) return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, size.x, size.y);
			return new Vector4(0f, 0f, size.x, size.y);
		}
	}

	public Vector2 clipSoftness { get { return mClipSoftness; } set { mClipSoftness = value; } }

	public virtual Vector2 GetViewSize()
	{
		if (mClipping != UIDrawCall.Clipping.None) return new Vector2(mClipRange.z, mClipRange.w);
		return NGUITools.screenSize;
	}

	public override Vector3[] localCorners
	{
		get
		{
			Vector4 cr = finalClipRegion;
			float x0 = cr.x - 0.5f * cr.z, y0 = cr.y - 0.5f * cr.w, x1 = x0 + cr.z, y1 = y0 + cr.w;
			return new Vector3[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
		}
	}

	public override float CalculateFinalAlpha(int frameID)
	{
		UIPanel p = parentPanel;
		return p != null ? p.CalculateFinalAlpha(frameID) * mAlpha : mAlpha;
	}

	public override void SetRect(float x, float y, float width, float height)
	{
		int w = Mathf.FloorToInt(width + 0.5f), h = Mathf.FloorToInt(height + 0.5f);
		w = ((w >> 1) << 1); h = ((h >> 1) << 1);
		Transform t = cachedTransform;
		Vector3 pos = t.localPosition; pos.x = Mathf.Floor(x + 0.5f); pos.y = Mathf.Floor(y + 0.5f);
		if (w < 2) w = 2; if (h < 2) h = 2;
		baseClipRegion = new Vector4(pos.x, pos.y, w, h);
	}

	bool InRegion(Vector3 local, float pad)
	{
		Vector4 cr = finalClipRegion;
		float hx = cr.z * 0.5f + pad, hy = cr.w * 0.5f + pad;
		return local.x >= cr.x - hx && local.x <= cr.x + hx && local.y >= cr.y - hy && local.y <= cr.y + hy;
	}

	public bool IsVisible(Vector3 worldPos)
	{
		if (mAlpha < 0.001f) return false;
		if (mClipping == UIDrawCall.Clipping.None || mClipping == UIDrawCall.Clipping.ConstrainButDontClip) return true;
		return InRegion(cachedTransform.InverseTransformPoint(worldPos), 0f);
	}

	public bool IsVisible(Vector3 a, Vector3 b, Vector3 c, Vector3 d)
	{
		if (mClipping == UIDrawCall.Clipping.None || mClipping == UIDrawCall.Clipping.ConstrainButDontClip) return true;
		Transform t = cachedTransform;
		Vector3[] p = { t.InverseTransformPoint(a), t.InverseTransformPoint(b), t.InverseTransformPoint(c), t.InverseTransformPoint(d) };
		Vector4 cr = finalClipRegion;
		float minX = cr.x - cr.z * 0.5f, maxX = cr.x + cr.z * 0.5f, minY = cr.y - cr.w * 0.5f, maxY = cr.y + cr.w * 0.5f;
		float x0 = Mathf.Min(Mathf.Min(p[0].x, p[1].x), Mathf.Min(p[2].x, p[3].x)), x1 = Mathf.Max(Mathf.Max(p[0].x, p[1].x), Mathf.Max(p[2].x, p[3].x));
		float y0 = Mathf.Min(Mathf.Min(p[0].y, p[1].y), Mathf.Min(p[2].y, p[3].y)), y1 = Mathf.Max(Mathf.Max(p[0].y, p[1].y), Mathf.Max(p[2].y, p[3].y));
		return !(x1 < minX || y1 < minY || x0 > maxX || y0 > maxY);
	}

	public bool IsVisible(UIWidget w)
	{
		if (w == null || !w.enabled || !w.gameObject.activeInHierarchy || w.alpha < 0.001f) return false;
		if (mAlpha < 0.001f) return false;
		Vector3[] c = w.worldCorners;
		return IsVisible(c[0], c[1], c[2], c[3]);
	}

	public bool Affects(UIWidget w) { return w != null && w.panel == this; }

	public virtual Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
	{
		Vector4 cr = finalClipRegion;
		float hx = cr.z * 0.5f, hy = cr.w * 0.5f;
		Vector2 minArea = new Vector2(cr.x - hx, cr.y - hy), maxArea = new Vector2(cr.x + hx, cr.y + hy);
		if (softBorderPadding && mClipping == UIDrawCall.Clipping.SoftClip)
		{
			minArea.x += mClipSoftness.x; minArea.y += mClipSoftness.y;
			maxArea.x -= mClipSoftness.x; maxArea.y -= mClipSoftness.y;
		}
		return NGUIMath.ConstrainRect(min, max, minArea, maxArea);
	}

	public bool ConstrainTargetToBounds(Transform target, ref Bounds targetBounds, bool immediate)
	{
		Vector3 offset = CalculateConstrainOffset(targetBounds.min, targetBounds.max);
		if (offset.sqrMagnitude > 0f)
		{
			if (immediate)
			{
				target.localPosition += offset;
				targetBounds.center += offset;
				SpringPosition sp = target.GetComponent<SpringPosition>();
				if (sp != null) sp.enabled = false;
			}
			else
			{
				SpringPosition sp = SpringPosition.Begin(target.gameObject, target.localPosition + offset, 13f);
				sp.ignoreTimeScale = true;
				sp.worldSpace = false;
			}
			return true;
		}
		return false;
	}

	public bool ConstrainTargetToBounds(Transform target, bool immediate)
	{
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(cachedTransform, target);
		return ConstrainTargetToBounds(target, ref bounds, immediate);
	}

	/// <summary>
	/// In this stub these four only set or clear mChanged, or do nothing. In NGUI they mark the
	/// panel's draw calls for rebuilding, rebuild them and re-sort the panel's widget list.
	/// </summary>
	public void SetDirty() { mChanged = true; }
	public void Refresh() { mChanged = false; }
	public void RebuildAllDrawCalls() { mChanged = false; }
	public void SortWidgets() { }

	/// <summary>
	/// In this stub each read builds a new list from the children whose panel is this one, so
	/// adding to or removing from it has no effect. In NGUI, widgets is the panel's own live list
	/// field.
	/// </summary>
	public List<UIWidget> widgets
	{
		get
		{
			List<UIWidget> result = new List<UIWidget>();
			foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true)) if (w.panel == this) result.Add(w);
			return result;
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		if (!list.Contains(this)) { list.Add(this); list.Sort(CompareFunc); }
	}

	protected override void OnDisable() { list.Remove(this); base.OnDisable(); }

	public static UIPanel Find(Transform trans) { return Find(trans, false, -1); }
	public static UIPanel Find(Transform trans, bool createIfMissing) { return Find(trans, createIfMissing, -1); }
	public static UIPanel Find(Transform trans, bool createIfMissing, int layer)
	{
		UIPanel p = trans != null ? NGUITools.FindInParents<UIPanel>(trans) : null;
		if (p == null && createIfMissing && trans != null) p = NGUITools.AddMissingComponent<UIPanel>(trans.gameObject);
		return p;
	}
}

public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();
	public enum Scaling { Flexible, Constrained, ConstrainedOnMobiles, PixelPerfect = Flexible, FixedSize = Constrained, FixedSizeOnMobiles = ConstrainedOnMobiles }
	public enum Constraint { Fit, Fill, FitWidth, FitHeight }

	public Scaling scalingStyle = Scaling.Flexible;
	public int manualWidth = 1280;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;
	public bool fitWidth = false;
	public bool fitHeight = true;
	public bool adjustByDPI = false;
	public bool shrinkPortraitUI = false;

	public int activeHeight
	{
		get
		{
			// In this stub only Constrained uses manualHeight, and fitWidth, fitHeight and the
			// screen aspect are not consulted. ConstrainedOnMobiles falls through like Flexible,
			// whereas NGUI treats it as Constrained on mobile platforms. GetPixelSizeAdjustment
			// below follows the same rules.
			if (scalingStyle == Scaling.Constrained) return manualHeight;
			int h = Mathf.Max(2, Screen.height);
			if (h < minimumHeight) return minimumHeight;
			if (h > maximumHeight) return maximumHeight;
			return h;
		}
	}

	public float pixelSizeAdjustment { get { return GetPixelSizeAdjustment(Screen.height); } }

	public float GetPixelSizeAdjustment(int height)
	{
		height = Mathf.Max(2, height);
		if (scalingStyle == Scaling.Constrained) return (float)manualHeight / height;
		if (height < minimumHeight) return (float)minimumHeight / height;
		if (height > maximumHeight) return (float)maximumHeight / height;
		return 1f;
	}

	public static float GetPixelSizeAdjustment(GameObject go)
	{
		UIRoot root = NGUITools.FindInParents<UIRoot>(go);
		return root != null ? root.pixelSizeAdjustment : 1f;
	}

	protected virtual void Awake() { }
	protected virtual void OnEnable() { list.Add(this); }
	protected virtual void OnDisable() { list.Remove(this); }

	public static void Broadcast(string funcName)
	{
		foreach (UIRoot r in list.ToArray()) if (r != null) r.BroadcastMessage(funcName, SendMessageOptions.DontRequireReceiver);
	}

	public static void Broadcast(string funcName, object param)
	{
		foreach (UIRoot r in list.ToArray()) if (r != null) r.BroadcastMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
	}
}
