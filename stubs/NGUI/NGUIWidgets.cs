// Stand-in for NGUI's widgets (UIRect, UIWidget, UIBasicSprite, UISprite, UIAtlas, UISpriteData, UITexture, UI2DSprite, UILabel): they hold and return their values; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[System.NonSerialized] public float finalAlpha = 1f;
	GameObject mGo;
	Transform mTrans;

	public GameObject cachedGameObject { get { if (mGo == null) mGo = gameObject; return mGo; } }
	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }
	public abstract float alpha { get; set; }
	public abstract Vector3[] worldCorners { get; }

	// Middle points of the left, top, right and bottom edges.
	public virtual Vector3[] GetSides(Transform relativeTo)
	{
		Vector3[] c = worldCorners;
		Vector3[] s = { Vector3.Lerp(c[0], c[1], 0.5f), Vector3.Lerp(c[1], c[2], 0.5f), Vector3.Lerp(c[2], c[3], 0.5f), Vector3.Lerp(c[3], c[0], 0.5f) };
		if (relativeTo != null) for (int i = 0; i < 4; ++i) s[i] = relativeTo.InverseTransformPoint(s[i]);
		return s;
	}

	protected virtual void Awake() { }
	protected void Start() { OnStart(); }
	protected virtual void OnStart() { }
	protected virtual void OnUpdate() { }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
	public delegate void OnPostFillCallback(UIWidget widget, int bufferOffset, BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols);

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;
	[SerializeField] protected Material mMat;
	public OnPostFillCallback onPostFill;
	[System.NonSerialized] public UIDrawCall drawCall;

	/// <summary>
	/// finalAlpha here is only the widget's own alpha, set by color and alpha; NGUI also multiplies
	/// in the alpha of the parent rects and panel, so here drawingColor ignores a fading parent.
	/// </summary>
	public Color color { get { return mColor; } set { mColor = value; finalAlpha = value.a; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; finalAlpha = value; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	/// <summary>
	/// Any width or height is stored as given; NGUI's setters clamp to the widget's minimum size.
	/// </summary>
	public int width { get { return mWidth; } set { mWidth = value; } }
	public int height { get { return mHeight; } set { mHeight = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }
	public Color drawingColor { get { Color c = mColor; c.a = finalAlpha; return c; } }
	public virtual Material material { get { return mMat; } set { mMat = value; } }
	/// <summary>
	/// A texture set on a plain widget is ignored here; NGUI's UIWidget throws
	/// NotImplementedException.
	/// </summary>
	public virtual Texture mainTexture { get { return material != null ? material.mainTexture : null; } set { } }

	// Local rectangle (left, bottom, right, top) of the widget around its pivot.
	public virtual Vector4 drawingDimensions
	{
		get
		{
			Vector2 o = NGUIMath.GetPivotOffset(mPivot);
			float x0 = -o.x * mWidth, y0 = -o.y * mHeight;
			return new Vector4(x0, y0, x0 + mWidth, y0 + mHeight);
		}
	}

	// Bottom-left, top-left, top-right, bottom-right.
	public override Vector3[] worldCorners
	{
		get
		{
			Vector4 d = drawingDimensions;
			Transform t = cachedTransform;
			return new[] { t.TransformPoint(d.x, d.y, 0f), t.TransformPoint(d.x, d.w, 0f), t.TransformPoint(d.z, d.w, 0f), t.TransformPoint(d.z, d.y, 0f) };
		}
	}

	public virtual void MakePixelPerfect() { }
	/// <summary>
	/// Empty since nothing is drawn; NGUI rebuilds the widget's geometry after it is marked as
	/// changed.
	/// </summary>
	public virtual void MarkAsChanged() { }
	public void SetDirty() { MarkAsChanged(); }
	public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols) { }

	void Update() { OnUpdate(); }
}

public class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
	public enum AdvancedType { Invisible, Sliced, Tiled }
	public enum Flip { Nothing, Horizontally, Vertically, Both }

	[SerializeField] protected Type mType = Type.Simple;
	[SerializeField] protected Flip mFlip = Flip.Nothing;
	[SerializeField] protected float mFillAmount = 1f;
	public AdvancedType centerType = AdvancedType.Sliced;
	protected static Vector2[] mTempPos = new Vector2[4];
	protected static Vector2[] mTempUVs = new Vector2[4];

	public virtual Type type { get { return mType; } set { mType = value; } }
	public Flip flip { get { return mFlip; } set { mFlip = value; } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
	public virtual Vector4 border { get { return Vector4.zero; } }
	public virtual float pixelSize { get { return 1f; } }
}

[System.Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int x, y, width, height;
	public int borderLeft, borderRight, borderTop, borderBottom;
	public int paddingLeft, paddingRight, paddingTop, paddingBottom;

	public void SetRect(int x, int y, int width, int height) { this.x = x; this.y = y; this.width = width; this.height = height; }

	public void CopyFrom(UISpriteData sd)
	{
		name = sd.name; x = sd.x; y = sd.y; width = sd.width; height = sd.height;
		borderLeft = sd.borderLeft; borderRight = sd.borderRight; borderTop = sd.borderTop; borderBottom = sd.borderBottom;
		paddingLeft = sd.paddingLeft; paddingRight = sd.paddingRight; paddingTop = sd.paddingTop; paddingBottom = sd.paddingBottom;
	}
}

public class UIAtlas : MonoBehaviour
{
	[SerializeField] Material material;
	[SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();

	public Material spriteMaterial { get { return material; } set { material = value; } }
	public List<UISpriteData> spriteList { get { return mSprites; } set { mSprites = value ?? new List<UISpriteData>(); } }
	public Texture texture { get { return material != null ? material.mainTexture : null; } }

	public UISpriteData GetSprite(string name)
	{
		if (!string.IsNullOrEmpty(name)) foreach (UISpriteData s in mSprites) if (s != null && s.name == name) return s;
		return null;
	}

	public void SortAlphabetically() { mSprites.Sort((a, b) => string.CompareOrdinal(a.name, b.name)); }

	public void MarkAsChanged()
	{
		foreach (UISprite s in Object.FindObjectsOfType<UISprite>()) if (s.atlas == this) s.MarkAsChanged();
	}
}

public class UISprite : UIBasicSprite
{
	[HideInInspector][SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;
	[SerializeField] string mAtlasName;
	[System.NonSerialized] protected UISpriteData mSprite;
	public Color gradientTop = Color.white;
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; mSprite = null; } }
	public string atlasName { get { return mAtlas != null ? mAtlas.name : mAtlasName; } set { mAtlasName = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; mSprite = null; } }
	public override Material material { get { return mAtlas != null ? mAtlas.spriteMaterial : null; } set { } }

	public UISpriteData GetAtlasSprite()
	{
		if (mSprite == null && mAtlas != null) mSprite = mAtlas.GetSprite(mSpriteName);
		return mSprite;
	}

	public override Vector4 border
	{
		get { UISpriteData sp = GetAtlasSprite(); return sp == null ? Vector4.zero : new Vector4(sp.borderLeft, sp.borderBottom, sp.borderRight, sp.borderTop); }
	}

	public override void MarkAsChanged() { mSprite = null; }

	public override void MakePixelPerfect()
	{
		UISpriteData sp = GetAtlasSprite();
		// Only the atlas rectangle's size is taken; NGUI's UISprite also adds the sprite's padding
		// and scales by pixelSize.
		if (sp != null && (type == Type.Simple || type == Type.Filled)) { mWidth = sp.width; mHeight = sp.height; }
	}

	// One quad over the widget's rectangle.
	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols)
	{
		int offset = verts.size;
		Vector4 d = drawingDimensions;
		Color c = drawingColor;
		verts.Add(new Vector3(d.x, d.y)); verts.Add(new Vector3(d.x, d.w)); verts.Add(new Vector3(d.z, d.w)); verts.Add(new Vector3(d.z, d.y));
		// The quad spans the whole texture (UVs 0 to 1), not the sprite's rectangle in the atlas
		// as in NGUI, and type, flip and fill amount are ignored.
		uvs.Add(new Vector2(0f, 0f)); uvs.Add(new Vector2(0f, 1f)); uvs.Add(new Vector2(1f, 1f)); uvs.Add(new Vector2(1f, 0f));
		for (int i = 0; i < 4; ++i) cols.Add(c);
		if (onPostFill != null) onPostFill(this, offset, verts, uvs, cols);
	}
}

