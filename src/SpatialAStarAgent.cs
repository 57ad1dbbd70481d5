using System;
using System.Collections.Generic;
using UnityEngine;
using SettlersEngine;

/// <summary>
/// The walker of a customer (ClientAI) or clerk (Clerk) on one A* grid: the store's inside map or
/// the outside street map, picked by isOutside. Setting target (or TargetTo a named node) searches
/// a path at once, on the calling thread, and the agent then walks it in Update at data.speed world
/// units per second of game time (Timer.deltaTime), turning toward where it goes, and stops
/// (state Stopped) on the last cell. All its state lives in data (AStarAgentFeature), so a saved
/// feature put back with `agent.data = feature` walks on from where it was.
/// The agent holds no Transform: its owner calls Update every frame and then copies worldPosition
/// and worldRotation onto its own transform.
/// </summary>
public class SpatialAStarAgent
{
    public enum AgentState
    {
        Stopped,
        SteerTarget
    }

    /// <summary>
    /// The named node point (AStarManager.nodePoints) last targeted with TargetTo, or no name.
    /// </summary>
    [Serializable]
    public class TargetNode
    {
        public string name;

        public TargetNode()
        {
        }
    }

    public PlayerStore store;
    public AStarAgentFeature data = new AStarAgentFeature();

    private AStarManager mAstarManager;

    /// <summary>
    /// The map walked on. Unless set, the store's outsideAstar or insideAstar, by isOutside.
    /// </summary>
    public AStarManager astarManager
    {
        get
        {
            if (mAstarManager != null)
            {
                return mAstarManager;
            }
            if (store == null)
            {
                return null;
            }
            return data.isOutside ? store.outsideAstar : store.insideAstar;
        }
        set { mAstarManager = value; }
    }

    /// <summary>
    /// Changing the map drops the path and stops the agent; its cell is looked up again on the new
    /// map, so the owner may set this before or after placing it with worldPosition.
    /// </summary>
    public bool isOutside
    {
        get { return data.isOutside; }
        set
        {
            if (data.isOutside == value)
            {
                return;
            }
            data.isOutside = value;
            data.path.Clear();
            data.pathIndex = 0;
            data.state = AgentState.Stopped;
            UpdatePositionPoint();
        }
    }

    public AgentState state
    {
        get { return data.state; }
        set { data.state = value; }
    }

    /// <summary>
    /// The cell to walk to. Setting the cell the agent already walks to, or stands on, changes
    /// nothing, so owners may set it every frame. Any other cell is searched from the cell the
    /// agent is on (or heading to): state becomes SteerTarget, or Stopped when there is no path.
    /// </summary>
    public Point target
    {
        get { return data.targetPoint; }
        set
        {
            if (value == data.targetPoint && (data.state == AgentState.SteerTarget || value == data.positionPoint))
            {
                return;
            }
            data.targetPoint = new Point(value);
            data.targetNode.name = null;
            SearchPath();
        }
    }

    public Vector3 worldPosition
    {
        get { return ToVector3(data.position); }
        set
        {
            Write(data.position, value);
            UpdatePositionPoint();
        }
    }

    public Quaternion worldRotation
    {
        get { return Quaternion.Euler(ToVector3(data.euler)); }
        set { Write(data.euler, value.eulerAngles); }
    }

    /// <summary>
    /// Targets a node point of the map by name (出生点, 大门, 离开点, 休息点, ...). With several
    /// matches one is picked at random, and kept while the same name is targeted again.
    /// </summary>
    public void TargetTo(string nodeName)
    {
        AStarManager map = astarManager;
        if (map == null)
        {
            data.state = AgentState.Stopped;
            return;
        }
        List<Point> points = map.FindNodePoint(nodeName);
        if (points.Count == 0)
        {
            Debug.LogError("找不到节点 " + nodeName);
            data.state = AgentState.Stopped;
            return;
        }
        if (data.targetNode.name == nodeName && points.Contains(data.targetPoint))
        {
            target = data.targetPoint;
        }
        else
        {
            target = points[UnityEngine.Random.Range(0, points.Count)];
        }
        data.targetNode.name = nodeName;
    }

