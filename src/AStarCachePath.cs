/*
 * Stores one precomputed grid path as serializable integers, keyed by an outside flag and exact
 * start and end cells. The constructor flattens the points, and TryGetPath answers only an
 * identical query by rebuilding a fresh point list from the stored pairs.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AStarCachePath
{
    public bool isOutside;
    public int sx;
    public int sy;
    public int tx;
	public int ty;
	public List<int> cachePath;

    public AStarCachePath(bool isOutside, SettlersEngine.Point start,SettlersEngine.Point end,List<SettlersEngine.Point> path)
    {
        this.isOutside = isOutside;

        sx = start.x;
        sy = start.y;
        tx = end.x;
        ty = end.y;
        cachePath = new List<int>();
        // Points are flattened as consecutive x,y pairs, so (1,2),(3,4) becomes [1,2,3,4] and the
        // list always has even length.
        for (int i = 0; i < path.Count; i++)
        {
            cachePath.Add(path[i].x);
            cachePath.Add(path[i].y);
        }
    }


    public bool TryGetPath(bool isOutside,int sx,int sy,int tx,int ty, out List<SettlersEngine.Point> path)
    {
        if (this.isOutside != isOutside)
        {
            path = null;
            return false;
        }

        // Direction matters: a query with start and end swapped does not match.
        if(this.sx != sx || this.sy != sy ||this.tx != tx || this.ty != ty)
        {
            path = null;
            return false;
        }

        path = new List<SettlersEngine.Point>();
        for (int i = 0; i < cachePath.Count; i+=2)
        {
            int x = cachePath[i];
            int y = cachePath[i+1];
            SettlersEngine.Point p = new SettlersEngine.Point(x, y);
            path.Add(p);
        }
        return true;
    }
}
