// Stand-in for NGUI 2.x's UIPanel: the group its child widgets are drawn in, with a clipping
// rectangle (centre x, y, width, height). Nothing is drawn.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public Vector4 clipRange;

    Transform mTrans;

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
}
