// Stand-in for NGUI's NGUITools, NGUIMath and NGUIText: hierarchy helpers, bounds/spring/colour maths, and text maths (symbols, wrapping; a character is fontSize wide, no font rendering).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

static public class NGUITools
{
	public static float soundVolume = 1f;

	public static Vector2 screenSize { get { return new Vector2(Screen.width, Screen.height); } }

	public static int RandomRange(int min, int max)
	{
		if (min == max) return min;
		return UnityEngine.Random.Range(min, max + 1);
	}

	/// <summary>
	/// These overloads play nothing and return null whatever the clip, volume or pitch, unlike
	/// NGUI, which plays the clip through an AudioSource and returns that source.
	/// </summary>
	public static AudioSource PlaySound(AudioClip clip) { return null; }
	public static AudioSource PlaySound(AudioClip clip, float volume) { return null; }
	public static AudioSource PlaySound(AudioClip clip, float volume, float pitch) { return null; }

	public static string GetHierarchy(GameObject obj)
	{
		if (obj == null) return "";
		string path = obj.name;
		for (Transform t = obj.transform.parent; t != null; t = t.parent) path = t.name + "\\" + path;
		return path;
	}

	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		foreach (UICamera uc in UICamera.list)
		{
			if (uc == null) continue;
			Camera c = uc.cachedCamera;
			if (c != null && (c.cullingMask & mask) != 0) return c;
		}
		Camera main = Camera.main;
		if (main != null && (main.cullingMask & mask) != 0) return main;
		foreach (Camera c in Camera.allCameras) if (c != null && (c.cullingMask & mask) != 0) return c;
		return null;
	}

	public static void AddWidgetCollider(GameObject go) { AddWidgetCollider(go, false); }
	public static void AddWidgetCollider(GameObject go, bool considerInactive)
	{
		if (go == null) return;
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (box == null) box = go.AddComponent<BoxCollider>();
		UpdateWidgetCollider(box, considerInactive);
	}

	public static void UpdateWidgetCollider(GameObject go) { UpdateWidgetCollider(go, false); }
	public static void UpdateWidgetCollider(GameObject go, bool considerInactive)
	{
		if (go == null) return;
		BoxCollider box = go.GetComponent<BoxCollider>();
		if (box != null) UpdateWidgetCollider(box, considerInactive);
	}

	public static void UpdateWidgetCollider(BoxCollider box, bool considerInactive)
	{
		if (box == null) return;
		GameObject go = box.gameObject;
		UIWidget w = go.GetComponent<UIWidget>();
		if (w != null)
		{
			Vector4 dr = w.drawingDimensions;
			box.center = new Vector3((dr.x + dr.z) * 0.5f, (dr.y + dr.w) * 0.5f);
			box.size = new Vector3(dr.z - dr.x, dr.w - dr.y);
		}
		else
		{
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(go.transform, go.transform, considerInactive);
			box.center = b.center;
			box.size = new Vector3(b.size.x, b.size.y, 0f);
		}
	}

	public static string GetTypeName<T>() { string s = typeof(T).ToString(); if (s.StartsWith("UI")) s = s.Substring(2); return s; }

	public static int CalculateRaycastDepth(GameObject go)
	{
		UIWidget w = go.GetComponent<UIWidget>();
		if (w != null) return w.raycastDepth;
		int depth = int.MaxValue;
		foreach (UIWidget c in go.GetComponentsInChildren<UIWidget>()) if (c.enabled) depth = Mathf.Min(depth, c.raycastDepth);
		return depth == int.MaxValue ? 0 : depth;
	}

	public static int CalculateNextDepth(GameObject go)
	{
		int depth = -1;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>()) depth = Mathf.Max(depth, w.depth);
		return depth + 1;
	}

	public static int CalculateNextDepth(GameObject go, bool ignoreChildrenWithColliders)
	{
		if (!ignoreChildrenWithColliders) return CalculateNextDepth(go);
		int depth = -1;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>())
			if (w.cachedGameObject == go || w.GetComponent<Collider>() == null) depth = Mathf.Max(depth, w.depth);
		return depth + 1;
	}

	public static int AdjustDepth(GameObject go, int adjustment)
	{
		if (go == null) return 0;
		UIPanel p = go.GetComponent<UIPanel>();
		if (p != null) { foreach (UIPanel c in go.GetComponentsInChildren<UIPanel>(true)) c.depth += adjustment; return 1; }
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true)) w.depth += adjustment;
		return 2;
	}

	public static void NormalizeDepths() { NormalizeWidgetDepths(); NormalizePanelDepths(); }

	public static void NormalizeWidgetDepths()
	{
		List<UIWidget> list = new List<UIWidget>(UnityEngine.Object.FindObjectsOfType<UIWidget>());
		list.Sort(UIWidget.FullCompareFunc);
		int start = 0, current = list.Count > 0 ? list[0].depth : 0;
		foreach (UIWidget w in list)
		{
			if (w.depth != current) { current = w.depth; ++start; }
			w.depth = start;
		}
	}

	public static void NormalizePanelDepths()
	{
		List<UIPanel> list = new List<UIPanel>(UnityEngine.Object.FindObjectsOfType<UIPanel>());
		list.Sort(UIPanel.CompareFunc);
		int start = 0, current = list.Count > 0 ? list[0].depth : 0;
		foreach (UIPanel p in list)
		{
			if (p.depth != current) { current = p.depth; ++start; }
			p.depth = start;
		}
	}

	public static GameObject AddChild(GameObject parent) { return AddChild(parent, true); }
	/// <summary>
	/// The undo argument is ignored here, whereas NGUI registers the new child with the editor's
	/// undo system when it is true.
	/// </summary>
	public static GameObject AddChild(GameObject parent, bool undo)
	{
		GameObject go = new GameObject();
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = UnityEngine.Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static T AddChild<T>(GameObject parent) where T : Component
	{
		GameObject go = AddChild(parent);
		go.name = GetTypeName<T>();
		return go.AddComponent<T>();
	}

	public static T AddWidget<T>(GameObject go) where T : UIWidget { return AddWidget<T>(go, CalculateNextDepth(go)); }
	public static T AddWidget<T>(GameObject go, int depth) where T : UIWidget
	{
		GameObject child = AddChild(go, false);
		child.name = GetTypeName<T>();
		T w = child.AddComponent<T>();
		w.width = 100; w.height = 100; w.depth = depth;
		return w;
	}

	public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName)
	{
		UISprite s = AddWidget<UISprite>(go);
		s.type = UIBasicSprite.Type.Simple;
		s.atlas = atlas;
		s.spriteName = spriteName;
		return s;
	}

	public static GameObject GetRoot(GameObject go)
	{
		if (go == null) return null;
		Transform t = go.transform;
		while (t.parent != null) t = t.parent;
		return t.gameObject;
	}

	public static T FindInParents<T>(GameObject go) where T : Component { return go == null ? null : FindInParents<T>(go.transform); }
	public static T FindInParents<T>(Transform trans) where T : Component
	{
		for (Transform t = trans; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	public static T AddMissingComponent<T>(this GameObject go) where T : Component
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		return comp;
	}

	public static void Destroy(UnityEngine.Object obj)
	{
		if (obj == null) return;
		if (obj is GameObject go) go.transform.parent = null;
		// This stub always calls Object.Destroy, unlike NGUI, which uses DestroyImmediate when the
		// application is not playing.
		UnityEngine.Object.Destroy(obj);
	}

	public static void DestroyImmediate(UnityEngine.Object obj) { if (obj != null) UnityEngine.Object.DestroyImmediate(obj); }

	public static void Broadcast(string funcName)
	{
		foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>()) go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
	}

	public static bool IsChild(Transform parent, Transform child)
	{
		for (Transform t = child; t != null; t = t.parent) if (t == parent) return true;
		return false;
	}

	public static void SetActiveChildren(GameObject go, bool state)
	{
		Transform t = go.transform;
		for (int i = 0, imax = t.childCount; i < imax; ++i) SetActive(t.GetChild(i).gameObject, state);
	}

	public static void SetActive(GameObject go, bool state) { SetActive(go, state, true); }
	public static void SetActive(GameObject go, bool state, bool compatibilityMode) { if (go != null) go.SetActive(state); }
	public static void SetActiveSelf(GameObject go, bool state) { if (go != null) go.SetActive(state); }
	public static bool GetActive(Behaviour mb) { return mb != null && mb.enabled && mb.gameObject.activeInHierarchy; }
	public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0, imax = t.childCount; i < imax; ++i) SetLayer(t.GetChild(i).gameObject, layer);
	}

	public static void MarkParentAsChanged(GameObject go)
	{
		foreach (UIRect r in go.GetComponentsInChildren<UIRect>()) r.ParentHasChanged();
	}

	public static void ImmediatelyCreateDrawCalls(GameObject root)
	{
		foreach (UIPanel p in root.GetComponentsInChildren<UIPanel>(true)) p.Refresh();
	}

	/// <summary>
	/// The empty body does nothing, unlike NGUI, which marks the object dirty in the editor so that
	/// the change is saved.
	/// </summary>
	public static void SetDirty(UnityEngine.Object obj) { }

	/// <summary>
	/// The value is only held in memory and starts as null, unlike NGUI, which reads and writes the
	/// system clipboard.
	/// </summary>
	public static string clipboard { get; set; }
}

