// Stand-in for Unity's Font, CharacterInfo, FontStyle, TextAnchor and TextMesh: they draw nothing; glyph metrics come from the size.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldAndItalic = 3
    }

    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8
    }

    public struct CharacterInfo
    {
        public int index;
        public int size;
        public FontStyle style;
        // Placement in the font texture, and of the glyph quad relative to the pen (y up, height negative).
        public Rect uv;
        public Rect vert;
        // Advance of the pen.
        public float width;
        public bool flipped;
    }

    public sealed class Font : Object
    {
        public delegate void FontTextureRebuildCallback();

        const int DefaultSize = 16;
        readonly List<CharacterInfo> m_requested = new List<CharacterInfo>();

        public Material material;
        public FontTextureRebuildCallback textureRebuildCallback;

        public Font(string name)
        {
            this.name = name;
            material = new Material(Shader.Find("GUI/Text Shader"));
            material.mainTexture = new Texture2D(256, 256);
        }

        // The glyphs asked for so far.
        public CharacterInfo[] characterInfo
        {
            get { return m_requested.ToArray(); }
        }

        public void RequestCharactersInTexture(string characters)
        {
            RequestCharactersInTexture(characters, 0, FontStyle.Normal);
        }

        public void RequestCharactersInTexture(string characters, int size)
        {
            RequestCharactersInTexture(characters, size, FontStyle.Normal);
        }

        public void RequestCharactersInTexture(string characters, int size, FontStyle style)
        {
            if (characters == null)
            {
                return;
            }
            foreach (char ch in characters)
            {
                CharacterInfo info = Glyph(ch, size, style);
                if (!m_requested.Exists(i => i.index == info.index && i.size == info.size && i.style == info.style))
                {
                    m_requested.Add(info);
                }
            }
        }

        public bool GetCharacterInfo(char ch, out CharacterInfo info)
        {
            return GetCharacterInfo(ch, out info, 0, FontStyle.Normal);
        }

        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size)
        {
            return GetCharacterInfo(ch, out info, size, FontStyle.Normal);
        }

        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
        {
            info = Glyph(ch, size, style);
            // Always true here, even for a character never requested, while Unity returns false
            // when the character is not in the font texture.
            return true;
        }

        static CharacterInfo Glyph(char ch, int size, FontStyle style)
        {
            int s = size > 0 ? size : DefaultSize;
            // Made-up metrics in place of Unity's rendered glyphs: size 0 means 16, a character
            // below U+2E80 gets half width (8) and any other gets full width (16), and uv stays
            // empty.
            float w = ch < 0x2E80 ? Mathf.CeilToInt(s * 0.5f) : s;
            CharacterInfo info = new CharacterInfo();
            info.index = ch;
            info.size = size;
            info.style = style;
            info.width = w;
            info.vert = new Rect(0f, s * 0.8f, w, -s);
            info.uv = new Rect(0f, 0f, 0f, 0f);
            return info;
        }
    }

    public sealed class TextMesh : Component
    {
        public string text = string.Empty;
        public int fontSize;
        public float characterSize = 1f;
        public TextAnchor anchor;
    }
}
