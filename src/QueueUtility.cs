/*
 * Builds a queue path on the store's inner A* grid by walking greedily from a start cell, one
 * neighbour at a time. Cells in other checkout queues' paths are avoided.
 */
using System.Collections.Generic;
using SettlersEngine;

public static class QueueUtility
{
    /// <summary>
    /// Rejects a cell that is out of bounds, already in this path, a wall, or already used by any
    /// existing queue path.
    /// </summary>
    private static bool Test(PlayerStore store, List<Point> path, Point point)
    {
        // 超过地图
        if (point.x >= store.insideAstar.width) return false;
        if (point.x < 0) return false;
        if (point.y >= store.insideAstar.height) return false;
        if (point.y < 0) return false;
        if (path.Contains(point)) return false;

        if (store.insideAstar.aStar.IsWall(point.x, point.y, null))
        {
            return false;
        }

        for (int i = 0; i < store.checkoutQueue.queueList.Count; i++)
        {
            CheckOutQueue.Queue q = store.checkoutQueue.queueList[i];
            if (q.path.Count > 0 && q.path.Contains(point))
            {
                return false;
            }
        }

        return true;
    }

    public static List<Point> FindQueue(PlayerStore store, Point start, int limit)
    {
        // The start cell is added without being tested, so it may overlap a wall or another path.
        // A limit of 1 or less returns just the start cell.
        List<Point> path = new List<Point>();

        int width = store.insideAstar.width;
        int height = store.insideAstar.height;

        while (true)
        {
            if (path.Count == 0)
            {
                path.Add(start);
            }
            if (path.Count >= limit)
            {
                return path;
            }

            Point lastPoint = path[path.Count - 1];

            bool isAdd = false;

            // Candidates are tried in a fixed order: y+1, then x+1, then x-1, then y-1. The first
            // that passes is taken, so the path is a single unbranched chain.
            Point tempPoint = new Point(lastPoint.x, lastPoint.y + 1);
            if (!isAdd && Test(store, path, tempPoint))
            {
                path.Add(tempPoint);
                isAdd = true;
            }

            tempPoint = new Point(lastPoint.x + 1, lastPoint.y);
            if (!isAdd && Test(store, path, tempPoint))
            {
                path.Add(tempPoint);
                isAdd = true;
            }

            tempPoint = new Point(lastPoint.x - 1, lastPoint.y);
            if (!isAdd && Test(store, path, tempPoint))
            {
                path.Add(tempPoint);
                isAdd = true;
            }

            tempPoint = new Point(lastPoint.x, lastPoint.y - 1);
            if (!isAdd && Test(store, path, tempPoint))
            {
                path.Add(tempPoint);
                isAdd = true;
            }

            // A dead end returns a path shorter than the limit.
            if (isAdd == false)
            {
                return path;
            }
        }
    }
}