static public class NGUIMath
{
	public static float Lerp(float from, float to, float factor) { return from * (1f - factor) + to * factor; }
	public static int ClampIndex(int val, int max) { return val < 0 ? 0 : (val < max ? val : max - 1); }
	public static int RepeatIndex(int val, int max) { if (max < 1) return 0; while (val < 0) val += max; while (val >= max) val -= max; return val; }
	public static float WrapAngle(float angle) { while (angle > 180f) angle -= 360f; while (angle < -180f) angle += 360f; return angle; }
	public static float Wrap01(float val) { return val - Mathf.FloorToInt(val); }

	public static int HexToDecimal(char ch)
	{
		if (ch >= '0' && ch <= '9') return ch - '0';
		if (ch >= 'a' && ch <= 'f') return ch - 'a' + 10;
		if (ch >= 'A' && ch <= 'F') return ch - 'A' + 10;
		return 0xF;
	}

	public static char DecimalToHexChar(int num) { num &= 0xF; return (char)(num < 10 ? '0' + num : 'A' + num - 10); }
	public static string DecimalToHex8(int num) { return (num & 0xFF).ToString("X2"); }
	public static string DecimalToHex24(int num) { return (num & 0xFFFFFF).ToString("X6"); }
	public static string DecimalToHex32(int num) { return num.ToString("X8"); }

