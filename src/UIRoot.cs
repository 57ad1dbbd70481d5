/*
 * Scales its transform uniformly each frame so that the target pixel height spans two units, and
 * Start turns off any UIOrthoCamera found in its children.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/Root")]
[ExecuteInEditMode]
public class UIRoot : MonoBehaviour
{
	public bool automatic = true;
	public int manualHeight = 800;
	public int width;
	public float aspect;
	Transform mTrans;

	void Start ()
	{
        mTrans = transform;

        UIOrthoCamera uic = GetComponentInChildren<UIOrthoCamera>();
        if (uic != null)
        {
            Debug.LogWarning("UIRoot should not be active at the same time as UIOrthoCamera. Disabling UIOrthoCamera.", uic);
            Camera cam = uic.gameObject.GetComponent<Camera>();
            uic.enabled = false;
            if (cam != null) 
                cam.orthographicSize = 1f;
        }
	}

	/// <summary>
	/// UI scale should never go negative.
	/// </summary>

	void Update ()
    {
        // Clamped to at least 2 so the scale stays finite; in automatic mode it follows
        // Screen.height.
        manualHeight = Mathf.Max(2, (automatic) ? Screen.height : manualHeight);
        aspect = (float)width / (float)manualHeight;

        aspect = (float)Screen.width/(float)Screen.height;

        // On a 1920x1080 screen in automatic mode this gives 1080, 1920, and a scale of 2/1080.
        width = (int)(manualHeight * aspect);

        float size = 2f / manualHeight;
        Vector3 scale = mTrans.localScale;

        // The scale is assigned only when a component differs beyond float tolerance.
        if (!Mathf.Approximately(scale.x, size) || !Mathf.Approximately(scale.y, size) || !Mathf.Approximately(scale.z, size))
        {
            mTrans.localScale = new Vector3(size, size, size);
        }
	}
}
