/*
 * Reads the Windows IME candidate list through imm32 and draws it as an IMGUI popup at the
 * composition cursor. DrawIME, called from OnGUI, stores its styles in static fields, caches the
 * window handle, copies the candidates and composition text into static strings, measures the rows
 * through a size cache, then paints during Repaint. TestCandidateWindow lays out fixed sample data
 * instead, for previewing styles.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// 获取ime候选字符串列表
/// </summary>
public class IMEUtility : MonoBehaviour
{

    /// <summary>
    /// Mirrors the Win32 CANDIDATELIST header: six 32-bit fields (24 bytes), then the offset array,
    /// of which only the first entry is marshalled.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    struct CandidateList
    {
        public uint dwSize;
        public uint dwStyle;
        public uint dwCount;
        public uint dwSelection;
        public uint dwPageStart;
        public uint dwPageSize;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
        public uint[] dwOffset;
    }

    /// <summary>
    /// Window handle cached by IFGetActiveWindow and passed to ImmGetContext and ImmReleaseContext;
    /// it is zero until the first lookup.
    /// </summary>
    private static IntPtr hwnd;
    public static string[] candidateList = new string[0];
    public static string candidateString = string.Empty;
    public static string compositionString;

    [DllImport("user32")]
    static extern IntPtr GetActiveWindow();

    [DllImport("imm32.dll")]
    static extern IntPtr ImmGetContext(IntPtr hwnd);

    [DllImport("imm32.dll")]
    static extern bool ImmReleaseContext(IntPtr hwnd, IntPtr hIMC);

    [DllImport("imm32.dll")]
    static extern bool ImmGetOpenStatus(IntPtr hwnd);

    [DllImport("imm32.dll", CharSet = CharSet.Unicode)]
    static extern uint ImmGetCandidateList(IntPtr hIMC, uint deIndex, IntPtr candidateList, uint dwBufLen);

    [DllImport("imm32.dll")]
    public static extern bool ImmGetConversionStatus(IntPtr hIMC, ref int conversion, ref int sentence);

    /// <summary>
    /// Returns true only once a nonzero handle is cached; the call that fetches the handle returns
    /// false, so drawing starts on a later DrawIME call.
    /// </summary>
    public static bool IFGetActiveWindow()
    {
        if (hwnd.ToInt32() != 0) return true;

        hwnd = GetActiveWindow();
        Debug.Log("GetAitiveWindow " + hwnd);
        return false;
    }


    /// <summary>
    /// Copies the IME candidate list into the static strings and returns true only when the list
    /// holds more than one entry.
    /// </summary>
    public static bool IfShowCandidateList()
    {
        IntPtr imeContext = ImmGetContext(hwnd);

        if (!ImmGetOpenStatus(imeContext))
        {
            candidateList = new string[] { };
            candidateString = string.Empty;
            compositionString = string.Empty;
        }

        // A null buffer with zero length asks only for the byte size needed; zero means there is
        // no candidate list.
        uint size = ImmGetCandidateList(imeContext, 0, IntPtr.Zero, 0);

        if (size > 0)
        {
            IntPtr candListPtr = Marshal.AllocHGlobal((int)size);
            size = ImmGetCandidateList(imeContext, 0, candListPtr, size);
            ImmReleaseContext(hwnd, imeContext);

            CandidateList candList = (CandidateList) Marshal.PtrToStructure(candListPtr, typeof (CandidateList));

            if (candList.dwCount > 1)
            {
                candidateList = new string[candList.dwCount];
                candidateString = string.Empty;
                for (int i = 0; i < candList.dwCount; i++)
                {
                    // Offsets start right after the 24-byte header, one 32-bit value per
                    // candidate, and each is measured from the buffer start. For i = 2 the offset
                    // is read at byte 32.
                    int offset = Marshal.ReadInt32(candListPtr, 24 + (4 * i));
                    IntPtr strPtr = (IntPtr) (candListPtr.ToInt64() + offset);
                    string str = Marshal.PtrToStringUni(strPtr);

                    candidateList[i] = str;

                    // candidateString numbers entries from 0, while the drawn popup numbers them
                    // from 1.
                    candidateString += i + "." + str + " ";
                }

                Marshal.FreeHGlobal(candListPtr);
                compositionString = Input.compositionString;
                return true;
            }
            else
            {
                Marshal.FreeHGlobal(candListPtr);
                return false;
            }
        }

        ImmReleaseContext(hwnd, imeContext);
        return false;
    }

    /// <summary>
    /// Draws the popup with GUILayout from fixed sample data at a fixed position, overwriting the
    /// shared candidate and composition strings that DrawIME also reads.
    /// </summary>
    public static void TestCandidateWindow(GUIStyle backgroundStyle, GUIStyle inputStringStyle,
            GUIStyle separateLineStyle, GUIStyle candidateStyle)
    {
        Vector2 compositionCursorPos = Input.compositionCursorPos;

        compositionCursorPos = new Vector2(200, 120);
        compositionString = "SampleComposition";
        candidateList = new string[] {"我的發的發的說法", "的身份的是非得失", "的過分的風格", "二二二五", "得瑟熱熱熱"};

        int count = candidateList.Length;
        float width = 0;
        float height = 0;

        // Slot 0 holds the composition label, slot 1 the separator box, and slots 2 onward the
        // candidates, each including its style's margins.
        Vector2[] sizes = new Vector2[count + 2];

        sizes[0] = GUI.skin.label.CalcSize(new GUIContent(compositionString));
        sizes[0].x += GUI.skin.label.margin.left + GUI.skin.label.margin.right;
        sizes[0].y += GUI.skin.label.margin.top + GUI.skin.label.margin.bottom;

        sizes[1] = GUI.skin.box.CalcSize(new GUIContent());
        sizes[1].x += GUI.skin.box.margin.left + GUI.skin.box.margin.right;
        sizes[1].y += GUI.skin.box.margin.top + GUI.skin.box.margin.bottom;
        for (int i = 0; i < count; i++)
        {
            sizes[2 + i] = GUI.skin.textField.CalcSize(new GUIContent((i + 1) + ". " + candidateList[i]));
            sizes[2 + i].x += GUI.skin.textField.margin.left + GUI.skin.textField.margin.right;
            sizes[2 + i].y += GUI.skin.textField.margin.top + GUI.skin.textField.margin.bottom;
        }

        width = 0;
        height = 0;

        for (int i = 0; i < sizes.Length; i++)
        {
            if (sizes[i].x > width) width = sizes[i].x;
            height += sizes[i].y;
        }

        // Window padding surrounds the rows, but the area itself is drawn with backgroundStyle.
        Rect rect = new Rect(compositionCursorPos.x, compositionCursorPos.y,
            width + GUI.skin.window.padding.left + GUI.skin.window.padding.right,
            height + GUI.skin.window.padding.top + GUI.skin.window.padding.bottom);
        GUILayout.BeginArea(rect, backgroundStyle);
        GUILayout.Label(compositionString, inputStringStyle);
        GUILayout.Label(string.Empty, separateLineStyle);

        for (int i = 0; i < count; i++)
        {
            GUILayout.Label((i + 1) + ". " + candidateList[i], candidateStyle);
        }

        GUILayout.EndArea();
    }

    private static float mLineHeight;
    private static float mLinePadding;
    /// <summary>
    /// Measured sizes keyed by the exact text measured; the whole cache is cleared once it holds
    /// more than 20 entries.
    /// </summary>
    private static Dictionary<string, Vector2> mSizeCache = new Dictionary<string, Vector2>();
    private static float mMaxStringWidth;
    private static GUIStyle mBackgroundStyle;
    private static GUIStyle mInputStringStyle;
    private static GUIStyle mCandidateStyle;

    /// <summary>
    /// Drawing happens only after a handle is cached and the IME reports at least two candidates.
    /// </summary>
    public static void DrawIME(float lineHeight, float linePadding, GUIStyle backgroundStyle, GUIStyle inputStringStyle, GUIStyle separateLineStyle, GUIStyle candidateStyle)
    {
        mInputStringStyle = inputStringStyle;
        mCandidateStyle = candidateStyle;
        mBackgroundStyle = backgroundStyle;
        mLineHeight = lineHeight;
        mLinePadding = linePadding;
        if (IFGetActiveWindow())
        {
            if (IfShowCandidateList())
            {
                CalSize();
                DrawCandidateWindowGUI();
            }
        }
    }

    /// <summary>
    /// Measures the composition string and each numbered candidate with mCandidateStyle, reusing
    /// cached sizes, and keeps the largest width.
    /// </summary>
    private static void CalSize()
    {
        mMaxStringWidth = 0;
        GUIContent content = new GUIContent();

        int count = candidateList.Length;
        if (mSizeCache.Count > 20) mSizeCache.Clear();

        if (!mSizeCache.ContainsKey(compositionString))
        {
            content.text = compositionString;
            mSizeCache.Add(compositionString, mCandidateStyle.CalcSize(content));
        }
        if (mMaxStringWidth < mSizeCache[compositionString].x) mMaxStringWidth = mSizeCache[compositionString].x;
        for (int i = 0; i < count; i++)
        {
            string str = candidateList[i];
            str = (i + 1) + ". " + str;

            if (!mSizeCache.ContainsKey(str))
            {
                content.text = str;
                mSizeCache.Add(str, mCandidateStyle.CalcSize(content));
            }

            Vector2 size = mSizeCache[str];

            if (mMaxStringWidth < size.x) mMaxStringWidth = size.x;
        }
    }

    public static void DrawCandidateWindowGUI()
    {
        Vector2 compositionCursorPos = Input.compositionCursorPos;
        int count = candidateList.Length;
        // Drawing happens only during Repaint, so the background button is painted but never
        // handles a click.
        if (Event.current.type == EventType.Repaint)
        {
            // Height holds count + 1 lines and count + 2 paddings inside the border. With 5
            // candidates, lineHeight 16 and padding 10, that is 16 * 6 + 10 * 7 = 166, plus the
            // top and bottom borders.
            Rect rect = new Rect(
                compositionCursorPos.x,
                compositionCursorPos.y,
                mMaxStringWidth + mBackgroundStyle.border.left + mBackgroundStyle.border.right,
                mLineHeight * (count + 1) + mLinePadding * (count + 2) + mBackgroundStyle.border.top + mBackgroundStyle.border.bottom
                );

            GUI.Button(rect, string.Empty, mBackgroundStyle);

            GUI.Box(new Rect(
                rect.x + mBackgroundStyle.border.left,
                rect.y + mBackgroundStyle.border.top + mLinePadding,
                mMaxStringWidth,
                mLineHeight),
                compositionString, mInputStringStyle);

            for (int i = 0; i < count; i++)
            {
                string str = candidateList[i];
                str = (i + 1) + ". " + str;

                // With those numbers, row 0 sits at border top + 16 + 20 = 36: the composition
                // line ends at 26, and one padding follows it.
                GUI.Box(new Rect(
                    rect.x + mBackgroundStyle.border.left,
                    rect.y + mBackgroundStyle.border.top + mLineHeight * (i + 1) + (i + 2) * mLinePadding,
                    mMaxStringWidth,
                    mLineHeight),
                    str, mCandidateStyle);
            }
        }
    }
}