	public static int ColorToInt(Color c)
	{
		int r = Mathf.RoundToInt(c.r * 255f), g = Mathf.RoundToInt(c.g * 255f), b = Mathf.RoundToInt(c.b * 255f), a = Mathf.RoundToInt(c.a * 255f);
		return (r << 24) | (g << 16) | (b << 8) | a;
	}

	public static Color IntToColor(int val)
	{
		float inv = 1f / 255f;
		return new Color(inv * ((val >> 24) & 0xFF), inv * ((val >> 16) & 0xFF), inv * ((val >> 8) & 0xFF), inv * (val & 0xFF));
	}

	public static Color HexToColor(uint val) { return IntToColor((int)val); }

	public static Rect ConvertToTexCoords(Rect rect, int width, int height)
	{
		Rect r = rect;
		if (width != 0f && height != 0f)
		{
			r.xMin = rect.xMin / width; r.xMax = rect.xMax / width;
			r.yMin = 1f - rect.yMax / height; r.yMax = 1f - rect.yMin / height;
		}
		return r;
	}

	public static Rect ConvertToPixels(Rect rect, int width, int height, bool round)
	{
		Rect r = rect;
		if (round)
		{
			r.xMin = Mathf.RoundToInt(rect.xMin * width); r.xMax = Mathf.RoundToInt(rect.xMax * width);
			r.yMin = Mathf.RoundToInt((1f - rect.yMax) * height); r.yMax = Mathf.RoundToInt((1f - rect.yMin) * height);
		}
		else
		{
			r.xMin = rect.xMin * width; r.xMax = rect.xMax * width;
			r.yMin = (1f - rect.yMax) * height; r.yMax = (1f - rect.yMin) * height;
		}
		return r;
	}

