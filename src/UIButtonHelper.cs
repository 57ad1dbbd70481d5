/*
 * Mouse hover feedback. In sprite mode, the object's own UISprite switches between the over and
 * out names when they are set. The optional textSprite switches between its name containing 文字 and
 * the same name with 白色 inserted before it. MakePixelPerfect resizes after every switch.
 */
using UnityEngine;

public class UIButtonHelper : MonoBehaviour
{
	public bool isSpriteMode;
    public string overSpriteName;
    public string outSpriteName;

    public UISprite textSprite;

    void OnMouseOver()
    {
        if (isSpriteMode && !string.IsNullOrEmpty(overSpriteName))
        {
            GetComponent<UISprite>().spriteName = overSpriteName;
            GetComponent<UISprite>().MakePixelPerfect();
        }
        if (textSprite)
        {
            // The Contains guard stops repeated over calls from inserting the word twice. Replace
            // changes every occurrence in the name.
            if (!textSprite.spriteName.Contains("白色文字"))
            {
                textSprite.spriteName = textSprite.spriteName.Replace("文字", "白色文字");
            }
            textSprite.MakePixelPerfect();
        }
    }

    void OnMouseOut()
    {
        if (isSpriteMode && !string.IsNullOrEmpty(outSpriteName))
        {
            GetComponent<UISprite>().spriteName = outSpriteName;
            GetComponent<UISprite>().MakePixelPerfect();
        }
        if (textSprite)
        {
            if (textSprite.spriteName.Contains("白色文字"))
            {
                textSprite.spriteName = textSprite.spriteName.Replace("白色文字", "文字");
            }
            textSprite.MakePixelPerfect();
        }
    }

}
