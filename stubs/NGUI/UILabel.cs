// Stand-in for NGUI 2.x's UILabel: a widget holding text. Nothing is drawn; colour codes such as
// [3f1b02] stay in the text.
using UnityEngine;

public class UILabel : UIWidget
{
    [SerializeField]
    string mText = string.Empty;

    public string text
    {
        get { return mText; }
        set
        {
            mText = value;
            MarkAsChanged();
        }
    }
}
