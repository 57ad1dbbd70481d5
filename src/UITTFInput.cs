using UnityEngine;

/// <summary>
/// A text input shown on a UITTFLabel. It sits on an object with a collider; clicking it makes it
/// UICamera.selectedObject, and while selected it takes the typed text NGUI sends as
/// OnInput(string) ('\b' deletes the last character) and shows caratChar after the text on the
/// label. The label holds the text, so text written to label.text (e.g. a default name) is what
/// typing continues from.
/// </summary>
public class UITTFInput : MonoBehaviour
{
    /// <summary>
    /// The label the text is shown on; the one on this object or its children when not set.
    /// </summary>
    public UITTFLabel label;

    /// <summary>
    /// The caret, appended to the label's text while the input is selected.
    /// </summary>
    public string caratChar = "|";

    string mText = string.Empty;
    bool mIsShowCarat;

    public bool selected
    {
        get { return UICamera.selectedObject == gameObject; }
    }

    /// <summary>
    /// The typed text, without the caret.
    /// </summary>
    public string text
    {
        get
        {
            if (label == null)
            {
                return mText;
            }
            string t = label.text;
            if (mIsShowCarat && !string.IsNullOrEmpty(caratChar) && t.EndsWith(caratChar))
            {
                t = t.Substring(0, t.Length - caratChar.Length);
            }
            return t;
        }
        set
        {
            mText = value ?? string.Empty;
            UpdateLabel();
        }
    }

    void Awake()
    {
        if (label == null)
        {
            label = GetComponent<UITTFLabel>();
        }
        if (label == null)
        {
            label = GetComponentInChildren<UITTFLabel>();
        }
    }

    void Update()
    {
        if (label == null)
        {
            return;
        }
        // The caret follows the selection, and comes back when the label's text was replaced
        // from outside while selected.
        bool isSelected = selected;
        if (isSelected != mIsShowCarat || (isSelected && !label.text.EndsWith(caratChar)))
        {
            mText = text;
            UpdateLabel();
        }
    }

    /// <summary>
    /// Typed text from NGUI, delivered to the selected object.
    /// </summary>
    void OnInput(string input)
    {
        if (!selected || string.IsNullOrEmpty(input))
        {
            return;
        }
        string t = text;
        for (int i = 0; i < input.Length; i++)
        {
            char c = input[i];
            if (c == '\b')
            {
                if (t.Length > 0)
                {
                    t = t.Substring(0, t.Length - 1);
                }
            }
            else if (!char.IsControl(c))
            {
                t += c;
            }
        }
        text = t;
    }

    void UpdateLabel()
    {
        mIsShowCarat = selected;
        if (label != null)
        {
            label.text = mIsShowCarat ? mText + caratChar : mText;
        }
    }
}
