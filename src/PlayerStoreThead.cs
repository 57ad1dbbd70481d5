/*
 * Runs store path searches on a background thread. A PathFindAction is one queued request, holding
 * grid start and end, a flag choosing the inside or outside map, a completion flag and a one-shot
 * completion event. PlayerStoreThead searches on its own clones of the store's inside and outside
 * grids. AddPathFindAction appends requests under a lock on the request list. Once Play starts the
 * thread, it wakes every second, copies the list under that lock, and searches each unfinished
 * request on the grid its flag selects. It then invokes the request's callback on the worker
 * thread and marks the request complete. Stop and Dispose clear the playing flag, and the loop
 * returns at its next wake-up.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using SettlersEngine;

public class PathFindAction {

    public int id;
    public bool isOutside;
    public int sx;
    public int sy;
    public int tx;
    public int ty;
    public bool isComplete;

    public event Action<PathFindAction, List<Point>> onComplete;

    /// <summary>
    /// The handler list is cleared after it runs, so calling this again does nothing.
    /// </summary>
    public void Complete(PathFindAction action, List<Point> path) {
        if (onComplete != null) {
            onComplete.Invoke(action, path);
            onComplete = null;
        }
    }
}

[System.Serializable]
public class PlayerStoreThead {

    /// <summary>
    /// The counter is incremented before use, so the first request's id is int.MinValue + 1.
    /// </summary>
    private int mActionCount = int.MinValue;
    private PlayerStore mStore;
    private SpatialAStar<AStarPathNode, object> insideAStar;
    private SpatialAStar<AStarPathNode, object> outsideAStar;
    private Thread mThread;
    private bool mIsPlaying;
    private List<PathFindAction> mAllActions = new List<PathFindAction>();
    private PathFindAction[] threadAction;
    public int actionNum;
    public PlayerStoreThead(PlayerStore store) {
        mStore = store;
        // Searches use these clones, so later grid changes in the store are not seen until
        // UpdateMap replaces the inside clone; the outside clone is made only here.
        insideAStar = mStore.insideAstar.CloneAstar();
        outsideAStar = mStore.outsideAstar.CloneAstar();
        mThread = new Thread(ThreadAction);
    }

    public void UpdateMap() {
        lock (insideAStar) {
            insideAStar = mStore.insideAstar.CloneAstar();
        }
        // Draws a red vertical line for three seconds above each wall cell of the new inside grid
        // as a visual check.
        for (int i = 0; i < insideAStar.Height; i++) {
            for (int j = 0; j < insideAStar.Width; j++) {
                if (insideAStar.IsWall(j, i, null)) {
                    Vector3 pos = mStore.insideAstar.LocalToWorld(new Point(j, i));
                    Debug.DrawLine(pos, pos + new Vector3(0, 3, 0), Color.red, 3);
                }
            }
        }
    }

    public void Play() {
        Debug.Log("开始商店线程！");
        mIsPlaying = true;
        mThread.Start();
        mThread.IsBackground = true;
        threadAction = new PathFindAction[0];
    }

    public void Stop() {
        mIsPlaying = false;
    }

    private void ThreadAction() {
        while (true) {
            // A request therefore waits up to about a second, plus the time taken by earlier
            // searches in the same pass.
            Thread.Sleep(1000);
            // Stop or Dispose take effect here, so the thread ends within one sleep after the flag
            // clears.
            if (!mIsPlaying) {
                return;
            }

            if (mAllActions.Count > 0) {
                lock (mAllActions) {
                    // Copying under the lock lets the searches run without holding it, so
                    // AddPathFindAction is not blocked by them; requests added after the copy wait
                    // for the next pass.
                    threadAction = mAllActions.ToArray();
                }

                if (threadAction != null && threadAction.Length > 0) {
                    actionNum = threadAction.Length;
                    // At most 9999 requests are handled per pass; any beyond that stay unfinished
                    // and are taken up on a later wake-up.
                    for (int i = 0; i < Mathf.Min(threadAction.Length, 9999); i++) {
                        PathFindAction action = threadAction[i];

                        // Finished requests stay in the list until the next AddPathFindAction
                        // prunes them, so later passes skip them here.
                        if (action.isComplete) {
                            continue;
                        }

                        SpatialAStar<AStarPathNode, object> astar;
                        if (action.isOutside) {
                            astar = outsideAStar;
                        } else {
                            astar = insideAStar;
                        }

                        // A failed search completes with no path. A handler that throws is
                        // not run again and does not end the thread.
                        List<Point> path = null;
                        try {
                            path = astar.ConvertPath(astar.Search(new Point(action.sx, action.sy), new Point(action.tx, action.ty), null));
                        } catch (Exception) {
                        }
                        try {
                            action.Complete(action, path);
                        } catch (Exception) {
                        }
                        action.isComplete = true;
                    }
                }

            }
        }
    }
    public void Dispose() {
        mStore = null;
        mIsPlaying = false;
    }

    /// <summary>
    /// Pruning finished requests here is the only removal from the list, so it holds pending work
    /// plus whatever finished since the last add.
    /// </summary>
    public void AddPathFindAction(Point start, Point end, bool isOutside, Action<PathFindAction, List<Point>> onComplete) {
        lock (mAllActions) {
            mActionCount ++;
            mAllActions.RemoveAll(o => o.isComplete);
            var action = new PathFindAction() {
                id = mActionCount,
                isOutside = isOutside,
                sx = start.x,
                sy = start.y,
                tx = end.x,
                ty = end.y,
            };
            // The handler fires once, on the worker thread, and gets a null path if the search
            // threw.
            action.onComplete += onComplete;
            mAllActions.Add(action);
        }
    }
}
