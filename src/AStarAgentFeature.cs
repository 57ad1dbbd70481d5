/*
 * Holds the serializable state of one path-following agent: movement settings, the current path
 * and index into it, grid points for target, position and neighbours, a target node, and position,
 * target and rotation as float arrays. The constructor runs Init, which resets the settings and
 * puts the state back to Stopped. Init also fills every null reference field with a new empty
 * object, so a fresh or partly loaded instance has no null members.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SettlersEngine;
[System.Serializable]
public class AStarAgentFeature {
    public bool isOutside = true;
    public float speed = 1;
    public float rotateAngle = 15;
    public SpatialAStarAgent.AgentState state;
    public Point targetPoint;
    public Point lastPoint;
    public Point nextPoint;
    public int pathIndex;
    public List<Point> path = new List<Point>();
    public SpatialAStarAgent.TargetNode targetNode;
    public Point positionPoint = new Point();
    public float[] targetPosition;
    public float[] position;
    public float[] euler;

    public AStarAgentFeature() {
        Init();
    }

    /// <summary>
    /// Existing Point, list and target-node objects are kept as they are, so a loaded path and
    /// points survive Init; only the scalar settings and the state are overwritten.
    /// </summary>
    public void Init() {
        isOutside = true;
        speed = 1;
        rotateAngle = 15;
        state = SpatialAStarAgent.AgentState.Stopped;
        if (targetPoint == null) {
            targetPoint = new Point();
        }
        if (positionPoint == null) {
            positionPoint = new Point();
        }
        if (lastPoint == null) {
            lastPoint = new Point();
        }
        if (nextPoint == null) {
            nextPoint = new Point();
        }
        if (path == null) {
            path = new List<Point>();
        }
        if (targetNode == null) {
            targetNode = new SpatialAStarAgent.TargetNode();
        }
        if (targetPosition == null) {
            targetPosition = new float[3];
        }
        if (position == null) {
            position = new float[3];
        }
        if (euler == null) {
            euler = new float[3];
        }
        // These three arrays are replaced even when they already exist, so after Init they are
        // always new zero-filled arrays of length three and any stored position, target or
        // rotation is lost.
        targetPosition = new float[3];
        position = new float[3];
        euler = new float[3];
    }
}
