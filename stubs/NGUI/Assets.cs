// Stand-in for NGUI's UIAtlas, UISpriteData, UIFont, BMFont and BMGlyph: sprite and glyph tables (an atlas with a replacement answers as it). An atlas or font whose table is empty (its asset is not in this build) answers every name or character with an entry made on first ask (atlas texture size / a charSize square).
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int x = 0, y = 0, width = 0, height = 0;
	public int borderLeft = 0, borderRight = 0, borderTop = 0, borderBottom = 0;
	public int paddingLeft = 0, paddingRight = 0, paddingTop = 0, paddingBottom = 0;

	public bool hasBorder { get { return (borderLeft | borderRight | borderTop | borderBottom) != 0; } }
	public bool hasPadding { get { return (paddingLeft | paddingRight | paddingTop | paddingBottom) != 0; } }

	public void SetRect(int x, int y, int width, int height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	public void SetPadding(int left, int bottom, int right, int top) { paddingLeft = left; paddingBottom = bottom; paddingRight = right; paddingTop = top; }
	public void SetBorder(int left, int bottom, int right, int top) { borderLeft = left; borderBottom = bottom; borderRight = right; borderTop = top; }

	public void CopyFrom(UISpriteData sd)
	{
		if (sd == null) return;
		name = sd.name; x = sd.x; y = sd.y; width = sd.width; height = sd.height;
		borderLeft = sd.borderLeft; borderRight = sd.borderRight; borderTop = sd.borderTop; borderBottom = sd.borderBottom;
		paddingLeft = sd.paddingLeft; paddingRight = sd.paddingRight; paddingTop = sd.paddingTop; paddingBottom = sd.paddingBottom;
	}
}

public class UIAtlas : MonoBehaviour
{
	[SerializeField] Material material;
	[SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();
	[SerializeField] float mPixelSize = 1f;
	[NonSerialized] bool mHasData;
	[NonSerialized] bool mChecked;
	UIAtlas mReplacement;

	public UIAtlas replacement { get { return mReplacement; } set { if (value != this) mReplacement = value; } }
	public Material spriteMaterial { get { return mReplacement != null ? mReplacement.spriteMaterial : material; } set { material = value; } }
	public Texture texture { get { Material m = spriteMaterial; return m != null ? m.mainTexture : null; } }
	public float pixelSize { get { return mPixelSize; } set { mPixelSize = value; } }

	public List<UISpriteData> spriteList
	{
		get { if (mReplacement != null) return mReplacement.spriteList; CheckData(); return mSprites; }
		set { mSprites = value ?? new List<UISpriteData>(); mChecked = true; mHasData = mSprites.Count > 0; }
	}

	void CheckData() { if (!mChecked) { mChecked = true; mHasData = mSprites.Count > 0; } }

	public UISpriteData GetSprite(string name)
	{
		if (mReplacement != null) return mReplacement.GetSprite(name);
		if (string.IsNullOrEmpty(name)) return null;
		CheckData();
		foreach (UISpriteData s in mSprites) if (s != null && s.name == name) return s;
		if (mHasData) return null;
		// No sprite table in this build: the entry is made on first ask, as large as the atlas texture.
		Texture t = texture;
		UISpriteData sd = new UISpriteData { name = name, width = t != null ? t.width : 2, height = t != null ? t.height : 2 };
		mSprites.Add(sd);
		return sd;
	}

	public List<string> GetListOfSprites()
	{
		List<string> list = new List<string>();
		foreach (UISpriteData s in spriteList) if (s != null && !string.IsNullOrEmpty(s.name)) list.Add(s.name);
		return list;
	}

	/// <summary>
	/// The body is empty in this stub, while NGUI's UIAtlas.MarkAsChanged makes the sprites and
	/// labels that use the atlas rebuild.
	/// </summary>
	public void MarkAsChanged() { }
}

[Serializable]
public class BMGlyph
{
	public int index, x, y, width, height, offsetX, offsetY, advance, channel;
	public List<int> kerning;

	public int GetKerning(int previousChar)
	{
		if (kerning != null && previousChar != 0)
			for (int i = 0; i + 1 < kerning.Count; i += 2) if (kerning[i] == previousChar) return kerning[i + 1];
		return 0;
	}

	public void SetKerning(int previousChar, int amount)
	{
		if (kerning == null) kerning = new List<int>();
		for (int i = 0; i + 1 < kerning.Count; i += 2) if (kerning[i] == previousChar) { kerning[i + 1] = amount; return; }
		kerning.Add(previousChar); kerning.Add(amount);
	}
}

[Serializable]
public class BMFont
{
	[SerializeField] int mSize = 16;
	[SerializeField] int mBase = 0;
	[SerializeField] int mWidth = 0;
	[SerializeField] int mHeight = 0;
	[SerializeField] string mSpriteName;
	[SerializeField] List<BMGlyph> mSaved = new List<BMGlyph>();
	[NonSerialized] Dictionary<int, BMGlyph> mDict;
	[NonSerialized] bool mLoaded;

	public bool isValid { get { return mSaved.Count > 0; } }
	public int charSize { get { return mSize; } set { mSize = value; } }
	public int baseOffset { get { return mBase; } set { mBase = value; } }
	public int texWidth { get { return mWidth; } set { mWidth = value; } }
	public int texHeight { get { return mHeight; } set { mHeight = value; } }
	public int glyphCount { get { return mSaved.Count; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
	public List<BMGlyph> glyphs { get { return mSaved; } }

	public BMGlyph GetGlyph(int index, bool createIfMissing)
	{
		if (mDict == null) { mDict = new Dictionary<int, BMGlyph>(); foreach (BMGlyph g in mSaved) mDict[g.index] = g; }
		BMGlyph glyph;
		if (mDict.TryGetValue(index, out glyph)) return glyph;
		if (!createIfMissing) return null;
		glyph = new BMGlyph { index = index, width = mSize, height = mSize, advance = mSize };
		mSaved.Add(glyph);
		mDict[index] = glyph;
		return glyph;
	}

	public BMGlyph GetGlyph(int index)
	{
		if (!mLoaded) { mLoaded = true; mEmpty = mSaved.Count == 0; }
		// No glyph table in this build: every character gets a charSize square on first ask.
		return GetGlyph(index, mEmpty);
	}
	[NonSerialized] bool mEmpty;

	public void Clear() { mDict = null; mSaved.Clear(); }
}

public class UIFont : MonoBehaviour
{
	[SerializeField] Material mMat;
	[SerializeField] BMFont mFont = new BMFont();
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] UIFont mReplacement;

	public BMFont bmFont { get { return mReplacement != null ? mReplacement.bmFont : mFont; } set { if (mReplacement != null) mReplacement.bmFont = value; else mFont = value; } }
	public int defaultSize { get { return bmFont.charSize; } set { bmFont.charSize = value; } }
	public Material material { get { return mReplacement != null ? mReplacement.material : (mAtlas != null ? mAtlas.spriteMaterial : mMat); } set { mMat = value; } }
	public UIAtlas atlas { get { return mReplacement != null ? mReplacement.atlas : mAtlas; } set { mAtlas = value; } }
	public UIFont replacement { get { return mReplacement; } set { if (value != this) mReplacement = value; } }
	public Texture texture { get { Material m = material; return m != null ? m.mainTexture : null; } }
	/// <summary>
	/// This is always false here, while NGUI's UIFont reports true when it wraps a dynamic font.
	/// </summary>
	public bool isDynamic { get { return false; } }
	public void MarkAsChanged() { }
}
