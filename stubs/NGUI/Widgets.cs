// Stand-in for NGUI's UIBasicSprite, UISprite, UITexture and UILabel: they keep sprite, texture, uv and text state; text is measured as characters x fontSize.
using System;
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
	public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }
	public enum AdvancedType { Invisible, Sliced, Tiled }
	public enum Flip { Nothing, Horizontally, Vertically, Both }

	[SerializeField] protected Type mType = Type.Simple;
	[SerializeField] protected FillDirection mFillDirection = FillDirection.Radial360;
	[SerializeField] protected float mFillAmount = 1f;
	[SerializeField] protected bool mInvert = false;
	[SerializeField] protected Flip mFlip = Flip.Nothing;
	public AdvancedType centerType = AdvancedType.Sliced;
	public AdvancedType leftType = AdvancedType.Sliced, rightType = AdvancedType.Sliced, bottomType = AdvancedType.Sliced, topType = AdvancedType.Sliced;

	public virtual Type type { get { return mType; } set { if (mType != value) { mType = value; MarkAsChanged(); } } }
	public Flip flip { get { return mFlip; } set { if (mFlip != value) { mFlip = value; MarkAsChanged(); } } }
	public FillDirection fillDirection { get { return mFillDirection; } set { if (mFillDirection != value) { mFillDirection = value; MarkAsChanged(); } } }
	public float fillAmount { get { return mFillAmount; } set { float v = Mathf.Clamp01(value); if (mFillAmount != v) { mFillAmount = v; MarkAsChanged(); } } }
	public bool invert { get { return mInvert; } set { if (mInvert != value) { mInvert = value; MarkAsChanged(); } } }
}

public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;
	[NonSerialized] UISpriteData mSprite;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { if (mAtlas != value) { mAtlas = value; mSprite = null; MarkAsChanged(); } }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { if (mSpriteName != value) { mSpriteName = value; mSprite = null; MarkAsChanged(); } }
	}

	public bool isValid { get { return GetAtlasSprite() != null; } }
	internal override void FillPlaceholder()
	{
		if (mAtlas == null) mAtlas = EngineHost.NewPlaceholderAsset<UIAtlas>("Atlas");
		if (string.IsNullOrEmpty(mSpriteName)) mSpriteName = name;
	}

	public UISpriteData GetAtlasSprite()
	{
		if (mAtlas == null) return null;
		// An empty sprite name gives null in this stub; NGUI instead falls back to the atlas's
		// first sprite and takes that sprite's name.
		if (mSprite == null || mSprite.name != mSpriteName) mSprite = string.IsNullOrEmpty(mSpriteName) ? null : mAtlas.GetSprite(mSpriteName);
		return mSprite;
	}

	public override Material material { get { return mAtlas != null ? mAtlas.spriteMaterial : null; } set { } }
	public override Texture mainTexture { get { Material m = material; return m != null ? m.mainTexture : null; } set { } }

	public override Vector4 border
	{
		get { UISpriteData sp = GetAtlasSprite(); return sp != null ? new Vector4(sp.borderLeft, sp.borderBottom, sp.borderRight, sp.borderTop) : Vector4.zero; }
		set { }
	}

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mType == Type.Simple || mType == Type.Filled)
		{
			UISpriteData sp = GetAtlasSprite();
			if (sp != null) SetDimensions(sp.width + sp.paddingLeft + sp.paddingRight, sp.height + sp.paddingTop + sp.paddingBottom);
		}
	}
}

