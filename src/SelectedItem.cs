/*
 * Shows a selected object through the child camera "ObjectCamera" inside a given screen rectangle;
 * ExecuteInEditMode lets Start run outside play mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SelectedItem : MonoBehaviour
{
    private bool isShow = false;
    new private Camera camera;
    private Rect position;
    private Transform target;

    void Start()
    {
        camera = transform.FindChild("ObjectCamera").camera;
    }

    void Update()
    {

    }

    void OnGUI()
    {

    }

    /// <summary>
    /// camera is assigned here and in Start, from the child named "ObjectCamera"; Show and Hide
    /// dereference it.
    /// </summary>
    void OnDrawGizmos()
    {
        camera = transform.FindChild("ObjectCamera").camera;
    }

    public void Show(Rect screen)
    {
        isShow = true;

        // Flips y and normalises, turning a screen rectangle into a viewport rectangle: on an
        // 800x600 screen, x 100, y 100, width 200, height 150 gives (0.125, 0.583, 0.25, 0.25).
        float yMax = (Screen.height - screen.yMax) / Screen.height;
        float height = screen.height / Screen.height;
        float x = screen.xMin / Screen.width;
        float width = screen.width / Screen.width;
        camera.enabled = true;
        camera.rect = new Rect(x, yMax, width, height);
        if (target)
        {
            target.renderer.enabled = true;
        }
    }

    public void Hide()
    {
        isShow = false;
        camera.enabled = false;
        if (target)
        {
            target.renderer.enabled = false;
        }
    }

    public void ActiveMesh(string name, LayerMask layer)
    {
    }

    public static void HideAllMesh()
    {
    }
}
