using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A widget showing text in a dynamic (TTF) Font, as NGUI's UILabel does for bitmap fonts. The
/// text may carry Unity rich-text tags (&lt;color=…&gt;, &lt;size=N&gt;), which take no room.
/// While enabled the label is registered with FontUpdater, which asks the font for the glyphs of
/// every registered label after any of their texts changes.
/// </summary>
public class UITTFLabel : UIWidget
{
    [SerializeField]
    Font mFont;
    [SerializeField]
    int mFontSize = 20;
    [SerializeField]
    string mText = string.Empty;

    /// <summary>
    /// Line height as a multiple of the font size.
    /// </summary>
    public float lineSpacing = 1f;

    bool mIsRegistered;
    Vector2 mArea;
    bool mIsAreaChanged = true;

    public Font font
    {
        get { return mFont; }
        set
        {
            if (mFont == value)
            {
                return;
            }
            // FontUpdater files a label under its font, so it leaves the old font's list first.
            if (mIsRegistered)
            {
                FontUpdater.DisposeLabel(this);
            }
            mFont = value;
            if (mIsRegistered)
            {
                FontUpdater.RegisterLabel(this);
            }
            mIsAreaChanged = true;
            MarkAsChanged();
            FontUpdater.LabelChange(this);
        }
    }

    /// <summary>
    /// Glyph size in pixels.
    /// </summary>
    public int fontSize
    {
        get { return mFontSize; }
        set
        {
            if (mFontSize == value)
            {
                return;
            }
            mFontSize = value;
            mIsAreaChanged = true;
            MarkAsChanged();
            FontUpdater.LabelChange(this);
        }
    }

    public string text
    {
        get { return mText; }
        set
        {
            if (value == null)
            {
                value = string.Empty;
            }
            if (mText == value)
            {
                return;
            }
            mText = value;
            mIsAreaChanged = true;
            MarkAsChanged();
            FontUpdater.LabelChange(this);
        }
    }

    /// <summary>
    /// Shows an amount of money with thousands separators, e.g. 1234567 as "1,234,567" and 0 as
    /// "0"; fractions are rounded away.
    /// </summary>
    public float moneyValue
    {
        set { text = string.Format("{0:#,##0}", value); }
    }

    /// <summary>
    /// Size of the text in the label's local units (pixels at scale 1): x the widest line, y all
    /// lines. A line is lineSpacing × its largest glyph size tall.
    /// </summary>
    public Vector2 area
    {
        get
        {
            if (mIsAreaChanged)
            {
                mArea = Measure();
                mIsAreaChanged = false;
            }
            return mArea;
        }
    }

    /// <summary>
    /// The glyphs are made at fontSize pixels, so the label is pixel perfect at scale 1, on whole
    /// pixel positions.
    /// </summary>
    public override void MakePixelPerfect()
    {
        Transform t = cachedTransform;
        Vector3 pos = t.localPosition;
        pos.x = Mathf.RoundToInt(pos.x);
        pos.y = Mathf.RoundToInt(pos.y);
        t.localPosition = pos;
        t.localScale = new Vector3(1f, 1f, t.localScale.z);
    }

    void OnEnable()
    {
        mIsRegistered = true;
        FontUpdater.RegisterLabel(this);
        FontUpdater.LabelChange(this);
    }

    void OnDisable()
    {
        FontUpdater.DisposeLabel(this);
        mIsRegistered = false;
    }

    void OnDestroy()
    {
        if (mIsRegistered)
        {
            FontUpdater.DisposeLabel(this);
            mIsRegistered = false;
        }
    }

    void LateUpdate()
    {
        // Only the first call after a label changed does the work; the frame number is not used.
        FontUpdater.Update(0);
    }

    Vector2 Measure()
    {
        float width = 0f;
        float height = 0f;
        float lineWidth = 0f;
        int lineSize = 0;
        List<int> sizes = new List<int>();
        int size = mFontSize;
        string t = mText;
        for (int i = 0; i < t.Length; i++)
        {
            char c = t[i];
            if (c == '<')
            {
                int end = t.IndexOf('>', i);
                if (end > i)
                {
                    string tag = t.Substring(i + 1, end - i - 1);
                    if (tag.StartsWith("size="))
                    {
                        int s;
                        if (int.TryParse(tag.Substring(5), out s))
                        {
                            sizes.Add(size);
                            size = s;
                        }
                    }
                    else if (tag == "/size" && sizes.Count > 0)
                    {
                        size = sizes[sizes.Count - 1];
                        sizes.RemoveAt(sizes.Count - 1);
                    }
                    i = end;
                    continue;
                }
            }
            if (c == '\n')
            {
                if (lineWidth > width)
                {
                    width = lineWidth;
                }
                height += (lineSize > 0 ? lineSize : size) * lineSpacing;
                lineWidth = 0f;
                lineSize = 0;
                continue;
            }
            lineSize = Mathf.Max(lineSize, size);
            if (mFont)
            {
                CharacterInfo info;
                if (mFont.GetCharacterInfo(c, out info, size))
                {
                    lineWidth += info.width;
                }
            }
        }
        if (lineWidth > width)
        {
            width = lineWidth;
        }
        if (t.Length > 0)
        {
            height += (lineSize > 0 ? lineSize : size) * lineSpacing;
        }
        return new Vector2(width, height);
    }
}