public class UITexture : UIBasicSprite
{
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);
	[SerializeField] Texture mTexture;
	[SerializeField] Material mMat;
	[SerializeField] Shader mShader;
	[SerializeField] Vector4 mBorder = Vector4.zero;

	public override Texture mainTexture
	{
		get { if (mTexture != null) return mTexture; return mMat != null ? mMat.mainTexture : null; }
		set { if (mTexture != value) { mTexture = value; MarkAsChanged(); } }
	}

	internal override void FillPlaceholder() { if (mTexture == null && mMat == null) mTexture = new Texture2D(2, 2); }
	public override Material material { get { return mMat; } set { if (mMat != value) { mMat = value; MarkAsChanged(); } } }

	public override Shader shader
	{
		get { if (mMat != null) return mMat.shader; return mShader; }
		set { if (mShader != value) { mShader = value; MarkAsChanged(); } }
	}

	public Rect uvRect { get { return mRect; } set { if (mRect != value) { mRect = value; MarkAsChanged(); } } }

	public override Vector4 border { get { return mBorder; } set { mBorder = value; } }

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mType == Type.Tiled) return;
		Texture tex = mainTexture;
		if (tex == null) return;
		if (mType == Type.Simple || mType == Type.Filled)
			SetDimensions(Mathf.RoundToInt(tex.width * mRect.width), Mathf.RoundToInt(tex.height * mRect.height));
	}
}

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }
	public enum Crispness { Never, OnDesktop, Always }

	[SerializeField] UIFont mFont;
	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] bool mEncoding = true;
	[SerializeField] int mMaxLineCount = 0;
	[SerializeField] Effect mEffectStyle = Effect.None;
	[SerializeField] Color mEffectColor = Color.black;
	[SerializeField] Vector2 mEffectDistance = Vector2.one;
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
	[SerializeField] NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;
	[SerializeField] NGUIText.SymbolStyle mSymbols = NGUIText.SymbolStyle.Normal;
	[SerializeField] bool mApplyGradient = false;
	[SerializeField] Color mGradientTop = Color.white;
	[SerializeField] Color mGradientBottom = new Color(0.7f, 0.7f, 0.7f);
	[SerializeField] int mSpacingX = 0;
	[SerializeField] int mSpacingY = 0;

	public Crispness keepCrispWhenShrunk = Crispness.OnDesktop;

	[NonSerialized] string mProcessedText;
	[NonSerialized] Vector2 mCalculatedSize = Vector2.zero;
	[NonSerialized] bool mShouldBeProcessed = true;

	public string text
	{
		get { return mText; }
		set
		{
			if (mText == value) return;
			mText = value ?? "";
			MarkAsChanged();
			ProcessAndRequest();
		}
	}

	internal override void FillPlaceholder() { if (mFont == null) mFont = EngineHost.NewPlaceholderAsset<UIFont>("Font"); }
	public UIFont bitmapFont { get { return mFont; } set { if (mFont != value) { mFont = value; MarkAsChanged(); ProcessAndRequest(); } } }
	public UIFont font { get { return mFont; } set { bitmapFont = value; } }
	public int defaultFontSize { get { return mFont != null ? mFont.defaultSize : 16; } }
	public int fontSize { get { return mFontSize; } set { value = Mathf.Clamp(value, 0, 256); if (mFontSize != value) { mFontSize = value; MarkAsChanged(); ProcessAndRequest(); } } }
	public bool supportEncoding { get { return mEncoding; } set { if (mEncoding != value) { mEncoding = value; MarkAsChanged(); ProcessAndRequest(); } } }
	public NGUIText.SymbolStyle symbolStyle { get { return mSymbols; } set { mSymbols = value; MarkAsChanged(); } }
	public NGUIText.Alignment alignment { get { return mAlignment; } set { mAlignment = value; MarkAsChanged(); } }
	public Overflow overflowMethod { get { return mOverflow; } set { if (mOverflow != value) { mOverflow = value; MarkAsChanged(); ProcessAndRequest(); } } }
	public int maxLineCount { get { return mMaxLineCount; } set { if (mMaxLineCount != value) { mMaxLineCount = Mathf.Max(value, 0); MarkAsChanged(); ProcessAndRequest(); } } }
	public bool multiLine { get { return mMaxLineCount != 1; } set { maxLineCount = value ? 0 : 1; } }
	public Effect effectStyle { get { return mEffectStyle; } set { mEffectStyle = value; MarkAsChanged(); } }
	public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; MarkAsChanged(); } }
	public Vector2 effectDistance { get { return mEffectDistance; } set { mEffectDistance = value; MarkAsChanged(); } }
	public bool applyGradient { get { return mApplyGradient; } set { mApplyGradient = value; MarkAsChanged(); } }
	public Color gradientTop { get { return mGradientTop; } set { mGradientTop = value; MarkAsChanged(); } }
	public Color gradientBottom { get { return mGradientBottom; } set { mGradientBottom = value; MarkAsChanged(); } }
	public int spacingX { get { return mSpacingX; } set { mSpacingX = value; MarkAsChanged(); ProcessAndRequest(); } }
	public int spacingY { get { return mSpacingY; } set { mSpacingY = value; MarkAsChanged(); ProcessAndRequest(); } }

	public override Material material { get { return mFont != null ? mFont.material : null; } set { } }
	public override Texture mainTexture { get { Material m = material; return m != null ? m.mainTexture : null; } set { } }

	public string processedText { get { if (mShouldBeProcessed) ProcessText(); return mProcessedText; } }
	public Vector2 printedSize { get { if (mShouldBeProcessed) ProcessText(); return mCalculatedSize; } }

	void ProcessAndRequest() { mShouldBeProcessed = true; if (mOverflow == Overflow.ResizeFreely || mOverflow == Overflow.ResizeHeight) ProcessText(); }

	public void UpdateNGUIText()
	{
		NGUIText.fontSize = mFontSize;
		// In this stub the scale is fixed at 1, so fontSize alone sets the glyph size; NGUI
		// derives fontScale from fontSize against the font's default size.
		NGUIText.fontScale = 1f;
		NGUIText.rectWidth = mOverflow == Overflow.ResizeFreely ? 1000000 : mWidth;
		NGUIText.rectHeight = (mOverflow == Overflow.ResizeFreely || mOverflow == Overflow.ResizeHeight) ? 1000000 : mHeight;
		NGUIText.regionWidth = NGUIText.rectWidth;
		NGUIText.regionHeight = NGUIText.rectHeight;
		NGUIText.maxLines = mMaxLineCount;
		NGUIText.spacingX = mSpacingX;
		NGUIText.spacingY = mSpacingY;
		NGUIText.encoding = mEncoding;
		NGUIText.symbolStyle = mSymbols;
		NGUIText.alignment = mAlignment;
		NGUIText.bitmapFont = mFont;
	}

	public void ProcessText()
	{
		mShouldBeProcessed = false;
		UpdateNGUIText();
		string final;
		NGUIText.WrapText(mText, out final);
		mProcessedText = final;
		mCalculatedSize = NGUIText.CalculatePrintedSize(mProcessedText);
		// In this stub only the two resize modes act on the measured size; under ShrinkContent,
		// NGUI lowers the font size step by step until the text fits the rectangle, which never
		// happens here.
		if (mOverflow == Overflow.ResizeFreely)
			SetDimensionsQuiet(Mathf.Max(minWidth, Mathf.RoundToInt(mCalculatedSize.x)), Mathf.Max(minHeight, Mathf.RoundToInt(mCalculatedSize.y)));
		else if (mOverflow == Overflow.ResizeHeight)
			SetDimensionsQuiet(mWidth, Mathf.Max(minHeight, Mathf.RoundToInt(mCalculatedSize.y)));
	}

	void SetDimensionsQuiet(int w, int h)
	{
		if (mWidth == w && mHeight == h) return;
		mWidth = w; mHeight = h;
		OnDimensionsHaveChanged();
	}

	public void AssumeNaturalSize()
	{
		Overflow o = mOverflow;
		mOverflow = Overflow.ResizeFreely;
		ProcessText();
		mOverflow = o;
		mShouldBeProcessed = true;
	}

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mOverflow == Overflow.ResizeFreely) AssumeNaturalSize();
	}

	public bool Wrap(string text, out string final) { return Wrap(text, out final, 1000000); }
	public bool Wrap(string text, out string final, int height)
	{
		UpdateNGUIText();
		NGUIText.rectHeight = height;
		NGUIText.regionHeight = height;
		return NGUIText.WrapText(text, out final);
	}
}