	public static Rect MakePixelPerfect(Rect rect)
	{
		rect.xMin = Mathf.RoundToInt(rect.xMin); rect.yMin = Mathf.RoundToInt(rect.yMin);
		rect.xMax = Mathf.RoundToInt(rect.xMax); rect.yMax = Mathf.RoundToInt(rect.yMax);
		return rect;
	}

	// Offset that moves the rect (minRect..maxRect) inside the area; a rect larger than the area may slide within it.
	public static Vector2 ConstrainRect(Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea)
	{
		Vector2 offset = Vector2.zero;
		float cx = maxRect.x - minRect.x, cy = maxRect.y - minRect.y, ax = maxArea.x - minArea.x, ay = maxArea.y - minArea.y;
		if (cx > ax) { float d = cx - ax; minArea.x -= d; maxArea.x += d; }
		if (cy > ay) { float d = cy - ay; minArea.y -= d; maxArea.y += d; }
		if (minRect.x < minArea.x) offset.x += minArea.x - minRect.x;
		if (maxRect.x > maxArea.x) offset.x -= maxRect.x - maxArea.x;
		if (minRect.y < minArea.y) offset.y += minArea.y - minRect.y;
		if (maxRect.y > maxArea.y) offset.y -= maxRect.y - maxArea.y;
		return offset;
	}

