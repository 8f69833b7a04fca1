// Replaces NGUI (UI toolkit) for this project: widgets (UIWidget, UILabel, UISprite, UITexture) and UIAtlas.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>Base of widgets and panels: alpha, corners and the rectangle above in the hierarchy.</summary>
public abstract class UIRect : MonoBehaviour
{
	public Transform cachedTransform { get { return transform; } }
	public GameObject cachedGameObject { get { return gameObject; } }
	public abstract float alpha { get; set; }
	public abstract Vector3[] worldCorners { get; }

	public UIRect parent
	{
		get
		{
			for (Transform t = transform.parent; t != null; t = t.parent)
			{
				UIRect r = t.GetComponent<UIRect>();
				if (r != null) return r;
			}
			return null;
		}
	}
}

/// <summary>
/// Base of everything drawn: colour, size, pivot and depth. Nothing is rendered; the state is kept.
/// </summary>
public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;
	protected bool mChanged = true;

	public Color color
	{
		get { return mColor; }
		set { if (mColor != value) { mColor = value; MarkAsChanged(); } }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; color = c; }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { if (mPivot != value) { mPivot = value; MarkAsChanged(); } }
	}

	public int depth { get { return mDepth; } set { if (mDepth != value) { mDepth = value; MarkAsChanged(); } } }
	public int width { get { return mWidth; } set { int w = Mathf.Max(value, 2); if (mWidth != w) { mWidth = w; MarkAsChanged(); } } }
	public int height { get { return mHeight; } set { int h = Mathf.Max(value, 2); if (mHeight != h) { mHeight = h; MarkAsChanged(); } } }


	public virtual Material material { get { return null; } set { } }
	public virtual Texture mainTexture { get { Material mat = material; return mat != null ? mat.mainTexture : null; } set { } }
	public virtual Shader shader { get { Material mat = material; return mat != null ? mat.shader : null; } set { } }

	// Where the pivot sits inside the widget: (0,0) bottom-left to (1,1) top-right.
	public Vector2 pivotOffset
	{
		get
		{
			int p = (int)mPivot;
			return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
		}
	}

	// Left, bottom, right, top of the drawn rectangle in local space.
	public virtual Vector4 drawingDimensions
	{
		get
		{
			Vector2 offset = pivotOffset;
			float x0 = -offset.x * mWidth;
			float y0 = -offset.y * mHeight;
			return new Vector4(x0, y0, x0 + mWidth, y0 + mHeight);
		}
	}

	// Bottom-left, top-left, top-right, bottom-right.
	public Vector3[] localCorners
	{
		get
		{
			Vector4 d = drawingDimensions;
			return new Vector3[] { new Vector3(d.x, d.y), new Vector3(d.x, d.w), new Vector3(d.z, d.w), new Vector3(d.z, d.y) };
		}
	}

	public override Vector3[] worldCorners
	{
		get
		{
			Vector3[] corners = localCorners;
			Transform t = transform;
			for (int i = 0; i < 4; ++i) corners[i] = t.TransformPoint(corners[i]);
			return corners;
		}
	}

	public virtual void MarkAsChanged () { mChanged = true; }

	// Sizes the widget to its texture; without art the size is kept.
	public virtual void MakePixelPerfect ()
	{
		Texture tex = mainTexture;
		if (tex != null && tex.width > 0 && tex.height > 0) { width = tex.width; height = tex.height; }
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), pos.z);
	}
}

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline }
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }
	public enum Crispness { Never, OnDesktop, Always }

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] FontStyle mFontStyle = FontStyle.Normal;
	[SerializeField] Font mTrueTypeFont;
	[SerializeField] NGUIText.RTLMode mRTLMode = NGUIText.RTLMode.AUTO;
	public Effect effectStyle = Effect.None;
	public Overflow overflowMethod = Overflow.ShrinkContent;
	public Crispness keepCrispWhenShrunk = Crispness.OnDesktop;
	public int maxLineCount = 0;
	string mProcessedText;

	public string text
	{
		get { return mText; }
		set
		{
			if (value == null) value = "";
			if (mText == value) return;
			mText = value;
			MarkAsChanged();
			NGUIText.FixLabel(this);
		}
	}

	public int fontSize { get { return mFontSize; } set { if (mFontSize != value) { mFontSize = value; MarkAsChanged(); } } }
	public FontStyle fontStyle { get { return mFontStyle; } set { mFontStyle = value; MarkAsChanged(); } }
	public Font trueTypeFont { get { return mTrueTypeFont; } set { mTrueTypeFont = value; MarkAsChanged(); } }

	// Right-to-left handling of this label (the game's addition): OFF, ON, AUTO or the digit modes.
	public NGUIText.RTLMode rtlMode { get { return mRTLMode; } set { if (mRTLMode != value) { mRTLMode = value; MarkAsChanged(); } } }

	// The text as it would be printed: shaped and wrapped right-to-left where rtlMode asks for it.
	public string processedText
	{
		get
		{
			if (mChanged || mProcessedText == null) { mProcessedText = NGUIText.ProcessLabelText(this, mText); mChanged = false; }
			return mProcessedText;
		}
	}

	public override Material material { get { return null; } set { } }
}