    public Vector3 LocalToWorld(Point p)
    {
        return astarManager.LocalToWorld(p);
    }

    /// <summary>
    /// Searches again to the same target, for a walking agent after its map changed.
    /// </summary>
    public void ResearchPath()
    {
        if (data.state == AgentState.SteerTarget)
        {
            SearchPath();
        }
    }

    public void Update()
    {
        if (data.state != AgentState.SteerTarget)
        {
            return;
        }
        if (astarManager == null || data.pathIndex >= data.path.Count)
        {
            data.state = AgentState.Stopped;
            return;
        }
        Move(data.speed * Timer.deltaTime, data.rotateAngle * Timer.deltaTime);
    }

    private void SearchPath()
    {
        AStarManager map = astarManager;
        if (map == null || map.aStar == null)
        {
            data.path.Clear();
            data.state = AgentState.Stopped;
            return;
        }
        // A walking agent searches from the cell it is heading to, so it never turns back half a
        // cell; a standing one from the cell under it.
        Point start;
        if (data.state == AgentState.SteerTarget && data.pathIndex < data.path.Count)
        {
            start = new Point(data.nextPoint);
        }
        else
        {
            UpdatePositionPoint();
            start = new Point(data.positionPoint);
        }
        Point end = data.targetPoint;

        // The map's prebuilt routes (FindBuiltInCachePath) are used when one fits exactly.
        List<Point> path = null;
        for (int i = 0; i < map.cachePaths.Count && path == null; i++)
        {
            map.cachePaths[i].TryGetPath(data.isOutside, start.x, start.y, end.x, end.y, out path);
        }
        if (path == null)
        {
            map.FindPath(data.isOutside, start.x, start.y, end.x, end.y, out path);
        }
        if (path == null || path.Count == 0)
        {
            data.path.Clear();
            data.pathIndex = 0;
            data.state = AgentState.Stopped;
            return;
        }
        data.path = path;
        data.pathIndex = 0;
        data.lastPoint = new Point(start);
        SetNextPoint(map);
        data.state = AgentState.SteerTarget;
        // Cells already reached (standing on the centre of the first one) are passed at once, so
        // an agent asked for the cell it stands on is Stopped straight away.
        Move(0, 0);
    }

    /// <summary>
    /// Walks up to step world units along the path, through as many cells as that reaches, and
    /// turns toward the way it went by the blend factor turn.
    /// </summary>
    private void Move(float step, float turn)
    {
        AStarManager map = astarManager;
        Vector3 from = worldPosition;
        Vector3 pos = from;
        while (true)
        {
            Vector3 delta = ToVector3(data.targetPosition) - pos;
            float distance = delta.magnitude;
            if (distance > step)
            {
                pos = pos + delta * (step / distance);
                break;
            }
            pos = ToVector3(data.targetPosition);
            step -= distance;
            data.lastPoint = new Point(data.nextPoint);
            data.positionPoint = new Point(data.nextPoint);
            data.pathIndex++;
            if (data.pathIndex >= data.path.Count)
            {
                data.state = AgentState.Stopped;
                break;
            }
            SetNextPoint(map);
        }
        Write(data.position, pos);

        Vector3 dir = pos - from;
        dir.y = 0;
        if (dir.sqrMagnitude > 0)
        {
            worldRotation = Quaternion.Lerp(worldRotation, Quaternion.LookRotation(dir), turn);
        }
    }

    private void SetNextPoint(AStarManager map)
    {
        data.nextPoint = new Point(data.path[data.pathIndex]);
        Write(data.targetPosition, map.LocalToWorld(data.nextPoint));
    }

    private void UpdatePositionPoint()
    {
        AStarManager map = astarManager;
        Point p;
        if (map != null && map.WorldToLocal(worldPosition, out p))
        {
            data.positionPoint = p;
        }
    }

    private static Vector3 ToVector3(float[] v)
    {
        return new Vector3(v[0], v[1], v[2]);
    }

    private static void Write(float[] v, Vector3 value)
    {
        v[0] = value.x;
        v[1] = value.y;
        v[2] = value.z;
    }
}