	public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
	{
		if (trans == null) return new Bounds(Vector3.zero, Vector3.zero);
		bool set = false;
		Vector3 min = Vector3.zero, max = Vector3.zero;
		foreach (UIWidget w in trans.GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled) continue;
			foreach (Vector3 c in w.worldCorners)
			{
				if (!set) { min = max = c; set = true; }
				else { min = Vector3.Min(min, c); max = Vector3.Max(max, c); }
			}
		}
		if (!set) return new Bounds(trans.position, Vector3.zero);
		Bounds b = new Bounds(min, Vector3.zero);
		b.Encapsulate(max);
		return b;
	}

	public static Bounds CalculateRelativeWidgetBounds(Transform trans) { return CalculateRelativeWidgetBounds(trans, trans, false); }
	public static Bounds CalculateRelativeWidgetBounds(Transform trans, bool considerInactive) { return CalculateRelativeWidgetBounds(trans, trans, considerInactive); }
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content) { return CalculateRelativeWidgetBounds(relativeTo, content, false); }
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive)
	{
		if (content == null || relativeTo == null) return new Bounds(Vector3.zero, Vector3.zero);
		bool set = false;
		Vector3 min = Vector3.zero, max = Vector3.zero;
		foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>(considerInactive))
		{
			if (!considerInactive && !w.enabled) continue;
			foreach (Vector3 wc in w.worldCorners)
			{
				Vector3 c = relativeTo.InverseTransformPoint(wc);
				if (!set) { min = max = c; set = true; }
				else { min = Vector3.Min(min, c); max = Vector3.Max(max, c); }
			}
		}
		if (!set) return new Bounds(relativeTo.InverseTransformPoint(content.position), Vector3.zero);
		Bounds b = new Bounds(min, Vector3.zero);
		b.Encapsulate(max);
		return b;
	}

	// Fraction of the way to go this frame for a spring of the given strength.
	public static float SpringLerp(float strength, float deltaTime)
	{
		if (deltaTime > 1f) deltaTime = 1f;
		return 1f - Mathf.Exp(-strength * deltaTime);
	}

	public static float SpringLerp(float from, float to, float strength, float deltaTime) { return Mathf.Lerp(from, to, SpringLerp(strength, deltaTime)); }
	public static Vector2 SpringLerp(Vector2 from, Vector2 to, float strength, float deltaTime) { return Vector2.Lerp(from, to, SpringLerp(strength, deltaTime)); }
	public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime) { return Vector3.Lerp(from, to, SpringLerp(strength, deltaTime)); }
	public static Quaternion SpringLerp(Quaternion from, Quaternion to, float strength, float deltaTime) { return Quaternion.Slerp(from, to, SpringLerp(strength, deltaTime)); }

	public static Vector3 SpringDampen(ref Vector3 velocity, float strength, float deltaTime)
	{
		if (deltaTime > 1f) deltaTime = 1f;
		float keep = Mathf.Exp(-strength * deltaTime);
		Vector3 offset = velocity * ((1f - keep) / Mathf.Max(strength, 0.0001f));
		velocity *= keep;
		return offset;
	}

	public static Vector2 SpringDampen(ref Vector2 velocity, float strength, float deltaTime)
	{
		Vector3 v = velocity;
		Vector3 r = SpringDampen(ref v, strength, deltaTime);
		velocity = v;
		return r;
	}

	public static float RotateTowards(float from, float to, float maxAngle)
	{
		float diff = WrapAngle(to - from);
		if (Mathf.Abs(diff) > maxAngle) diff = maxAngle * Mathf.Sign(diff);
		return from + diff;
	}

	public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
	{
		Vector2 v = Vector2.zero;
		if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
		else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
		if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
		else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
		return v;
	}

	public static UIWidget.Pivot GetPivot(Vector2 offset)
	{
		int x = offset.x < 1f / 3f ? 0 : (offset.x > 2f / 3f ? 2 : 1);
		int y = offset.y < 1f / 3f ? 2 : (offset.y > 2f / 3f ? 0 : 1);
		return (UIWidget.Pivot)(y * 3 + x);
	}

	public static void MoveWidget(UIRect w, float x, float y) { MoveRect(w, x, y); }

	public static void MoveRect(UIRect rect, float x, float y)
	{
		int ix = Mathf.FloorToInt(x + 0.5f), iy = Mathf.FloorToInt(y + 0.5f);
		Transform t = rect.cachedTransform;
		t.localPosition += new Vector3(ix, iy);
		if (rect.leftAnchor.target) rect.leftAnchor.absolute += ix;
		if (rect.rightAnchor.target) rect.rightAnchor.absolute += ix;
		if (rect.bottomAnchor.target) rect.bottomAnchor.absolute += iy;
		if (rect.topAnchor.target) rect.topAnchor.absolute += iy;
	}

	public static float AdjustByDPI(float height) { return height; }
	public static Vector2 ScreenToPixels(Vector2 pos, Transform relativeTo) { return pos; }
}

static public class NGUIText
{
	public enum Alignment { Automatic, Left, Center, Right, Justified }
	public enum SymbolStyle { None, Normal, Colored }

	public static UIFont bitmapFont;
	public static int fontSize = 16;
	public static float fontScale = 1f;
	public static float pixelDensity = 1f;
	public static Alignment alignment = Alignment.Left;
	public static Color tint = Color.white;
	public static int rectWidth = 1000000;
	public static int rectHeight = 1000000;
	public static int regionWidth = 1000000;
	public static int regionHeight = 1000000;
	public static int maxLines = 0;
	public static bool gradient = false;
	public static Color gradientBottom = Color.white;
	public static Color gradientTop = Color.white;
	public static bool encoding = false;
	public static float spacingX = 0f;
	public static float spacingY = 0f;
	public static bool premultiply = false;
	public static SymbolStyle symbolStyle;
	public static int finalSize = 0;
	public static float finalSpacingX = 0f;
	public static float finalLineHeight = 0f;
	public static float baseline = 0f;
	public static bool useSymbols = false;

	public static void Update() { Update(true); }
	public static void Update(bool request)
	{
		finalSize = Mathf.RoundToInt(fontSize / pixelDensity);
		finalSpacingX = spacingX * fontScale;
		finalLineHeight = (fontSize + spacingY) * fontScale;
		useSymbols = encoding && symbolStyle != SymbolStyle.None;
	}

