// Stand-in for NGUI's widgets UIRect, UIWidget, UILabel, UISprite, UITexture, UIAtlas, UIDrawCall
// and UISpriteAnimation: they keep the text, sprite, texture, colour, size and depth that the
// game sets; nothing is drawn. A label's printed size is a plain estimate from its font size.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    GameObject mGo;
    Transform mTrans;

    // Target and offsets of the last SetAnchor; kept, not laid out.
    Transform mAnchorTarget;
    int mAnchorLeft;
    int mAnchorBottom;
    int mAnchorRight;
    int mAnchorTop;

    public GameObject cachedGameObject
    {
        get
        {
            if (mGo == null)
            {
                mGo = gameObject;
            }
            return mGo;
        }
    }

    public Transform cachedTransform
    {
        get
        {
            if (mTrans == null)
            {
                mTrans = transform;
            }
            return mTrans;
        }
    }

    public abstract float alpha { get; set; }

    public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
    {
        mAnchorTarget = go != null ? go.transform : null;
        mAnchorLeft = left;
        mAnchorBottom = bottom;
        mAnchorRight = right;
        mAnchorTop = top;
    }

    // NGUI updates anchors here; with nothing laid out on screen there is nothing to do.
    public void Update()
    {
    }
}

public class UIWidget : UIRect
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
    }

    protected Color mColor = Color.white;
    protected Pivot mPivot = Pivot.Center;
    protected int mWidth = 100;
    protected int mHeight = 100;
    protected int mDepth;
    UIDrawCall mDrawCall;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    public Pivot pivot
    {
        get { return mPivot; }
        set { mPivot = value; }
    }

    public int width
    {
        get { return mWidth; }
        set { mWidth = Mathf.Max(value, 2); }
    }

    public int height
    {
        get { return mHeight; }
        set { mHeight = Mathf.Max(value, 2); }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    // The panel this widget belongs to: the nearest one on it or above it.
    public UIPanel panel
    {
        get { return NGUITools.FindInParents<UIPanel>(cachedTransform); }
    }

    public Material material { get; set; }

    // The draw call NGUI would render this widget with; its material is the widget's own.
    public UIDrawCall drawCall
    {
        get
        {
            if (mDrawCall == null)
            {
                mDrawCall = new UIDrawCall();
            }
            if (mDrawCall.dynamicMaterial == null)
            {
                mDrawCall.dynamicMaterial = material;
            }
            return mDrawCall;
        }
    }

    public void SetDimensions(int w, int h)
    {
        width = w;
        height = h;
    }

    public virtual void MakePixelPerfect()
    {
    }

    // NGUI redraws a changed widget; nothing is drawn here.
    public void SetDirty()
    {
    }
}

// The batch NGUI draws widgets with; only its material is kept.
public class UIDrawCall
{
    public Material dynamicMaterial;
}

public class UILabel : UIWidget
{
    public enum Effect
    {
        None,
        Shadow,
        Outline,
        Outline8,
    }

    public enum Overflow
    {
        ShrinkContent,
        ClampContent,
        ResizeFreely,
        ResizeHeight,
    }

    static readonly Regex Tags = new Regex(@"\[(?:[0-9A-Fa-f]{6}|[0-9A-Fa-f]{8}|-|/?[bisuc]|/?sub|/?sup|url=[^\]]*|/url)\]");

    string mText = "";
    public int fontSize = 16;
    public Effect effectStyle;
    public Color effectColor = Color.black;
    public Vector2 effectDistance = new Vector2(1f, 1f);
    public bool applyGradient;
    public Color gradientTop = Color.white;
    public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
    public NGUIText.Alignment alignment = NGUIText.Alignment.Automatic;
    public Overflow overflowMethod = Overflow.ShrinkContent;
    public int maxLineCount;

    public string text
    {
        get { return mText; }
        set
        {
            mText = value ?? "";
            if (overflowMethod == Overflow.ResizeFreely)
            {
                Vector2 s = Measure(false);
                mWidth = Mathf.Max(2, Mathf.CeilToInt(s.x));
                mHeight = Mathf.Max(2, Mathf.CeilToInt(s.y));
            }
            else if (overflowMethod == Overflow.ResizeHeight)
            {
                mHeight = Mathf.Max(2, Mathf.CeilToInt(Measure(true).y));
            }
        }
    }

