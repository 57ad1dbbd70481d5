/*
 * Each Update and gizmo draw, even in edit mode, turns the object to face opposite the main
 * camera's forward, sharing the camera's up.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BillBoardTexture : MonoBehaviour {
	void Start () {
	
	}
	void Update ()
	{
		UpdateBillBoard();
	}

    void UpdateBillBoard()
    {
		Camera camera = RuntimeGame.inst.mainCamera;
		Vector3 v = -camera.transform.TransformDirection(new Vector3(0, 0, 1));
		transform.LookAt(transform.position + v, camera.transform.up);
    }
	void OnDrawGizmos()
	{
		UpdateBillBoard();
	}
}
