/*
 * Draws a text string as a mesh of glyph quads taken from a dynamic font, in the editor as well as
 * in play mode. Each Update calls BuildMesh, which parses simple color, size, bold and italic tags
 * and lays glyphs into lines with optional wrapping at width. It then measures the text area,
 * turns anchor into a pivot offset, and writes one quad per visible glyph, trimmed against
 * clipArea when clipping is on. InitComponent runs on enable and supplies the filter, renderer,
 * material and mesh that BuildMesh writes into.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class TextField : MonoBehaviour
{

    [System.Serializable]
    class CharData
    {
        public string name;
        public int flag;
        public char ch;
        public float size;
        public float r;
        public float g;
        public float b;

        public bool flipped;
        public float adv;
        public float offsetY;

        public float x;
        public float y;
        public float width;
        public float height;
        public float uvX;
        public float uvY;
        public float uvW;
        public float uvH;
    }

    [System.Serializable]
    class LineData
    {
        public List<CharData> chars;
        public float maxSize;
        public float lineWidth;
        public float lineSpacing = 2;
    }
    /// <summary>
    /// May hold the tags &lt;color=#rrggbb&gt;, &lt;size=n&gt;, &lt;b&gt; and &lt;i&gt;, each with
    /// its closing tag. Tags are matched in lower case and are never drawn.
    /// </summary>
    [TextView(10)] public string input;
    public Font font;
    /// <summary>
    /// Base glyph size. Each BuildMesh clamps it to 2 through 60 and writes the clamped value back.
    /// </summary>
    public int size = 30;
    public Color color = new Color(1, 1, 1, 1f);
    public bool isFix = true;
    /// <summary>
    /// 0 turns wrapping off. Any other value wraps per character, not per word, and also becomes
    /// the area width used for the pivot.
    /// </summary>
    public float width;
    public TextAnchor anchor;

    public bool isClipping;
    /// <summary>
    /// Clip rectangle in local space, with y as the top edge and y minus height as the bottom,
    /// matching the downward layout.
    /// </summary>
    public Rect clipArea;

    /// <summary>
    /// Update keeps these in step with input, size and width, but the mesh is rebuilt every frame
    /// whatever they hold.
    /// </summary>
    private string mInput;
    private int mSize;

    private float mWidth;

    private MeshFilter mFilter;
    private MeshRenderer mRenderer;
    private Material mMaterial;

    private Mesh mMesh;

    /// <summary>
    /// Set by GetOriginY: the probe size, always 1.
    /// </summary>
    private int mFontSize;

    /// <summary>
    /// Vertical offset of the probe glyph at size 1, used by the isFix step.
    /// </summary>
    private float mOriginY;

    /// <summary>
    /// Offset that moves the text so the anchor point lands on the local origin; OnDrawGizmos reads
    /// it too.
    /// </summary>
    private Vector2 mPivot;

    /// <summary>
    /// Measured width and height of the laid-out text, used for the pivot and the gizmo outline.
    /// </summary>
    private Vector2 mArea;

    [SerializeField]
    List<LineData> _lines;

    /// <summary>
    /// Tag stacks with the active value at index 0. Each starts with one base entry, and closing
    /// tags pop only while more than one entry remains, so surplus closing tags are ignored.
    /// </summary>
    List<int> mHtml_Colors;
    List<int> mHtml_FontStyle;
    List<int> mHtml_Bold;
    List<int> mHtml_Italic;
    List<int> mHtml_Size;
    void Start()
    {

    }


    void Update()
    {
        // Set every frame because OnDisable and each BuildMesh pass clear it.
        font.textureRebuildCallback = BuildMesh;

        if (mInput != input || mSize != size || mWidth != width)
        {
            mInput = input;
            mSize = size;
            mWidth = width;
        }
        BuildMesh();
    }
    void OnEnable()
    {
        InitComponent();
    }

    /// <summary>
    /// A disabled or destroyed field leaves the font's rebuild callback; Update sets it again.
    /// </summary>
    void OnDisable()
    {
        if (font != null && font.textureRebuildCallback == BuildMesh)
        {
            font.textureRebuildCallback = null;
        }
    }

    void InitComponent()
    {
        // Reuses an existing MeshFilter and MeshRenderer or adds them. The material and mesh are
        // made once and kept across later enables.
        if (mFilter == null)
        {
            mFilter = GetComponent<MeshFilter>();
            if (mFilter == null)
            {
                mFilter = gameObject.AddComponent<MeshFilter>();
            }
        }
        if (mRenderer == null)
        {
            mRenderer = GetComponent<MeshRenderer>();
            if (mRenderer == null)
            {
                mRenderer = gameObject.AddComponent<MeshRenderer>();
            }
        }
        if (mMaterial == null)
        {
            // The material uses Unity's built-in GUI/Text Shader; BuildMesh gives it the font
            // texture.
            mMaterial = new Material(Shader.Find("GUI/Text Shader"));
            mRenderer.sharedMaterial = mMaterial;
        }
        if (mMesh == null)
        {
            mMesh = new Mesh();
            mFilter.sharedMesh = mMesh;
        }
    }

    void BuildMesh()
    {
        // Clamped before use, so a size of 100 becomes 60 and also stays 60 on the component.
        size = Mathf.Clamp(size, 2, 60);
        mHtml_Colors = new List<int>();
        // Packs the base color as 0xRRGGBB. Color (1, 0.5, 0) gives 255<<16 plus 127<<8, which is
        // 0xFF7F00.
        mHtml_Colors.Add((((int)(color.r * 255)) << 16) + (((int)(color.g * 255)) << 8) + (((int)(color.b * 255))));

        mHtml_FontStyle = new List<int>();
        mHtml_FontStyle.Add(0);

        mHtml_Size = new List<int>();
        mHtml_Size.Add(size);

        // The character requests below can rebuild the font texture, whose callback would run
        // this method again in the middle of the pass, so it is off until the pass ends. New UVs
        // are taken by the next frame's rebuild.
        font.textureRebuildCallback = null;

        GetOriginY(font);

        // With mFontSize at 1 this is minus mOriginY; the isFix step scales it by the base size.
        float fixFator = -mOriginY / mFontSize;

        mMesh.Clear();

        List<Vector3> vers = new List<Vector3>();
        List<int> tris = new List<int>();
        List<Vector2> uvs = new List<Vector2>();
        List<Color> colors = new List<Color>();


        _lines = new List<LineData>();

        bool isNewLine = true;
        LineData currentLine = null;

        float currentW = 0f;

        string currStr = string.Empty;


        int[] boldOrItalic = { 1, 1, 1 };

        mArea = new Vector2();

        for (int i = 0; i < input.Length; i++)
        {
            char ch = input[i];
            // A '>' ends a tag, and the collected text is lowercased and matched. A '>' with no
            // open tag is swallowed as well, since nothing matches and the character is never
            // drawn.
            if (ch == '>')
            {
                currStr += ch;
                currStr = currStr.ToLower();
                if (currStr.StartsWith("<color=#"))
                {
                    // Takes the characters between '#' and '>'. "<color=#ff8800>" has length 15,
                    // so Substring(8, 6) gives "ff8800". A value that fails hex parsing pushes
                    // nothing.
                    string hex = currStr.Substring(currStr.IndexOf("#") + 1, currStr.Length - 9);
                    if (hex.Length == 6)
                    {
                        try
                        {
                            int clr = System.Convert.ToInt32(hex, 16);
                            mHtml_Colors.Insert(0, clr);
                        }
                        catch (System.Exception)
                        {

                        }
                    }
                }
                if (currStr == "</color>" && mHtml_Colors.Count > 1)
                {

                    mHtml_Colors.RemoveAt(0);
                }
                if (currStr.StartsWith("<size="))
                {
                    // "<size=24>" has length 9, so Substring(6, 2) gives "24". The tag size is not
                    // clamped the way size is, and unparsable text pushes nothing.
                    string sizeText = currStr.Substring(currStr.IndexOf("=") + 1, currStr.Length - 7);
                    int lsize;
                    if (int.TryParse(sizeText, out lsize))
                    {
                        mHtml_Size.Insert(0, lsize);
                    }
                }
                if (currStr == "</size>" && mHtml_Size.Count > 1)
                {

                    mHtml_Size.RemoveAt(0);
                }
                if (currStr == "<b>")
                {
                    // The new style ORs bold into the current top, so <b><i> stacks to bold and
                    // italic, and </i> returns to bold only.
                    int fstyle = (int)FontStyle.Bold | mHtml_FontStyle[0];
                    mHtml_FontStyle.Insert(0, fstyle);
                }
                if (currStr == "</b>" && mHtml_FontStyle.Count > 1)
                {

                    mHtml_FontStyle.RemoveAt(0);
                }
                if (currStr == "<i>")
                {
                    int fstyle = (int)FontStyle.Italic | mHtml_FontStyle[0];
                    mHtml_FontStyle.Insert(0, fstyle);
                }
                if (currStr == "</i>" && mHtml_FontStyle.Count > 1)
                {

                    mHtml_FontStyle.RemoveAt(0);
                }
                currStr = string.Empty;
                continue;
            }

            // '<' starts collecting a tag, and every later character joins it until '>', so
            // nothing in between is drawn. An unclosed '<' hides the rest of the text.
            if (ch == '<')
            {
                currStr += ch;
                continue;
            }
            if (currStr.Length > 0)
            {
                currStr += ch;
                continue;
            }
            int currSize = mHtml_Size[0];
            // Rebuilds a FontStyle from the top entry's flags, so both bits together give
            // BoldAndItalic.
            FontStyle currFontStyle = FontStyle.Normal;
            bool isBold = false;
            bool isItalic = false;
            if ((mHtml_FontStyle[0] & (int)FontStyle.Bold) == (int)FontStyle.Bold)
            {
                isBold = true;
            }
            if ((mHtml_FontStyle[0] & (int)FontStyle.Italic) == (int)FontStyle.Italic)
            {
                isItalic = true;
            }
            if (isBold)
            {
                if (isItalic)
                {
                    currFontStyle = FontStyle.BoldAndItalic;
                }
                else
                {
                    currFontStyle = FontStyle.Bold;
                }
            }
            else
            {
                if (isItalic)
                {
                    currFontStyle = FontStyle.Italic;
                }
            }
            // The glyph must be in the font texture at this size and style before its info is
            // read. This request is what can rebuild the texture.
            font.RequestCharactersInTexture(ch + string.Empty, currSize, currFontStyle);
            CharacterInfo info;
            // Without a glyph the character adds no quad and no width, but a '\n' still ends the
            // line further down.
            bool hasGlyph = font.GetCharacterInfo(ch, out info, currSize, currFontStyle);

            // Wraps before a glyph whose advance would pass width. With width 100, currentW 90 and
            // a 15-wide glyph, that glyph starts the next line.
            if (width != 0 && hasGlyph && currentW + info.width > width)
            {
                isNewLine = true;
            }
            // Closes the previous line into mArea, then opens a new one. The line's height is
            // added only when the next line starts, or after the last character.
            if (isNewLine)
            {
                // The widest finished line so far becomes the area width.
                if (mArea.x < currentW)
                {
                    mArea.x = currentW;
                }
                if (currentLine != null)
                {
                    mArea.y += currentLine.maxSize + currentLine.lineSpacing;
                }
                isNewLine = false;
                currentLine = new LineData();
                currentLine.chars = new List<CharData>();
                // A new line starts at the base size, so a line of only smaller tagged text still
                // keeps the base height.
                currentLine.maxSize = size;
                _lines.Add(currentLine);
                currentW = 0f;
            }
            if (hasGlyph)
            {
                CharData cData = new CharData();
                cData.name = ch + string.Empty;
                cData.ch = ch;
                cData.size = currSize;
                Rect sverts = info.vert;
                Rect suvs = info.uv;

                if (isFix)
                {
                    // Uses the base size rather than the tag size, together with the size-1 offset
                    // of "B", to replace the glyph's own y from the font.
                    float offY = size * fixFator;
                    sverts.y = -(offY - Mathf.Abs(mOriginY - sverts.y));
                }

                int currCl = mHtml_Colors[0];
                // Unpacks the top color: 0xFF7F00 gives r 1, g 127/255 and b 0.
                cData.r = (float)((currCl >> 16) & 0xff) / 255;
                cData.g = (float)((currCl >> 8) & 0xff) / 255;
                cData.b = (float)(currCl & 0xff) / 255;

                cData.flipped = info.flipped;
                // info.width is the advance that steps to the next glyph, both for wrapping here
                // and in the quad pass.
                cData.adv = info.width;
                cData.x = sverts.x;
                cData.y = sverts.y;
                cData.width = sverts.width;
                cData.height = sverts.height;
                cData.uvX = suvs.x;
                cData.uvY = suvs.y;
                cData.uvW = suvs.width;
                cData.uvH = suvs.height;
                cData.offsetY = currSize;

                // A larger tagged size raises the line height, which lowers every glyph on that
                // line.
                if (currSize > currentLine.maxSize)
                {
                    currentLine.maxSize = currSize;
                }
                currentW += info.width;
                currentLine.chars.Add(cData);
            }
            // Only marks the break. The next drawn character opens the new line, so a trailing
            // newline adds no empty line.
            if (ch == '\n')
            {
                isNewLine = true;
            }
        }

        // The final line's width and height are counted only here, since no later character
        // triggers the new-line step, also when the text ends in a tag. Empty input leaves mArea
        // at zero and no lines.
        if (currentLine != null)//last line
        {
            if (mArea.x < currentW)
            {
                mArea.x = currentW;
            }
            mArea.y += currentLine.maxSize + currentLine.lineSpacing;
        }



        // A set width overrides the measured width for the pivot and gizmos.
        if (width != 0)
        {
            mArea.x = width;
        }
        // Lines run downward from y 0. Pivot y moves the text up by none, half or all of the
        // height, and pivot x moves it left by none, half or all of the width, so MiddleCenter on
        // a 200 by 64 area gives pivot (-100, 32).
        mPivot = new Vector2();
        if (anchor == TextAnchor.LowerLeft || anchor == TextAnchor.MiddleLeft || anchor == TextAnchor.UpperLeft)
        {
            mPivot.x = 0;
        }
        if (anchor == TextAnchor.LowerCenter || anchor == TextAnchor.MiddleCenter || anchor == TextAnchor.UpperCenter)
        {
            mPivot.x = -mArea.x * 0.5f;
        }
        if (anchor == TextAnchor.LowerRight || anchor == TextAnchor.MiddleRight || anchor == TextAnchor.UpperRight)
        {
            mPivot.x = -mArea.x;
        }
        if (anchor == TextAnchor.UpperLeft || anchor == TextAnchor.UpperCenter || anchor == TextAnchor.UpperRight)
        {
            mPivot.y = 0;
        }
        if (anchor == TextAnchor.MiddleLeft || anchor == TextAnchor.MiddleCenter || anchor == TextAnchor.MiddleRight)
        {
            mPivot.y = mArea.y * 0.5f;
        }
        if (anchor == TextAnchor.LowerLeft || anchor == TextAnchor.LowerCenter || anchor == TextAnchor.LowerRight)
        {
            mPivot.y = mArea.y;
        }

        currentW = 0;
        float offsetY = 0;

        for (int i = 0; i < _lines.Count; i++)
        {
            currentLine = _lines[i];
            for (int j = 0; j < currentLine.chars.Count; j++)
            {
                CharData cData = currentLine.chars[j];
                // Each glyph drops by how far its line's maxSize exceeds the base size. With base
                // 30, a line holding a size-40 glyph moves every glyph on it down 10.
                Vector3 p1 = new Vector3(mPivot.x + currentW + cData.x, mPivot.y + offsetY + cData.y - (currentLine.maxSize - size));
                Vector3 p2 = new Vector3(p1.x + cData.width, p1.y, 0);
                Vector3 p3 = new Vector3(p2.x, p1.y + cData.height, 0);
                Vector3 p4 = new Vector3(p1.x, p3.y, 0);

                Vector2 uv1, uv2, uv3, uv4;

                // Flipped glyphs sit rotated in the font texture, so their UV corners are assigned
                // rotated, and the clip code interpolates on the other UV axis for them.
                if (cData.flipped)
                {
                    uv1 = new Vector2(cData.uvX + cData.uvW, cData.uvY);
                    uv2 = new Vector2(cData.uvX + cData.uvW, cData.uvY + cData.uvH);
                    uv3 = new Vector2(cData.uvX, cData.uvY + cData.uvH);
                    uv4 = new Vector2(cData.uvX, cData.uvY);
                }
                else
                {
                    uv1 = new Vector2(cData.uvX, cData.uvY + cData.uvH);
                    uv2 = new Vector2(cData.uvX + cData.uvW, cData.uvY + cData.uvH);
                    uv3 = new Vector2(cData.uvX + cData.uvW, cData.uvY);
                    uv4 = new Vector2(cData.uvX, cData.uvY);
                }

                bool isClipped = false;
                // The clip tests treat p1 and p2 as the top edge and p3 and p4 as the bottom. A
                // glyph wholly above, below, left or right of clipArea is dropped.
                if (isClipping)
                {
                    if (p4.y>=clipArea.y)
                    {
                        isClipped = true;
                    }
                    if (p1.y <= clipArea.y - clipArea.height)
                    {
                        isClipped = true;
                    }
                    if (p2.x <= clipArea.x)
                    {
                        isClipped = true;
                    }
                    if (p1.x >= clipArea.x + clipArea.width)
                    {
                        isClipped = true;
                    }
                    if (!isClipped)
                    {
                        // Partly outside on the left: the edge moves to the clip line and the UV
                        // moves by the same fraction. With p1.x 0, p2.x 20 and clipArea.x 5, uv1.x
                        // moves a quarter of the way toward uv2.x.
                        if (p1.x < clipArea.x && p2.x > clipArea.x)
                        {

                            if (!cData.flipped)
                            {
                                uv4.x = uv1.x = (clipArea.x - p1.x) / (p2.x - p1.x) * (uv2.x - uv1.x) + uv1.x;
                            }
                            else
                            {
                                uv4.y = uv1.y = (clipArea.x - p1.x) / (p2.x - p1.x) * (uv2.y - uv1.y) + uv1.y;
                            }
                            p1.x = clipArea.x;
                            p4.x = clipArea.x;
                        }
                        // Same trim on the right edge, at clipArea.xMax.
                        if (p1.x < clipArea.xMax && p2.x > clipArea.xMax)
                        {
                            if (!cData.flipped)
                            {
                                uv2.x = uv3.x = (clipArea.xMax - p1.x) / (p2.x - p1.x) * (uv2.x - uv1.x) + uv1.x;
                            }
                            else
                            {
                                uv2.y = uv3.y = (clipArea.xMax - p1.x) / (p2.x - p1.x) * (uv2.y - uv1.y) + uv1.y;
                            }
                            p2.x = clipArea.xMax;
                            p3.x = clipArea.xMax;
                        }
                        // Top crossing: the top edge is cut to clipArea.y, and the UVs move by the
                        // fraction of the glyph height cut away. The next block does the same for
                        // the bottom edge at clipArea.y minus height.
                        if (p1.y > clipArea.y && p4.y < clipArea.y)
                        {
                            if (!cData.flipped)
                            {
                                uv2.y = uv1.y = (clipArea.y - p1.y) / (p4.y - p1.y) * (uv4.y - uv1.y) + uv1.y;
                            }
                            else
                            {
                                uv2.x = uv1.x = (clipArea.y - p1.y) / (p4.y - p1.y) * (uv4.x - uv1.x) + uv1.x;
                            }
                            p1.y = clipArea.y;
                            p2.y = clipArea.y;

                        }
                        if (p1.y > clipArea.y - clipArea.height && p4.y < clipArea.y - clipArea.height)
                        {

                            if (!cData.flipped)
                            {
                                uv3.y = uv4.y = (clipArea.y - clipArea.height - p1.y) / (p4.y - p1.y) * (uv4.y - uv1.y) + uv1.y;
                            }
                            else
                            {
                                uv4.x = uv3.x = (clipArea.y - clipArea.height - p1.y) / (p4.y - p1.y) * (uv4.x - uv1.x) + uv1.x;
                            }
                            p4.y = clipArea.y - clipArea.height;
                            p3.y = clipArea.y - clipArea.height;
                        }
                    }
                }



                if (!isClipped)
                {
                    int vertsCount = vers.Count;

                    vers.Add(p1);
                    vers.Add(p2);
                    vers.Add(p3);
                    vers.Add(p4);

                    Color bc = new Color(cData.r, cData.g, cData.b, 1);

                    colors.Add(bc);
                    colors.Add(bc);
                    colors.Add(bc);
                    colors.Add(bc);

                    uvs.Add(uv1);
                    uvs.Add(uv2);
                    uvs.Add(uv3);
                    uvs.Add(uv4);

                    // Two triangles per quad, (0, 1, 2) and (2, 3, 0), counted from this quad's
                    // first vertex.
                    tris.Add(vertsCount);
                    tris.Add(vertsCount + 1);
                    tris.Add(vertsCount + 2);
                    tris.Add(vertsCount + 2);
                    tris.Add(vertsCount + 3);
                    tris.Add(vertsCount);
                }

                // The advance also applies to dropped glyphs, so clipping never shifts the glyphs
                // after them.
                currentW += cData.adv;
            }

            // The next line starts lower by this line's height.
            offsetY -= currentLine.maxSize + currentLine.lineSpacing;
            currentW = 0;
        }

        // Vertices are set before triangles, since Unity checks triangle indices against the
        // current vertex count.
        mMesh.vertices = vers.ToArray();

        mMesh.uv = uvs.ToArray();
        mMesh.triangles = tris.ToArray();
        mMesh.colors = colors.ToArray();

        mMesh.RecalculateBounds();

        mFilter.sharedMesh = mMesh;

        // The material draws from the font texture as it stands after this pass. Restoring the
        // callback lets a later texture rebuild rerun the layout.
        mMaterial.mainTexture = font.material.mainTexture;
        font.textureRebuildCallback = BuildMesh;
    }

    void GetOriginY(Font font)
    {
        // The probe glyph "B" at size 1 gives the reference offset for isFix. If the font has no
        // "B", mOriginY keeps its previous value, which is 0 at first.
        string _str = "B";
        mFontSize = 1;
        font.RequestCharactersInTexture(_str, mFontSize);
        CharacterInfo info;
        if (font.GetCharacterInfo(_str[0], out info, mFontSize))
        {
            mOriginY = info.vert.y;
        }

    }

    void OnDrawGizmos()
    {
        // A cyan bracket marks the wrap width from the pivot, with 20-unit sides hanging down.
        if (width != 0)
        {
            Gizmos.color = Color.cyan;
            Vector3 p1 = transform.TransformPoint(new Vector2(mPivot.x, mPivot.y));
            Vector3 p2 = transform.TransformPoint(new Vector2(mPivot.x + width, mPivot.y));
            Vector3 p3 = transform.TransformPoint(new Vector2(mPivot.x, mPivot.y - 20));
            Vector3 p4 = transform.TransformPoint(new Vector2(mPivot.x + width, mPivot.y - 20));
            Gizmos.DrawLine(p1, p2);
            Gizmos.DrawLine(p1, p3);
            Gizmos.DrawLine(p2, p4);
        }
        Gizmos.color = Color.cyan;
        // Outline of the measured area, drawn from the pivot downward to match the layout
        // direction.
        Vector3 _p1 = transform.TransformPoint(mPivot);
        Vector3 _p2 = transform.TransformPoint(mPivot + new Vector2(mArea.x, 0));
        Vector3 _p3 = transform.TransformPoint(mPivot + new Vector2(0, -mArea.y));
        Vector3 _p4 = transform.TransformPoint(mPivot + new Vector2(mArea.x, -mArea.y));
        Gizmos.DrawLine(_p1, _p2);
        Gizmos.DrawLine(_p3, _p4);
        Gizmos.DrawLine(_p1, _p3);
        Gizmos.DrawLine(_p2, _p4);

        if (isClipping)
        {
            // Magenta outline of clipArea, from its top edge y down by its height.
            Gizmos.color = Color.magenta;
            Vector3 _p12 = transform.TransformPoint(new Vector3(clipArea.x, clipArea.y, 0));
            Vector3 _p22 = transform.TransformPoint(new Vector3(clipArea.x + clipArea.width, clipArea.y, 0));
            Vector3 _p32 = transform.TransformPoint(new Vector3(clipArea.x, clipArea.y - clipArea.height, 0));
            Vector3 _p42 = transform.TransformPoint(new Vector3(clipArea.x + clipArea.width, clipArea.y - clipArea.height, 0));
            Gizmos.DrawLine(_p12, _p22);
            Gizmos.DrawLine(_p12, _p32);
            Gizmos.DrawLine(_p22, _p42);
            Gizmos.DrawLine(_p32, _p42);
        }
    }
}