	/// <summary>
	/// The empty body requests no characters, unlike NGUI, which asks a dynamic font to prepare the
	/// glyphs for the text.
	/// </summary>
	public static void Prepare(string text) { }

	/// <summary>
	/// Both the character and the previous character are ignored here, so there is no kerning and
	/// no per-glyph width, unlike NGUI, which reads the width from the font.
	/// </summary>
	public static float GetGlyphWidth(int ch, int prev) { return fontSize * fontScale; }

	public static Color ParseColor(string text, int offset) { return ParseColor24(text, offset); }

	public static Color ParseColor24(string text, int offset)
	{
		int r = (NGUIMath.HexToDecimal(text[offset]) << 4) | NGUIMath.HexToDecimal(text[offset + 1]);
		int g = (NGUIMath.HexToDecimal(text[offset + 2]) << 4) | NGUIMath.HexToDecimal(text[offset + 3]);
		int b = (NGUIMath.HexToDecimal(text[offset + 4]) << 4) | NGUIMath.HexToDecimal(text[offset + 5]);
		float f = 1f / 255f;
		return new Color(f * r, f * g, f * b);
	}

	public static Color ParseColor32(string text, int offset)
	{
		Color c = ParseColor24(text, offset);
		int a = (NGUIMath.HexToDecimal(text[offset + 6]) << 4) | NGUIMath.HexToDecimal(text[offset + 7]);
		c.a = a / 255f;
		return c;
	}

	public static string EncodeColor(Color c) { return EncodeColor24(c); }
	public static string EncodeColor(string text, Color c) { return "[c][" + EncodeColor24(c) + "]" + text + "[-][/c]"; }
	public static string EncodeAlpha(float a) { return NGUIMath.DecimalToHex8(Mathf.Clamp(Mathf.RoundToInt(a * 255f), 0, 255)); }
	public static string EncodeColor24(Color c) { return NGUIMath.DecimalToHex24(0xFFFFFF & (NGUIMath.ColorToInt(c) >> 8)); }
	public static string EncodeColor32(Color c) { return NGUIMath.DecimalToHex32(NGUIMath.ColorToInt(c)); }

	static bool IsHex(char ch) { return (ch >= '0' && ch <= '9') || (ch >= 'a' && ch <= 'f') || (ch >= 'A' && ch <= 'F'); }
	static bool AllHex(string text, int start, int count)
	{
		for (int i = start; i < start + count; ++i) if (!IsHex(text[i])) return false;
		return true;
	}

	public static bool ParseSymbol(string text, ref int index)
	{
		int sub = 0; bool bold = false, italic = false, underline = false, strike = false;
		return ParseSymbol(text, ref index, null, false, ref sub, ref bold, ref italic, ref underline, ref strike);
	}

	// Reads one [..] markup symbol at index; on success advances index past it and applies its effect.
	public static bool ParseSymbol(string text, ref int index, List<Color> colors, bool premultiply, ref int sub, ref bool bold, ref bool italic, ref bool underline, ref bool strike)
	{
		int length = text.Length;
		if (index + 3 > length || text[index] != '[') return false;
		int close = text.IndexOf(']', index + 1);
		if (close < 0) return false;
		string tag = text.Substring(index + 1, close - index - 1);
		int next = close + 1;
		switch (tag)
		{
			case "-": if (colors != null && colors.Count > 1) colors.RemoveAt(colors.Count - 1); index = next; return true;
			case "b": bold = true; index = next; return true;
			case "/b": bold = false; index = next; return true;
			case "i": italic = true; index = next; return true;
			case "/i": italic = false; index = next; return true;
			case "u": underline = true; index = next; return true;
			case "/u": underline = false; index = next; return true;
			case "s": strike = true; index = next; return true;
			case "/s": strike = false; index = next; return true;
			case "c": case "/c": case "/url": index = next; return true;
			case "sub": sub = 1; index = next; return true;
			case "/sub": sub = 0; index = next; return true;
			case "sup": sub = 2; index = next; return true;
			case "/sup": sub = 0; index = next; return true;
		}
		if (tag.StartsWith("url=")) { index = next; return true; }
		if (tag.Length == 2 && AllHex(tag, 0, 2)) { index = next; return true; }
		if ((tag.Length == 6 || tag.Length == 8) && AllHex(tag, 0, tag.Length))
		{
			if (colors != null)
			{
				Color c = tag.Length == 6 ? ParseColor24(tag, 0) : ParseColor32(tag, 0);
				if (tag.Length == 6 && colors.Count > 0) c.a = colors[colors.Count - 1].a;
				colors.Add(c);
			}
			index = next;
			return true;
		}
		return false;
	}

