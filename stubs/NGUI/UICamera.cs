// Stand-in for NGUI 2.x's UICamera: delivers the mouse to the object under it. Each frame it casts a
// ray from Input.mousePosition through the event cameras (highest depth first) against colliders on
// their layers, and sends OnHover(bool), OnPress(bool), OnClick() and OnSelect(bool) to the objects
// hit. The host side (player, tests) calls Click and Type.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    static GameObject s_selected;
    static GameObject s_hovered;
    static GameObject s_pressed;

    public LayerMask eventReceiverMask = -1;

    Camera mCam;

    public Camera cachedCamera
    {
        get
        {
            if (mCam == null)
            {
                mCam = GetComponent<Camera>();
            }
            return mCam;
        }
    }

    // The camera of the first event camera.
    public static Camera mainCamera
    {
        get
        {
            List<UICamera> all = EventCameras();
            return all.Count > 0 ? all[0].cachedCamera : null;
        }
    }

    // The object that receives typed text; it gets OnSelect(false) when it loses the selection and
    // the new one OnSelect(true).
    public static GameObject selectedObject
    {
        get { return s_selected; }
        set
        {
            if (s_selected == value)
            {
                return;
            }
            GameObject old = s_selected;
            s_selected = value;
            if (old != null)
            {
                old.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
            }
            if (value != null)
            {
                value.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    // Enabled UICameras on active objects that have an enabled camera, highest camera depth first.
    static List<UICamera> EventCameras()
    {
        List<UICamera> list = new List<UICamera>();
        foreach (UICamera uc in Object.FindObjectsOfType(typeof(UICamera)))
        {
            if (uc.enabled && uc.cachedCamera != null && uc.cachedCamera.enabled)
            {
                list.Add(uc);
            }
        }
        list.Sort((a, b) => b.cachedCamera.depth.CompareTo(a.cachedCamera.depth));
        return list;
    }

    // The object whose collider a click at this screen point reaches, or null. Among colliders at
    // the same distance, prefer wins.
    static GameObject Raycast(Vector3 screenPos, GameObject prefer)
    {
        foreach (UICamera uc in EventCameras())
        {
            Camera cam = uc.cachedCamera;
            Rect r = cam.pixelRect;
            if (screenPos.x < r.x || screenPos.y < r.y || screenPos.x > r.x + r.width || screenPos.y > r.y + r.height)
            {
                continue;
            }
            Ray ray = cam.ScreenPointToRay(screenPos);
            int mask = cam.cullingMask & uc.eventReceiverMask;
            RaycastHit[] hits = Physics.RaycastAll(ray, cam.farClipPlane - cam.nearClipPlane, mask);
            if (hits.Length == 0)
            {
                continue;
            }
            foreach (RaycastHit hit in hits)
            {
                if (hit.distance > hits[0].distance + 0.0001f)
                {
                    break;
                }
                if (hit.gameObject == prefer)
                {
                    return prefer;
                }
            }
            return hits[0].gameObject;
        }
        return null;
    }

    // Where the centre of the object's collider is on the screen, through the first event camera
    // that sees its layer.
    static bool ScreenPoint(GameObject go, out Vector3 screenPos)
    {
        foreach (UICamera uc in EventCameras())
        {
            Camera cam = uc.cachedCamera;
            if ((cam.cullingMask & uc.eventReceiverMask & (1 << go.layer)) != 0)
            {
                screenPos = cam.WorldToScreenPoint(go.collider.bounds.center);
                screenPos.z = 0f;
                return true;
            }
        }
        screenPos = Vector3.zero;
        return false;
    }

    static void Send(GameObject go, string message, object arg)
    {
        if (go != null)
        {
            go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }

    static void SetHovered(GameObject go)
    {
        if (s_hovered == go)
        {
            return;
        }
        GameObject old = s_hovered;
        s_hovered = go;
        Send(old, "OnHover", false);
        Send(go, "OnHover", true);
    }

    // Host side: a left click on the object, as the mouse would make it. The object needs an
    // enabled collider on an active object. When event cameras see it, the mouse moves to the centre
    // of its collider and the click goes to what a ray there hits first (a collider in front takes
    // it). That object is hovered, selected, pressed, released and clicked; it is returned, or null
    // when the click reaches nothing.
    public static GameObject Click(GameObject go)
    {
        if (go == null || !go.activeInHierarchy || go.collider == null || !go.collider.enabled)
        {
            return null;
        }
        Vector3 screenPos;
        if (ScreenPoint(go, out screenPos))
        {
            Input.mousePosition = screenPos;
            GameObject hit = Raycast(screenPos, go);
            if (hit != null)
            {
                go = hit;
            }
        }
        SetHovered(go);
        selectedObject = go;
        Send(go, "OnPress", true);
        Send(go, "OnPress", false);
        Send(go, "OnClick", null);
        return go;
    }

    // Host side: typed text goes to the selected object as OnInput(text); false when none is selected.
    public static bool Type(string text)
    {
        if (s_selected == null)
        {
            return false;
        }
        Send(s_selected, "OnInput", text);
        return true;
    }

    // The first event camera processes the mouse for all of them: hover follows the mouse while no
    // button is held; a press selects and presses the object under it; the release releases it, and
    // clicks it when the mouse is still over it.
    void Update()
    {
        List<UICamera> all = EventCameras();
        if (all.Count == 0 || all[0] != this)
        {
            return;
        }
        GameObject hit = Raycast(Input.mousePosition, null);
        if (!Input.GetMouseButton(0) && !Input.GetMouseButtonUp(0))
        {
            SetHovered(hit);
        }
        if (Input.GetMouseButtonDown(0))
        {
            SetHovered(hit);
            s_pressed = hit;
            selectedObject = hit;
            Send(hit, "OnPress", true);
        }
        if (Input.GetMouseButtonUp(0))
        {
            GameObject pressed = s_pressed;
            s_pressed = null;
            Send(pressed, "OnPress", false);
            if (pressed != null && pressed == hit)
            {
                Send(pressed, "OnClick", null);
            }
            SetHovered(hit);
        }
    }
}
