using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using SettlersEngine;
using UnityEngine;
using Xunit;

public class AStarTests
{
    // A 7 x 5 map with a wall down x = 3 from y = 0 to 3; (3,4) is the only way across unless
    // closeGap walls it too.
    static bool[] StreetWalls(bool closeGap)
    {
        // Cells are stored row by row, so (x, y) sits at y * 7 + x and the gap cell (3,4) is index
        // 31, which the loop walls only when it runs to y = 4.
        bool[] nodes = new bool[7 * 5];
        for (int y = 0; y < (closeGap ? 5 : 4); y++)
        {
            nodes[y * 7 + 3] = true;
        }
        return nodes;
    }

    static AStarManager StreetMap(bool closeGap = false)
    {
        AStarManager map = new GameObject("AStar").AddComponent<AStarManager>();
        map.nodes = StreetWalls(closeGap);
        map.InitMap(7, 5);
        return map;
    }

    static void AddStreetNodes(AStarManager map)
    {
        string[] names = { "出生点", "大门", "离开点", "休息点_1", "休息点_2" };
        // These are x, y pairs, one per name in order: (0,0), (6,0), (0,4), (5,2) and (6,3), all
        // on open cells.
        int[] cells = { 0, 0, 6, 0, 0, 4, 5, 2, 6, 3 };
        for (int i = 0; i < names.Length; i++)
        {
            map.nodePoints.Add(new AStarManager.NodePoint { name = names[i], x = cells[2 * i], y = cells[2 * i + 1] });
        }
    }

    // --- SpatialAStar through AStarManager.FindPath ---

    [Fact]
    public void FindPathGoesAroundTheWallByTheShortestRouteAndFailsThroughAClosedOne()
    {
        UnityHost.Reset();
        AStarManager map = StreetMap();
        List<Point> path;
        Assert.True(map.FindPath(true, 0, 1, 6, 0, out path));

        Assert.Equal(new Point(0, 1), path[0]);
        Assert.Equal(new Point(6, 0), path[path.Count - 1]);
        Assert.Contains(new Point(3, 4), path);
        // Nine steps is the least possible: three to (2,4), two through the gap, four down.
        Assert.Equal(10, path.Count);
        // Each pair must be one of the eight neighbours and off the walls, and a diagonal must
        // have both side cells open. On a straight step those side checks fall on a and b
        // themselves.
        for (int i = 1; i < path.Count; i++)
        {
            Point a = path[i - 1];
            Point b = path[i];
            Assert.False(map.aStar.IsWall(b.x, b.y, null), "path enters wall " + b);
            Assert.True(System.Math.Abs(a.x - b.x) <= 1 && System.Math.Abs(a.y - b.y) <= 1 && a != b, "not a neighbour step " + a + b);
            Assert.False(map.aStar.IsWall(b.x, a.y, null) || map.aStar.IsWall(a.x, b.y, null), "cuts a wall corner " + a + b);
        }

        UnityHost.Reset();
        map = StreetMap(true);
        Assert.False(map.FindPath(true, 0, 1, 6, 0, out path));
        // A failed search leaves the out list null rather than empty.
        Assert.Null(path);
    }

    // The store's path thread answers each request, also after a handler that throws.
    [Fact]
    public void StoreThreadAnswersTheNextRequestAfterAHandlerThrows()
    {
        PlayerStore store = Play.Game().player.store;
        PlayerStoreThead thread = new PlayerStoreThead(store);
        thread.Play();
        List<Point> found = null;
        thread.AddPathFindAction(new Point(5, 3), new Point(6, 5), false, (action, path) => { throw new System.InvalidOperationException(); });
        thread.AddPathFindAction(new Point(5, 3), new Point(6, 5), false, (action, path) => found = path);
        // Waits up to 60 × 50 ms, three seconds, for the second handler to fill found.
        for (int i = 0; i < 60 && found == null; i++)
        {
            System.Threading.Thread.Sleep(50);
        }
        // Stopping before the asserts keeps the thread from running on when one of them fails.
        thread.Stop();
        Assert.NotNull(found);
        Assert.Equal(new Point(6, 5), found[found.Count - 1]);
    }

    // --- AStarManager node points, grid <-> world, built-in cache ---

    [Fact]
    public void NodeLookupMatchesByPrefixForSingleAndBySubstringForLists()
    {
        UnityHost.Reset();
        AStarManager map = StreetMap();
        AddStreetNodes(map);

        // 休息点 begins two names, and the first in list order comes back. 点 begins none, so the
        // single lookup fails, while four names contain it, all but 大门.
        Assert.Equal("休息点_1", map.FindSingleNode("休息点").name);
        Assert.Null(map.FindSingleNode("点"));
        Assert.Equal(4, map.FindNode("点").Count);
        Assert.Equal(new List<Point> { new Point(5, 2), new Point(6, 3) }, map.FindNodePoint("休息点"));
        Assert.Empty(map.FindNodePoint("收银台"));
    }

