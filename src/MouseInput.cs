/*
 * Each frame raycasts from the UI camera through the mouse, limited to the layers that camera
 * renders.
 */
using UnityEngine;

public class MouseInput : MonoBehaviour {

    void Start()
    {

    }

	void Update () {

        Camera cam = RuntimeGame.inst.UICamera;
        Ray ray = cam.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, float.MaxValue, cam.cullingMask))
        {

        }
		
	}
}
