/*
 * In play mode, pans the camera when the mouse sits near a screen edge, while no menu is open or
 * the open menu is a SelectMenuUI. Each frame it maps the store's volume collider bounds into the
 * parent's local space and moves a target localPosition. It clamps the target so the camera's
 * half-extents stay inside those bounds, then eases the real position toward it.
 */
using UnityEngine;

public class PanCameraController : MonoBehaviour
{
	private static PanCameraController mIn;
	
	public PanCameraController()
	{
		mIn = this;
	}
	
	public static PanCameraController IN { get { return mIn; } }
	
	public Vector2 sensitivity;
    public float panArea = 50f;
    public float lerpSpeed = 5f;
    private Vector3[] boundPosition;
    public Vector3 localPosition;

    private void Start()
    {
        boundPosition = new Vector3[4];
        // Start overwrites any inspector value of localPosition with (0, 0, -50).
        localPosition = new Vector3(0, 0, -50);

        camera.backgroundColor = Color.white;
    }

    private void Update()
    {
        PlayerStore store = RuntimeGame.inst.player.store;
        if (!store || store.volumeCollider == null)
        {
            return;
        }
        Vector3 mousePosition = Input.mousePosition;
        if (!Application.isPlaying)
        {
            return;
        }
        BoxCollider boundCollider = store.volumeCollider;
		
		// Corners of the collider bounds in the parent's local space. The clamps below read y from
		// entries 0 and 1 and x from entries 2 and 3.
		boundPosition[0] = transform.parent.InverseTransformPoint(new Vector3(boundCollider.bounds.max.x, 0, boundCollider.bounds.min.z));
        boundPosition[1] = transform.parent.InverseTransformPoint(new Vector3(boundCollider.bounds.min.x, 0, boundCollider.bounds.max.z));
        boundPosition[2] = transform.parent.InverseTransformPoint(boundCollider.bounds.max);
        boundPosition[3] = transform.parent.InverseTransformPoint(boundCollider.bounds.min);
        bool allow = true;
		if (RuntimeGame.inst.activeMenuUI != null)
		{
			allow = false;
			if (RuntimeGame.inst.activeMenuUI is SelectMenuUI)
				allow = true;
		}
        if (allow)
        {
            // Edge zones are panArea pixels wide. At sensitivity.x 10 and a 0.02 s frame, the
            // target moves 0.2 units per frame.
            if (mousePosition.x < panArea)
                localPosition += new Vector3(-1, 0, 0) * sensitivity.x * Timer.appDeltaTime;
            if (mousePosition.x > Screen.width - panArea)
                localPosition += new Vector3(1, 0, 0) * sensitivity.x * Timer.appDeltaTime;
            if (mousePosition.y < panArea)
                localPosition += new Vector3(0, -1, 0) * sensitivity.y * Timer.appDeltaTime;
            if (mousePosition.y > Screen.height - panArea)
                localPosition += new Vector3(0, 1, 0) * sensitivity.y * Timer.appDeltaTime;
			
			// Half the view size: with orthographicSize 5 and aspect 1.6 this is (8, 5), so a
			// boundPosition[0].y of 20 caps the target y at 15. If the view exceeds the bounds,
			// the later clamp on each axis wins.
			Vector3 screenSize = new Vector3(camera.orthographicSize * camera.aspect, camera.orthographicSize, 0);
			if (localPosition.y + screenSize.y > boundPosition[0].y)
				localPosition.y = boundPosition[0].y - screenSize.y;
			if (localPosition.y - screenSize.y < boundPosition[1].y)
				localPosition.y = boundPosition[1].y + screenSize.y;
			if (localPosition.x - screenSize.x < boundPosition[2].x)
				localPosition.x = boundPosition[2].x + screenSize.x;
			if (localPosition.x + screenSize.x > boundPosition[3].x)
				localPosition.x = boundPosition[3].x - screenSize.x;
        }

        // Moves a lerpSpeed * deltaTime fraction of the way each frame. Pressing F skips the
        // easing and jumps straight to the target.
        transform.localPosition = Vector3.Lerp(transform.localPosition, localPosition, lerpSpeed * Timer.appDeltaTime);
		if (Input.GetKeyDown(KeyCode.F))
		{
			transform.localPosition = localPosition;
		}
    }
}
