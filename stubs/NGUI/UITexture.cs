// Stand-in for NGUI 2.x's UITexture: a widget showing the texture of its material. Nothing is drawn.
using UnityEngine;

public class UITexture : UIWidget
{
    [SerializeField]
    Material mMaterial;

    public Material material
    {
        get { return mMaterial; }
        set
        {
            mMaterial = value;
            MarkAsChanged();
        }
    }
}