    // The estimated size of the text as it would print: half the font size per narrow character,
    // the full size per wide one, one font size per line, wrapped at the width unless it grows.
    public Vector2 printedSize
    {
        get { return Measure(overflowMethod != Overflow.ResizeFreely); }
    }

    Vector2 Measure(bool wrap)
    {
        string plain = Tags.Replace(mText, "");
        float widest = 0f;
        int lines = 0;
        foreach (string line in plain.Split('\n'))
        {
            float w = 0f;
            foreach (char c in line)
            {
                w += c < 0x1100 ? fontSize * 0.5f : fontSize;
            }
            int count = 1;
            if (wrap && mWidth > 0 && w > mWidth)
            {
                count = Mathf.CeilToInt(w / mWidth);
                w = mWidth;
            }
            lines += count;
            widest = Mathf.Max(widest, w);
        }
        if (maxLineCount > 0 && lines > maxLineCount)
        {
            lines = maxLineCount;
        }
        return new Vector2(widest, lines * fontSize);
    }
}

// One sprite of an atlas: its name and pixel size.
public class UISpriteData
{
    public string name;
    public int width;
    public int height;
}

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    public UISpriteData GetSprite(string name)
    {
        foreach (UISpriteData sd in spriteList)
        {
            if (sd.name == name)
            {
                return sd;
            }
        }
        return null;
    }
}

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    string mSpriteName;

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }

    // Takes the sprite's size from the atlas when the atlas lists it.
    public override void MakePixelPerfect()
    {
        UISpriteData sd = atlas != null ? atlas.GetSprite(mSpriteName) : null;
        if (sd != null && sd.width > 0 && sd.height > 0)
        {
            SetDimensions(sd.width, sd.height);
        }
    }
}

public class UITexture : UIWidget
{
    Texture mTexture;
    public Rect uvRect = new Rect(0f, 0f, 1f, 1f);

    public Texture mainTexture
    {
        get { return mTexture; }
        set { mTexture = value; }
    }

    // Takes the texture's own size.
    public override void MakePixelPerfect()
    {
        if (mTexture != null && mTexture.width > 0 && mTexture.height > 0)
        {
            SetDimensions(mTexture.width, mTexture.height);
        }
    }
}

// Plays the atlas sprites whose names start with namePrefix, one after another, on the sprite of
// the same object; without such sprites a one-time run ends at once.
public class UISpriteAnimation : MonoBehaviour
{
    public int framesPerSecond = 30;
    public string namePrefix = "";
    public bool loop = true;

    UISprite mSprite;
    readonly List<string> mNames = new List<string>();
    float mDelta;
    int mIndex;
    bool mActive = true;

    public bool isPlaying
    {
        get { return enabled && mActive; }
    }

    void Start()
    {
        RebuildSpriteList();
    }

    void Update()
    {
        if (!mActive)
        {
            return;
        }
        if (mNames.Count == 0)
        {
            RebuildSpriteList();
        }
        if (mNames.Count < 2 || framesPerSecond <= 0)
        {
            if (!loop)
            {
                mActive = false;
            }
            return;
        }
        mDelta += RealTime.deltaTime;
        float rate = 1f / framesPerSecond;
        while (mActive && mDelta >= rate)
        {
            mDelta -= rate;
            if (++mIndex >= mNames.Count)
            {
                mIndex = 0;
                mActive = loop;
            }
            if (mActive)
            {
                mSprite.spriteName = mNames[mIndex];
            }
        }
    }

    void RebuildSpriteList()
    {
        if (mSprite == null)
        {
            mSprite = GetComponent<UISprite>();
        }
        mNames.Clear();
        if (mSprite == null || mSprite.atlas == null)
        {
            return;
        }
        foreach (UISpriteData sd in mSprite.atlas.spriteList)
        {
            if (string.IsNullOrEmpty(namePrefix) || sd.name.StartsWith(namePrefix))
            {
                mNames.Add(sd.name);
            }
        }
        mNames.Sort(string.CompareOrdinal);
    }

    public void Play()
    {
        mActive = true;
    }
}