public class UITexture : UIBasicSprite
{
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);
	[SerializeField] Texture mTexture;
	[SerializeField] string mTextureName;

	public override Texture mainTexture
	{
		get { return mTexture != null ? mTexture : (mMat != null ? mMat.mainTexture : null); }
		set { mTexture = value; }
	}
	public Rect uvRect { get { return mRect; } set { mRect = value; } }
	public string textureName { get { return mTextureName; } set { mTextureName = value; } }

	public override void MakePixelPerfect()
	{
		Texture tex = mainTexture;
		if (tex != null) { mWidth = tex.width; mHeight = tex.height; }
	}
}

public class UI2DSprite : UIBasicSprite
{
	[SerializeField] Sprite mSprite;
	[System.NonSerialized] public Sprite nextSprite;

	protected override void OnUpdate()
	{
		if (nextSprite != null) { mSprite = nextSprite; nextSprite = null; }
	}
}

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }

	const string TextIdHeader = "TID_";
	[SerializeField] string mText = "";
	[SerializeField] Font mTrueTypeFont;
	[SerializeField] int mFontSize = 16;
	[SerializeField] Effect mEffectStyle = Effect.None;
	[SerializeField] Color mEffectColor = Color.black;
	[SerializeField] NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;
	[SerializeField] int mSpacingY = 0;
	[System.NonSerialized] int mTextId;

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public Font trueTypeFont { get { return mTrueTypeFont; } set { mTrueTypeFont = value; } }
	public int fontSize { get { return mFontSize; } set { mFontSize = value; } }
	/// <summary>
	/// The set size is returned unchanged; NGUI can shrink it to fit the label's overflow settings.
	/// </summary>
	public int finalFontSize { get { return mFontSize; } }
	public Effect effectStyle { get { return mEffectStyle; } set { mEffectStyle = value; } }
	public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }
	public NGUIText.Alignment alignment { get { return mAlignment; } set { mAlignment = value; } }
	public float effectiveSpacingY { get { return mSpacingY; } }

	// As NGUI, reading the processed text also sets NGUIText's shared settings to this label's.
	public string processedText
	{
		get
		{
			NGUIText.fontSize = finalFontSize;
			NGUIText.spacingY = mSpacingY;
			NGUIText.regionWidth = mWidth;
			// The text comes back as stored, without the wrapping to the region that NGUI applies.
			return mText;
		}
	}

	// A label whose text is a text id ("TID_<number>") shows that text from the game's text table.
	public int GetTextId() { ParseTextId(); return mTextId; }
	public void SetLocalizedFont(Font font) { mTrueTypeFont = font; }
	public void LanguageChanged() { Localize(true); }

	protected override void Awake() { base.Awake(); Localize(false); }
	protected override void OnStart() { base.OnStart(); Localize(false); }

	void ParseTextId()
	{
		if (mTextId == 0 && mText.StartsWith(TextIdHeader, System.StringComparison.Ordinal)) int.TryParse(mText.Substring(TextIdHeader.Length), out mTextId);
	}

	void Localize(bool force)
	{
		ParseTextId();
		if (mTextId == 0 || (!force && !mText.StartsWith(TextIdHeader, System.StringComparison.Ordinal))) return;
		if (!Singleton<GameDataManager>.IsExistInstance()) return;
		TextDataHandler handler = Singleton<GameDataManager>.Instance.textDataHandler;
		if (handler == null) return;
		string s = handler.GetText(mTextId);
		if (!string.IsNullOrEmpty(s)) mText = s;
	}
}
