// Stand-in for NGUI 2.x's UIAnchor: each frame while enabled it keeps its object where the scene
// placed it, shifted by relativeOffset (a fraction of the screen size) as seen through the camera
// that draws its layer (the UI camera).
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
    public Vector2 relativeOffset = Vector2.zero;

    Camera mCamera;
    Vector3 mPlaced;

    void Start()
    {
        mPlaced = transform.localPosition;
        foreach (Camera cam in Object.FindObjectsOfType(typeof(Camera)))
        {
            if ((cam.cullingMask & (1 << gameObject.layer)) != 0)
            {
                mCamera = cam;
                break;
            }
        }
    }

    void Update()
    {
        if (mCamera == null)
        {
            return;
        }
        Transform t = transform;
        Vector3 placed = t.parent != null ? t.parent.TransformPoint(mPlaced) : mPlaced;
        Vector3 screen = mCamera.WorldToScreenPoint(placed);
        Rect rect = mCamera.pixelRect;
        screen.x += relativeOffset.x * rect.width;
        screen.y += relativeOffset.y * rect.height;
        t.position = mCamera.ScreenToWorldPoint(screen);
    }
}
