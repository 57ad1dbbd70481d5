/*
 * Stores one cached route on a store grid: its kind, inside or outside flag, hash, grid points,
 * matching world positions and total world length. SetPath fills the points, world positions and
 * length together. The constructor leaves both point lists unset and marks the route as having an
 * obstacle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SettlersEngine;

[System.Serializable]
public class StoreAstarPath {
    public StoreAstarPathType type;
    public bool isObstacle;// 判断当前对应地图是否有障碍物，如果有障碍物就要重新寻路
    public string hash;
    public bool isOutside;
    public float length;

    public List<Point> path;// 节点集合
    public List<Vector3> worldPath;// 世界坐标

    public StoreAstarPath(StoreAstarPathType type, bool isOutside, string hash) {
        this.type = type;
        this.isOutside = isOutside;
        this.hash = hash;
        isObstacle = true;
        worldPath = null;
    }

    // 设置路径默认是世界坐标
    public void SetPath(AStarManager astar, List<Point> path) {
        // The caller's list is copied, so later changes to it or its reuse do not affect this
        // route.
        this.path = new List<Point>(path);
        worldPath = new List<Vector3>();
        for (int i = 0; i < path.Count; i++) {
            worldPath.Add(astar.LocalToWorld(path[i]));
        }


        length = 0;
        // Length sums the distances between consecutive world points. Points at (0,0,0), (3,0,4)
        // and (3,0,5) give 5 + 1 = 6, and an empty or single-point path gives 0.
        for (int i = 0; i < path.Count - 1; i++) {
            length += (worldPath[i] - worldPath[i + 1]).magnitude;
        }
    }

    public void Dispose() {
        path.Clear();
        path = null;

        worldPath.Clear();
        worldPath = null;
    }
}