	public static string StripSymbols(string text)
	{
		if (text == null) return null;
		StringBuilder sb = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length; )
		{
			if (text[i] == '[')
			{
				int j = i;
				if (ParseSymbol(text, ref j)) { i = j; continue; }
			}
			sb.Append(text[i++]);
		}
		return sb.ToString();
	}

	static float CharWidth() { return fontSize * fontScale; }
	static float LineHeight() { return (fontSize + spacingY) * fontScale; }

	public static Vector2 CalculatePrintedSize(string text)
	{
		if (string.IsNullOrEmpty(text)) return Vector2.zero;
		if (encoding) text = StripSymbols(text);
		string[] lines = text.Split('\n');
		float maxW = 0f;
		foreach (string l in lines)
		{
			int n = l.TrimEnd('\r').Length;
			if (n > 0) maxW = Mathf.Max(maxW, n * CharWidth() + (n - 1) * spacingX * fontScale);
		}
		float h = lines.Length * LineHeight() - spacingY * fontScale;
		return new Vector2(maxW, Mathf.Max(0f, h));
	}

	public static bool WrapText(string text, out string finalText) { return WrapText(text, out finalText, false); }

	// Breaks lines that would pass rectWidth (at a space when one is on the line) and stops at maxLines / rectHeight.
	public static bool WrapText(string text, out string finalText, bool keepCharCount)
	{
		if (string.IsNullOrEmpty(text)) { finalText = ""; return true; }
		float cw = CharWidth() + spacingX * fontScale;
		int perLine = Mathf.Max(1, Mathf.FloorToInt((rectWidth + spacingX * fontScale) / Mathf.Max(cw, 0.0001f)));
		int lineLimit = maxLines > 0 ? maxLines : int.MaxValue;
		float lh = LineHeight();
		if (lh > 0f) lineLimit = Mathf.Min(lineLimit, Mathf.Max(1, Mathf.FloorToInt((rectHeight + spacingY * fontScale) / lh)));
		List<string> lines = new List<string>();
		bool fits = true;
		foreach (string raw in text.Split('\n'))
		{
			string rest = raw;
			while (true)
			{
				int visible = encoding ? StripSymbols(rest).Length : rest.Length;
				if (visible <= perLine) { lines.Add(rest); break; }
				int cut = CutIndex(rest, perLine);
				int space = rest.LastIndexOf(' ', Math.Max(0, cut - 1), cut);
				if (space > 0) { lines.Add(rest.Substring(0, space)); rest = rest.Substring(space + 1); }
				else { lines.Add(rest.Substring(0, cut)); rest = rest.Substring(cut); }
			}
		}
		if (lines.Count > lineLimit) { lines.RemoveRange(lineLimit, lines.Count - lineLimit); fits = false; }
		finalText = string.Join("\n", lines);
		return fits;
	}

	// Index in text after the given number of visible characters (markup does not count).
	static int CutIndex(string text, int visible)
	{
		int count = 0;
		for (int i = 0; i < text.Length; )
		{
			if (encoding && text[i] == '[') { int j = i; if (ParseSymbol(text, ref j)) { i = j; continue; } }
			if (count == visible) return i;
			++count; ++i;
		}
		return text.Length;
	}
}
