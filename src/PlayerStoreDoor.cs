/*
 * Each frame, checks every client of the player's store against this door's collider bounds,
 * ignoring height. A client inside the bounds goes on the RobotIsOpenDoor layer while it faces
 * roughly along the door's forward direction, and on the Robot layer otherwise. Clients outside
 * the bounds keep whatever layer they have. The public bounds field is used only for gizmo
 * drawing.
 */
using UnityEngine;
using SettlersEngine;

public class PlayerStoreDoor : MonoBehaviour {
    public Bounds bounds;
    void Start () {
    }

    void Update () {
        PlayerStore store = RuntimeGame.inst.player.store;
        for (int i = 0; i < store.clientList.Count; i++) {
            ClientAI robot = store.clientList[i];
            if (robot != null) {
                Vector3 position = robot.cacheTransform.position;
                if (IsTouch(position)) {
                    // Facing within 30 degrees of the door's forward counts as moving through it;
                    // a client turned 45 degrees away is put back on Robot.
                    if (Vector3.Angle(transform.forward, robot.cacheTransform.forward) < 30) {
                       // The layer is written only when it differs, so clients that stay in the
                       // doorway are not reassigned every frame.
                       if (robot.cacheGameObject.layer != (int)GameLayerMask.RobotIsOpenDoor) {
                            robot.cacheGameObject.layer = (int)GameLayerMask.RobotIsOpenDoor;
                        }
                    } else {
                        if (robot.cacheGameObject.layer != (int)GameLayerMask.Robot) {
                            robot.cacheGameObject.layer = (int)GameLayerMask.Robot;
                        }
                    }    
                }
            }
        }
    }

    bool IsTouch(Vector3 position) {
        Bounds colliderBounds = collider.bounds;
        // Moving the point to the collider's centre height turns the test into an x and z check,
        // so a client's pivot height cannot make it miss.
        position.y = colliderBounds.center.y;
        return colliderBounds.Contains(position);
    }

    void OnDrawGizmos() {
        Gizmos.color = Color.green;
        // The bounds are drawn offset from the door's position, and a one-unit line shows the
        // forward direction used by the facing test.
        Gizmos.DrawWireCube(transform.position + bounds.center, bounds.size);
        Gizmos.DrawLine(transform.position, transform.position + transform.forward * 1f);
    }
}
