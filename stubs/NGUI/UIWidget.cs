// Stand-in for NGUI 2.x's UIWidget: the base of the UI pieces (sprites, labels, textures). Nothing
// is drawn; it holds colour, depth and the project's local addition pixelSize.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    [SerializeField]
    Color mColor = Color.white;
    [SerializeField]
    int mDepth;
    [SerializeField]
    Vector3 mPixelSize = Vector3.one;

    Transform mTrans;

    public Color color
    {
        get { return mColor; }
        set
        {
            mColor = value;
            MarkAsChanged();
        }
    }

    public float alpha
    {
        get { return mColor.a; }
        set
        {
            Color c = mColor;
            c.a = value;
            color = c;
        }
    }

    public int depth
    {
        get { return mDepth; }
        set
        {
            mDepth = value;
            MarkAsChanged();
        }
    }

    // Local addition of this project's NGUI.
    public Vector3 pixelSize
    {
        get { return mPixelSize; }
        set
        {
            mPixelSize = value;
            MarkAsChanged();
        }
    }

    public Transform cachedTransform
    {
        get
        {
            if (mTrans == null)
            {
                mTrans = transform;
            }
            return mTrans;
        }
    }

    // NGUI rebuilds the geometry after a change; here there is nothing to rebuild.
    public virtual void MarkAsChanged()
    {
    }

    public virtual void MakePixelPerfect()
    {
    }
}