    [Fact]
    public void WorldToLocalInvertsLocalToWorldWithSizePivotAndPosition()
    {
        UnityHost.Reset();
        AStarManager map = new GameObject("AStar").AddComponent<AStarManager>();
        map.transform.position = new Vector3(10, 1, 20);
        map.size = 2;
        map.pivotX = 1;
        map.pivotY = 2;
        map.gizmosY = 0.5f;
        map.nodes = new bool[4 * 3];
        map.InitMap(4, 3);

        // The expected point fits a cell centre at position + (cell + pivot) * size + size / 2 on
        // x and z, 10 + 2 * 2 + 1 = 15 and 20 + 4 * 2 + 1 = 29, and position.y + gizmosY = 1.5 on
        // y.
        Assert.Equal(new Vector3(15, 1.5f, 29), map.LocalToWorld(new Point(1, 2)));
        for (int y = 0; y < 3; y++)
        {
            for (int x = 0; x < 4; x++)
            {
                Point p;
                // Moving ±0.9 on x and z stays inside the same 2-unit cell, and the extra 7 on y
                // shows that height plays no part.
                Assert.True(map.WorldToLocal(map.LocalToWorld(x, y) + new Vector3(0.9f, 7, -0.9f), out p));
                Assert.Equal(new Point(x, y), p);
            }
        }
        Point outside;
        // With the fit above, column 0 starts at x = 10 + 1 * 2 = 12, so 11.9 lies just outside
        // the grid.
        Assert.False(map.WorldToLocal(new Vector3(11.9f, 0, 25), out outside));
    }

    [Fact]
    public void BuiltInCachePathsHoldTheOutsideRoutesAndMatchOnlyTheirEndpoints()
    {
        UnityHost.Reset();
        AStarManager map = StreetMap();
        AddStreetNodes(map);
        map.FindBuiltInCachePath(false);
        Assert.Empty(map.cachePaths);

        map.FindBuiltInCachePath(true);
        // 出生点 -> 大门, 大门 -> 离开点, 大门 -> each of the two 休息点.
        Assert.Equal(4, map.cachePaths.Count);
        List<Point> cached, found;
        Assert.True(map.cachePaths[0].TryGetPath(true, 0, 0, 6, 0, out cached));
        map.FindPath(true, 0, 0, 6, 0, out found);
        Assert.Equal(found, cached);
        // Index 3 runs from 大门 (6,0) to 休息点_2 (6,3), and the route ends on that cell.
        Assert.True(map.cachePaths[3].TryGetPath(true, 6, 0, 6, 3, out cached));
        Assert.Equal(new Point(6, 3), cached[cached.Count - 1]);

        // A cached route answers only the same first argument and the same direction: a different
        // flag or swapped ends miss and give null.
        Assert.False(map.cachePaths[0].TryGetPath(false, 0, 0, 6, 0, out cached));
        Assert.Null(cached);
        Assert.False(map.cachePaths[0].TryGetPath(true, 6, 0, 0, 0, out cached));
        Assert.Null(cached);
    }

    // --- SpatialAStarAgent ---

    static SpatialAStarAgent AgentAt(AStarManager map, int x, int y)
    {
        // The agent is a plain object, not a component, so the host's frames never call its
        // Update; the tests call it by hand.
        SpatialAStarAgent agent = new SpatialAStarAgent();
        agent.astarManager = map;
        agent.worldPosition = map.LocalToWorld(x, y);
        return agent;
    }

    [Fact]
    public void AgentWalksToANamedNodeOnOpenCellsAndStopsThere()
    {
        UnityHost.Reset();
        UnityHost.frameStep = 0.1f;
        new GameObject("Timer").AddComponent<Timer>();
        AStarManager map = StreetMap();
        AddStreetNodes(map);
        SpatialAStarAgent agent = AgentAt(map, 0, 0);

        agent.TargetTo("大门");
        Assert.Equal(SpatialAStarAgent.AgentState.SteerTarget, agent.state);
        // At the default speed of 1 the 11.7-unit route takes about 117 frames of 0.1 s.
        for (int frame = 0; frame < 150; frame++)
        {
            UnityHost.RunFrame();
            agent.Update();
            Point cell;
            // Checked on every frame: the agent stays on the grid and never stands on a wall cell
            // at any point of the walk.
            Assert.True(map.WorldToLocal(agent.worldPosition, out cell));
            Assert.False(map.aStar.IsWall(cell.x, cell.y, null), "agent on wall cell " + cell);
        }

        Assert.Equal(SpatialAStarAgent.AgentState.Stopped, agent.state);
        Assert.Equal(new Point(6, 0), agent.data.positionPoint);
        Assert.Equal(map.LocalToWorld(6, 0), agent.worldPosition);
    }

