// Stand-in for NGUI 2.x's UIAnchor on its default side, the centre: each frame while enabled it
// puts its object at the centre of the view of the camera that draws its layer (the UI camera),
// shifted by relativeOffset (a fraction of the screen size). The scene places every anchored
// object there, so an offset of zero leaves it where it was placed.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
    public Vector2 relativeOffset = Vector2.zero;

    Camera mCamera;

    void Start()
    {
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
        Rect rect = mCamera.pixelRect;
        Vector3 screen = mCamera.WorldToScreenPoint(t.position);
        screen.x = rect.x + rect.width * (0.5f + relativeOffset.x);
        screen.y = rect.y + rect.height * (0.5f + relativeOffset.y);
        t.position = mCamera.ScreenToWorldPoint(screen);
    }
}