public class UISprite : UIWidget
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName = "";
	[SerializeField] float mFillAmount = 1f;
	Material mMaterial;

	public UIAtlas atlas { get { return mAtlas; } set { if (mAtlas != value) { mAtlas = value; MarkAsChanged(); } } }
	public string spriteName { get { return mSpriteName; } set { if (mSpriteName != value) { mSpriteName = value; MarkAsChanged(); } } }
	public float fillAmount { get { return mFillAmount; } set { float f = Mathf.Clamp01(value); if (mFillAmount != f) { mFillAmount = f; MarkAsChanged(); } } }

	// The sprite's own material, else the atlas material; a blank one stands in when there is neither.
	public override Material material
	{
		get
		{
			if (mMaterial != null) return mMaterial;
			if (mAtlas != null) return mAtlas.spriteMaterial;
			mMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
			return mMaterial;
		}
		set { mMaterial = value; MarkAsChanged(); }
	}

	public override void MakePixelPerfect ()
	{
		UISpriteData sprite = mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
		if (sprite != null && sprite.width > 0 && sprite.height > 0) { width = sprite.width; height = sprite.height; }
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), pos.z);
	}
}

public class UITexture : UIWidget
{
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);
	[SerializeField] Texture mTexture;
	[SerializeField] Material mMat;
	[SerializeField] Shader mShader;

	public Rect uvRect { get { return mRect; } set { if (mRect != value) { mRect = value; MarkAsChanged(); } } }

	public override Texture mainTexture
	{
		get { return mTexture != null ? mTexture : (mMat != null ? mMat.mainTexture : null); }
		set { mTexture = value; MarkAsChanged(); }
	}

	public override Material material { get { return mMat; } set { mMat = value; MarkAsChanged(); } }

	public override Shader shader
	{
		get { return mMat != null ? mMat.shader : mShader; }
		set { mShader = value; MarkAsChanged(); }
	}
}

/// <summary>A named rectangle of an atlas.</summary>
[Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int width, height;
}

/// <summary>Holds the material and the sprite table that sprites are cut from.</summary>
public class UIAtlas : MonoBehaviour
{
	[SerializeField] Material material;
	[SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();

	// A blank material stands in when the scene gave none (art stays blank).
	public Material spriteMaterial
	{
		get { if (material == null) material = new Material(Shader.Find("Unlit/Transparent Colored")); return material; }
		set { material = value; }
	}
	public List<UISpriteData> spriteList { get { return mSprites; } set { mSprites = value; } }

	public UISpriteData GetSprite (string name)
	{
		if (string.IsNullOrEmpty(name) || mSprites == null) return null;
		foreach (UISpriteData sprite in mSprites)
			if (sprite != null && sprite.name == name) return sprite;
		return null;
	}
}