    [Fact]
    public void AgentTakesTheBuiltInCachedRouteWhenItFits()
    {
        UnityHost.Reset();
        AStarManager map = StreetMap();
        AddStreetNodes(map);
        map.FindBuiltInCachePath(true);
        // The map closes after caching, so only the cached route can lead to 大门.
        map.nodes = StreetWalls(true);
        map.InitMap();
        SpatialAStarAgent agent = AgentAt(map, 0, 0);

        agent.TargetTo("大门");
        Assert.Equal(SpatialAStarAgent.AgentState.SteerTarget, agent.state);
        Assert.Contains(new Point(3, 4), agent.data.path);
    }

    [Fact]
    public void AgentLoadedFromASavedFeatureMidWalkWalksOnInStepWithTheOriginal()
    {
        UnityHost.Reset();
        UnityHost.frameStep = 0.1f;
        new GameObject("Timer").AddComponent<Timer>();
        AStarManager map = StreetMap();
        AddStreetNodes(map);
        SpatialAStarAgent first = AgentAt(map, 0, 0);
        first.TargetTo("大门");
        // Forty frames of 0.1 s, four seconds, leave the first agent partway along the walk that
        // the previous test times at about 117 frames.
        for (int frame = 0; frame < 40; frame++)
        {
            UnityHost.RunFrame();
            first.Update();
        }
        Assert.Equal(SpatialAStarAgent.AgentState.SteerTarget, first.state);

        XmlSerializer serializer = new XmlSerializer(typeof(AStarAgentFeature));
        StringWriter writer = new StringWriter();
        serializer.Serialize(writer, first.data);
        SpatialAStarAgent second = new SpatialAStarAgent();
        second.astarManager = map;
        second.data = (AStarAgentFeature)serializer.Deserialize(new StringReader(writer.ToString()));
        // Setting data alone puts the second agent where the first one stands, so the position
        // travels inside the saved feature.
        Assert.Equal(first.worldPosition, second.worldPosition);

        // 110 more frames make 150 in all, the budget the previous test gives the whole walk. Both
        // agents get the same frames and must match after each one.
        for (int frame = 0; frame < 110; frame++)
        {
            UnityHost.RunFrame();
            first.Update();
            second.Update();
            Assert.True(first.worldPosition == second.worldPosition, "loaded agent left the saved walk at frame " + frame);
        }
        Assert.Equal(SpatialAStarAgent.AgentState.Stopped, second.state);
        Assert.Equal(new Point(6, 0), second.data.positionPoint);
    }

    // --- QueueUtility ---

    static PlayerStore QueueStore(List<Point> otherQueue, params int[] walls)
    {
        PlayerStore store = new GameObject("Store").AddComponent<PlayerStore>();
        store.insideAstar = new GameObject("Inside").AddComponent<AStarManager>();
        store.insideAstar.nodes = new bool[4 * 3];
        // walls holds x, y pairs on the 4-wide map, so (1,2) goes to index 2 * 4 + 1 = 9.
        for (int i = 0; i < walls.Length; i += 2)
        {
            store.insideAstar.nodes[walls[i + 1] * 4 + walls[i]] = true;
        }
        store.insideAstar.InitMap(4, 3);
        store.checkoutQueue = new CheckOutQueue(store);
        CheckOutQueue.Queue queue = new CheckOutQueue.Queue(null);
        queue.path.AddRange(otherQueue);
        store.checkoutQueue.queueList.Add(queue);
        return store;
    }

    [Fact]
    public void FindQueueLinesUpFreeCellsUpThenRightUntilTheLimit()
    {
        UnityHost.Reset();
        PlayerStore store = QueueStore(new List<Point>());

        List<Point> line = QueueUtility.FindQueue(store, new Point(0, 0), 5);

        // From (0,0) the line climbs to the top row, y = 2, then turns right and stops at the
        // limit of five.
        Assert.Equal(new List<Point> { new Point(0, 0), new Point(0, 1), new Point(0, 2), new Point(1, 2), new Point(2, 2) }, line);
    }

    [Fact]
    public void FindQueueStepsAroundWallsAndOtherQueuesAndEndsShortAtADeadEnd()
    {
        UnityHost.Reset();
        PlayerStore store = QueueStore(new List<Point> { new Point(0, 2) }, 1, 2, 3, 1);

        List<Point> line = QueueUtility.FindQueue(store, new Point(0, 0), 10);

        // Walls are at (1,2) and (3,1), and the other queue holds (0,2). From (0,1) up is taken,
        // so the line goes right to (1,1). Up from there is a wall, so it goes right to (2,1). Up
        // is free, so it goes to (2,2). Up leaves the map, so it goes right to (3,2), where up and
        // right leave the map and down is a wall. Six cells come back instead of ten.
        Assert.Equal(new List<Point> { new Point(0, 0), new Point(0, 1), new Point(1, 1), new Point(2, 1), new Point(2, 2), new Point(3, 2) }, line);
    }
}
