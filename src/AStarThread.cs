/*
 * Runs path searches for agents through a shared request list polled by a worker loop.
 * FindPathRequest replaces the agent's earlier requests with a new one and returns a
 * PathFindResult that reads the request's isComplete and path. While mIsPlaying is true,
 * UpdateThread runs FindPath on each incomplete request and marks it complete. All list access
 * locks requestList, and finished requests stay listed until ClearAction removes that agent's
 * entries.
 */
using UnityEngine;
using SettlersEngine;
using System.Collections.Generic;
using System.Threading;


public class PathFindRequest
{
    public SpatialAStarAgent agent;
    public Point start;
    public Point end;

    public List<Point> path;

    public bool isComplete;

    public void Init(SpatialAStarAgent agent, Point start, Point end)
    {
        this.agent = agent;
        this.start = start;
        this.end = end;
        isComplete = false;
        // Clearing an earlier path list in place empties it for anyone still holding it.
        if (path != null)
        {
            path.Clear();
        }
        path = null;
    }
}

public class PathFindResult
{   
    public PathFindRequest request;

    public bool isComplete
    {
        get
        {
            return request.isComplete;
        }
    }


    public List<Point> path
    {
        get
        {
            return request.path;
        }
    }

    /// <summary>
    /// After Dispose, isComplete and path dereference a null request, so read them first.
    /// </summary>
    public void Dispose()
    {
        request = null;
    }
}

public class AStarThread : MonoBehaviour 
{
    public Thread thread;

    private bool mIsPlaying = false;

    public List<PathFindRequest> requestList = new List<PathFindRequest>();

    public List<PathFindRequest> requestQueueList = new List<PathFindRequest>();


    void Awake()
    {
        mIsPlaying = true;
    }


    private void UpdateThread()
    {
        while (true)
        {
            if (mIsPlaying == false)
            {
                break;
            }
            Thread.Sleep(0);
            // The lock is held for the whole pass, so FindPathRequest and ClearAction wait until
            // every pending search in it finishes.
            lock (requestList)
            {
                if (requestList.Count > 0)
                {
                    for (int i = 0; i < requestList.Count; i++)
                    {
                        PathFindRequest request = requestList[i];

                        if (!request.isComplete)
                        {
                            request.agent.astarManager.FindPath(request.agent.isOutside, 
                                request.start.x, request.start.y, request.end.x, request.end.y, out request.path);
                            request.isComplete = true;
                        }
                    }
                }
            }
        }
    }

    void OnDestroy()
    {
        mIsPlaying = false;
    }

    public PathFindResult FindPathRequest(SpatialAStarAgent agent,Point start, Point end)
    {
        PathFindResult result = new PathFindResult();
        lock (requestList)
        {
            // Monitor locks are reentrant, so ClearAction's own lock on requestList does not block
            // here.
            ClearAction(agent);

            PathFindRequest request = new PathFindRequest();
            request.Init(agent, start, end);
            requestList.Add(request);
            result.request = request;
        }
        return result;
    }



    public void ClearAction(SpatialAStarAgent agent)
    {
        lock (requestList)
        {
            requestList.RemoveAll((o) => o.agent == agent);
        }
    }
}
