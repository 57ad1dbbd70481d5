// Stand-in for NGUI 2.x's UISprite: a widget showing one sprite of an atlas, by name. Nothing is
// drawn. offset and localScale are local additions of this project's NGUI.
using UnityEngine;

public class UISprite : UIWidget
{
    [SerializeField]
    UIAtlas mAtlas;
    [SerializeField]
    string mSpriteName;
    [SerializeField]
    Vector2 mOffset;

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set
        {
            mAtlas = value;
            MarkAsChanged();
        }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set
        {
            mSpriteName = value;
            MarkAsChanged();
        }
    }

    // Local addition: where the sprite is drawn relative to the widget.
    public Vector2 offset
    {
        get { return mOffset; }
        set
        {
            mOffset = value;
            MarkAsChanged();
        }
    }

    // Local addition: the widget's scale, that of its transform.
    public Vector3 localScale
    {
        get { return cachedTransform.localScale; }
        set { cachedTransform.localScale = value; }
    }

    // A widget's size is its scale: pixel perfect makes it the sprite's size in the atlas.
    public override void MakePixelPerfect()
    {
        UIAtlas.Sprite sp = mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
        if (sp == null)
        {
            return;
        }
        Vector3 scale = cachedTransform.localScale;
        scale.x = Mathf.RoundToInt(sp.outer.width);
        scale.y = Mathf.RoundToInt(sp.outer.height);
        cachedTransform.localScale = scale;
    }

    // Local addition of this project's NGUI: puts the sprite at a world position at once.
    // MapSelectUI eases its carousel angle itself and places every sprite each frame.
    public void MoveTo(Vector3 position)
    {
        cachedTransform.position = position;
    }
}
