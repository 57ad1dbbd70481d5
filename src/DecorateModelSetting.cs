/*
 * Describes a decoration's footprint as typed grid cells relative to its anchor, and turns them
 * into store-grid cells for a given position and facing. GetGlobalPoint passes each local cell
 * through RotatePoint and then offsets it by the anchor. It builds new point objects and leaves
 * localPoint unchanged.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class DecorateModelPoint {
    public DecorateModelPointType type;
    public SettlersEngine.Point point;

    public bool IsOnDoor() {
        int x = point.x;
        int y = point.y;
        // Only the four cells with x of 8 or 9 and y of 0 or 1 count as on the door.
        if ((y == 0 && (x == 8 || x == 9)) || (y == 1 && (x == 8 || x == 9))) {
            return true;
        }
        return false;
    }

    public bool IsAvailable(int width, int height) {
        int x = point.x;
        int y = point.y;
        // The bounds are half-open: with width 10, x from 0 to 9 passes and x of 10 fails.
        if (x < 0 || x >= width) return false;
        if (y < 0 || y >= height) return false;
        return true;
    }
}


[Serializable]
public class DecorateModelSetting {
    public string name;
    public bool isLockRotation;
    public Vector3 rootLocalPosition;
    public Vector3 eulerAngles;
    public Vector3 scale;
    /// <summary>
    /// Cells relative to the anchor before rotation; each cell's type is carried over to its global
    /// copy.
    /// </summary>
    public List<DecorateModelPoint> localPoint = new List<DecorateModelPoint>();

    public List<DecorateModelPoint> GetGlobalPoint(DecorateObject dec) {
        return GetGlobalPoint(dec.x, dec.y, dec.direction);
    }
    /// <summary>
    /// Example: local cell (1,2) facing Right at anchor (5,5) rotates to (2,-1) and lands on (7,4).
    /// </summary>
    public List<DecorateModelPoint> GetGlobalPoint(int x, int y, DecorateDirection direction) {
        List<DecorateModelPoint> outs = new List<DecorateModelPoint>();
        for (int i = 0; i < localPoint.Count; ++i) {
            DecorateModelPoint origin = localPoint[i];
            SettlersEngine.Point rotated = RotatePoint(origin.point, direction);
            DecorateModelPoint mPoint = new DecorateModelPoint {
                type = origin.type,
                point = new SettlersEngine.Point(
                    rotated.x + x,
                    rotated.y + y
                ),
            };
            outs.Add(mPoint);
        }
        return outs;
    }
    /// <summary>
    /// Quarter-turn rotations about the anchor: Right maps (x,y) to (y,-x), Back to (-x,-y) and
    /// Left to (-y,x). Any other direction returns an unchanged copy.
    /// </summary>
    SettlersEngine.Point RotatePoint(SettlersEngine.Point p, DecorateDirection direction) {
        SettlersEngine.Point o = new SettlersEngine.Point(p.x, p.y);
        if (direction == DecorateDirection.Right) {
            o.x = p.y;
            o.y = -p.x;
        }
        if (direction == DecorateDirection.Back) {
            o.x = -p.x;
            o.y = -p.y;
        }
        if (direction == DecorateDirection.Left) {
            o.x = -p.y;
            o.y = p.x;
        }
        return o;
    }
}
