// Stand-in for Unity's GUI, GUILayout, GUIStyle, GUISkin, GUIContent, RectOffset and Event: draws nothing, buttons are never pressed.
namespace UnityEngine
{
    public enum EventType
    {
        /// <summary>
        /// Only Repaint is declared, so Event.current.type can report nothing else; Unity's
        /// EventType has many more values, such as MouseDown and KeyDown.
        /// </summary>
        Repaint = 7
    }

    // OnGUI runs once a frame here, as the repaint.
    public sealed class Event
    {
        static readonly Event s_current = new Event();

        public EventType type = EventType.Repaint;

        public static Event current
        {
            get { return s_current; }
        }
    }

    public sealed class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;

        public RectOffset()
        {
        }

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }

        public int horizontal
        {
            get { return left + right; }
        }

        public int vertical
        {
            get { return top + bottom; }
        }
    }

    public class GUIContent
    {
        public string text;

        public GUIContent()
            : this(string.Empty)
        {
        }

        public GUIContent(string text)
        {
            this.text = text;
        }
    }

    public class GUIStyle
    {
        const int DefaultFontSize = 12;

        public int fontSize;
        public RectOffset margin = new RectOffset(4, 4, 4, 4);
        public RectOffset padding = new RectOffset(2, 2, 2, 2);
        public RectOffset border = new RectOffset();

        // One line of text with the padding: half a font size per Latin character, a full one for wider scripts.
        public Vector2 CalcSize(GUIContent content)
        {
            int size = fontSize > 0 ? fontSize : DefaultFontSize;
            float width = 0f;
            foreach (char ch in content.text ?? string.Empty)
            {
                width += ch < 0x2E80 ? size * 0.5f : size;
            }
            return new Vector2(width + padding.horizontal, size + 4 + padding.vertical);
        }
    }

    public sealed class GUISkin : Object
    {
        public GUIStyle box = new GUIStyle();
        public GUIStyle button = new GUIStyle();
        public GUIStyle label = new GUIStyle();
        public GUIStyle textField = new GUIStyle();
        public GUIStyle window = new GUIStyle { padding = new RectOffset(8, 8, 18, 8) };
    }

    public sealed class GUILayoutOption
    {
    }

    public static class GUI
    {
        static GUISkin s_skin;

        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static Color color = Color.white;

        public static GUISkin skin
        {
            get
            {
                if (s_skin == null)
                {
                    s_skin = new GUISkin();
                    s_skin.name = "GameSkin";
                }
                return s_skin;
            }
            set { s_skin = value; }
        }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            return false;
        }

        public static void Box(Rect position, string text, GUIStyle style)
        {
        }

        public static string TextField(Rect position, string text, GUIStyle style)
        {
            return Edit(text);
        }

        // Host side: text typed on the keyboard; the next text field drawn has the focus and
        // takes it ('\b' deletes a character).
        static string s_typed = string.Empty;

        public static void Type(string text)
        {
            s_typed += text;
        }

        internal static string Edit(string text)
        {
            foreach (char c in s_typed)
            {
                text = c != '\b' ? text + c : text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
            }
            s_typed = string.Empty;
            return text;
        }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width)
        {
            // The width is dropped and the option carries nothing, unlike Unity, whose option
            // passes the width on to layout.
            return new GUILayoutOption();
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
        }

        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
        {
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return false;
        }

        public static string TextField(string text, params GUILayoutOption[] options)
        {
            return GUI.Edit(text);
        }

        public static void Space(float pixels)
        {
        }

        public static void BeginArea(Rect screenRect, GUIStyle style)
        {
        }

        public static void EndArea()
        {
        }
    }
}
