/*
 * Draws two full-width text fields with the live IME popup in play mode, and a styled sample popup
 * outside play mode, since it also runs in the editor.
 */
using UnityEngine;

/// <summary>
/// 测试中文输入
/// </summary>
[ExecuteInEditMode]
public class TestIMEUtility : MonoBehaviour
{
    public GUISkin skin;
    private string data = string.Empty;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnGUI()
    {
        if (Application.isPlaying)
        {
            data = GUILayout.TextField(data, GUILayout.Width(Screen.width));
            GUILayout.Space(Screen.height - 60);
            data = GUILayout.TextField(data, GUILayout.Width(Screen.width));
            // Line height 16 and padding 10; the skin's window, label, box and button styles serve
            // as background, composition, separator and candidate styles.
            IMEUtility.DrawIME(16, 10, skin.window, skin.label, skin.box, skin.button);
        }
        else
        {
            GUI.skin = skin;
            //绘制ime弹出框
            IMEUtility.TestCandidateWindow(
               skin.window,
                skin.label,
               skin.box,
                skin.button);
        }
    }
}
