/*
 * Tracks checkout lines at the store's register widgets. It builds a walkability grid from the A*
 * map, grows a chain of cells for each PayQueue, and then places clients on those cells and drives
 * the clerk's checkout. InitMap must run first, because the grid and astarManager are not
 * serialized. ConfigCharacterQueue then picks each queue's growth direction, and CalculateQueue or
 * PlaybackQueue extends queues by one cell per pass. A grown cell is marked as a wall in the
 * shared map, so two queues never take the same cell. The client methods read the resulting
 * queuePoint and aiQueue lists, while queueList is a separate per-widget list that Update keeps in
 * step with the store.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using SettlersEngine;
using UnityEngine;

[System.Serializable]
public class PayQueueManager
{
    /// <summary>
    /// Neighbour steps used when growing a queue, as TestPoint applies them: Top is y+1, Bottom is
    /// y-1, Left is x-1 and Right is x+1.
    /// </summary>
    private enum NodeDirection
    {
        Top = 0,
        Bottom = 1,
        Left = 2,
        Right = 3,
    }

    [System.Serializable]
    public class ClientQueue
    {
        public StoreWidgetManager.Widget widget;
        public Clerk clerk;
        public List<ClientAI> data;
        public List<Point> availPoint;
        public int limit;

        public ClientQueue(StoreWidgetManager.Widget widget)
        {
            this.widget = widget;
            data = new List<ClientAI>();
            // New queues start with a limit of 5.
            limit = 5;
            availPoint = new List<Point>();
        }

        /// <summary>
        /// Setting widget to null is the marker that Update's RemoveAll uses to drop this queue
        /// from queueList.
        /// </summary>
        public void Dispose()
        {
            widget = null;
            clerk = null;
            data.Clear();
            data = null;
        }
    }

    [System.Serializable]
    public class MapNode
    {
        public int x;
        public int y;
        public bool isWall;

        /// <summary>
        /// Equality compares coordinates only and ignores isWall, so a wall node and an open node
        /// at the same cell count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if ((obj is MapNode) == false)
            {
                return false;
            }

            MapNode node = (MapNode)obj;
            if (this.x != node.x || this.y != node.y)
            {
                return false;
            }

            return true;
        }

        public static bool operator ==(MapNode a, MapNode b)
        {
            // Going through object.Equals handles a null on either side before the overridden
            // Equals is reached.
            return object.Equals(a, b);
        }

        public static bool operator !=(MapNode a, MapNode b)
        {
            return !object.Equals(a, b);
        }
    }

    /// <summary>
    /// Set by InitMap from the A* grid and serialized, so Load can rebuild the map with the same
    /// shape.
    /// </summary>
    public int width;
    public int height;

    public List<ClientQueue> queueList = new List<ClientQueue>();

    /// <summary>
    /// Flat row-major copy of map. Save fills it, and Load empties it after restoring the grid.
    /// </summary>
    public List<MapNode> mapNode = new List<MapNode>();

    [XmlIgnore]
    AStarManager astarManager;

    /// <summary>
    /// Indexed [x, y]. It is not serialized and must be allocated by InitMap before Load or any
    /// queue growth.
    /// </summary>
    [XmlIgnore]
    public MapNode[,] map;
    /// <summary>
    /// Holds the queues that the client, clerk and growth methods below operate on.
    /// </summary>
    public List<PayQueue> checkoutQueue = new List<PayQueue>();

    public PayQueueManager()
    {

    }

    /// <summary>
    /// Flattens the grid row by row, so a cell lands at index y * width + x. For example, with
    /// width 3 the cell (2, 1) goes to index 5. Saved isWall values include the cells claimed by
    /// grown queues.
    /// </summary>
    public void Save()
    {
        mapNode.Clear();
        for (int i = 0; i < height; i++)
        {
            for (int j = 0; j < width; j++)
            {
                mapNode.Add(map[j, i]);
            }
        }

        for (int i = 0; i < this.checkoutQueue.Count; i++)
        {
            this.checkoutQueue[i].Save();
        }
    }

    /// <summary>
    /// Requires map to be allocated at the saved width and height, and mapNode to hold width *
    /// height entries in Save order. Otherwise the index lookup goes out of range.
    /// </summary>
    public void Load()
    {
        for (int i = 0; i < height; i++)
        {
            for (int j = 0; j < width; j++)
            {
                map[j, i] = mapNode[i * width + j];
            }
        }
        mapNode.Clear();

        for (int i = 0; i < this.checkoutQueue.Count; i++)
        {
            this.checkoutQueue[i].Load();
        }
    }

    /// <summary>
    /// Keeps queueList matched to the store. Queues whose widget has left the store are dropped,
    /// and each register widget without a queue gets a new one.
    /// </summary>
    public void Update()
    {
        List<StoreWidgetManager.Widget> widgets = RuntimeGame.inst.player.store.widgetsManager.widgets;

        // 剔除过期的商品
        for (int i = 0; i < queueList.Count; i++)
        {
            ClientQueue queue = queueList[i];
            if (widgets.Contains(queue.widget) == false)
            {
                queue.Dispose();
                continue;
            }
        }
        // The loop above disposes stale queues, which nulls their widget, so this removes exactly
        // those queues.
        queueList.RemoveAll((ClientQueue o) => { return o.widget == null; });

        for (int i = 0; i < widgets.Count; i++)
        {
            StoreWidgetManager.Widget w = widgets[i];

            // Only widgets whose decoration name is the register name get a queue.
            if (w.decorateProduct.setting.decorateName != "收銀機")
            {
                continue;
            }

            // 是否已存在队列中
            bool isExist = false;
            for (int j = 0; j < queueList.Count; j++)
            {
                ClientQueue queue = queueList[j];
                if (queue.widget == w)
                {
                    isExist = true;
                    break;
                }
            }

            // 添加新队列到队列中
            if (isExist == false)
            {
                queueList.Add(new ClientQueue(w));
            }
        }
    }

    public bool IsBlock(int x, int y)
    {
        // No bounds check here; IsAvailable tests whether x and y lie inside the grid.
        return map[x, y].isWall;
    }

    public PayQueue FindQueue(StoreWidgetManager.Widget widget)
    {
        // Returns the first queue bound to the widget, or null if there is none.
        return checkoutQueue.Find((PayQueue o) => { return o.Widget == widget; });
    }

    public void ReplaceQueue(List<PayQueue> newQueues)
    {
        // Swaps the list reference only; the previous queues are not disposed here.
        checkoutQueue = newQueues;
    }

    public bool ContainsCharacter(ClientAI client)
    {
        for (int i = 0; i < checkoutQueue.Count; i++)
        {
            if (checkoutQueue[i].ContainsClient(client))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A client's slot index equals its position in aiQueue, so the queue must hold at least as
    /// many points as clients. Returns null for a client in no queue.
    /// </summary>
    public Point GetQueuePosition(ClientAI client)
    {
        // 判断是否属于队列中的某一个
        for (int i = 0; i < checkoutQueue.Count; i++)
        {
            if (checkoutQueue[i].ContainsClient(client))
            {
                int index = checkoutQueue[i].aiQueue.IndexOf(client);
                MapNode node = checkoutQueue[i].queuePoint[index];
                return new Point(node.x, node.y);
            }
        }

        return null;
    }

    /// <summary>
    /// Picks the queue with the fewest total points among those that still have a free point, not
    /// the one nearest the client. It returns that queue's next free point at index aiQueue.Count.
    /// For example, queue A has 5 points and 2 clients, giving point 2, and queue B has 3 points
    /// and 3 clients, so B is skipped. On a tie the earlier queue is kept, and null means every
    /// queue is full.
    /// </summary>
    public Point GetClosestPoint(ClientAI client)
    {
        int closest = int.MaxValue;
        Point point = null;
        for (int i = 0; i < checkoutQueue.Count; i++)
        {
            PayQueue queue = checkoutQueue[i];

            if (queue.queuePoint.Count > queue.aiQueue.Count)
            {
                MapNode node = queue.queuePoint[queue.aiQueue.Count];
                Point endPoint = new Point(node.x, node.y);
                if (queue.queuePoint.Count < closest)
                {
                    closest = queue.queuePoint.Count;
                    point = endPoint;
                }
            }
        }

        return point;
    }

    /// <summary>
    /// Adds the client to every queue that owns a point with these coordinates, once for each
    /// matching point.
    /// </summary>
    public void JoinQueue(ClientAI client, Point point)
    {
        for (int i = 0; i < checkoutQueue.Count; i++)
        {
            PayQueue queue = checkoutQueue[i];
            for (int j = 0; j < queue.queuePoint.Count; j++)
            {
                if (point.x == queue.queuePoint[j].x && point.y == queue.queuePoint[j].y)
                {
                    queue.aiQueue.Add(client);
                }
            }
        }
    }

    /// <summary>
    /// Removes the client from the first queue that holds it, then stops.
    /// </summary>
    public void UnJoinQueue(ClientAI client)
    {
        for (int i = 0; i < checkoutQueue.Count; i++)
        {
            PayQueue queue = checkoutQueue[i];
            if (queue.aiQueue.Contains(client))
            {
                queue.aiQueue.Remove(client);
                return;
            }
        }
    }

    /// <summary>
    /// Turns a queued client toward the spot one place ahead. The client at the front faces the
    /// register widget's shelf instead.
    /// </summary>
    public void FollowQueue(ClientAI client)
    {
        for (int i = 0; i < checkoutQueue.Count; i++)
        {
            PayQueue queue = checkoutQueue[i];

            int index = queue.aiQueue.IndexOf(client);
            if (index != -1)
            {
                // Moves from the client's own slot to the slot ahead; -1 means the client is at
                // the front.
                index--;
                if (index == -1)
                {
                    ShelfDecorate shelf = queue.Widget.shelfDec;
                    Vector3 v = client.agent.LocalToWorld(new Point(shelf.x, shelf.y));
                    Vector3 forwardTurn = v - client.cacheTransform.position;
                    // Flattening to the horizontal plane keeps the client upright, and the
                    // sqrMagnitude test below skips LookRotation when the target is directly above
                    // or at the client.
                    forwardTurn.y = 0.0f;

                    if (forwardTurn.sqrMagnitude > 0.0f)
                    {
                        // Eases the turn with a factor of 20 times the frame time, so it is not
                        // snapped in one frame.
                        client.cacheTransform.rotation = Quaternion.Lerp(client.cacheTransform.rotation, Quaternion.LookRotation(forwardTurn), 20.0f * Timer.deltaTime);
                    }
                }
                else
                {
                    MapNode node = queue.queuePoint[index];
                    Vector3 v = client.agent.LocalToWorld(new Point(node.x, node.y));
                    Vector3 forwardTurn = v - client.cacheTransform.position;
                    forwardTurn.y = 0.0f;

                    if (forwardTurn.sqrMagnitude > 0.0f)
                    {
                        client.cacheTransform.rotation = Quaternion.Lerp(client.cacheTransform.rotation, Quaternion.LookRotation(forwardTurn), 20.0f * Timer.deltaTime);
                    }
                }
            }
        }
    }

    /// <summary>
    /// True when this widget's queue has no clerk or already has this clerk; SetClerk below applies
    /// the same test and then assigns.
    /// </summary>
    public bool IsCanSetUnit(StoreWidgetManager.Widget unit, Clerk clerk)
    {
        for (int i = 0; i < checkoutQueue.Count; i++)
        {
            PayQueue queue = checkoutQueue[i];
            if (queue.Widget == unit)
            {
                if (queue.clerk == null || queue.clerk == clerk)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public bool SetClerk(StoreWidgetManager.Widget unit, Clerk clerk)
    {
        for (int i = 0; i < checkoutQueue.Count; i++)
        {
            PayQueue queue = checkoutQueue[i];
            if (queue.Widget == unit)
            {
                if (queue.clerk == null || queue.clerk == clerk)
                {
                    queue.clerk = clerk;
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Clears the clerk on every queue bound to the widget.
    /// </summary>
    public void FreeClerk(StoreWidgetManager.Widget unit)
    {
        for (int i = 0; i < checkoutQueue.Count; i++)
        {
            PayQueue queue = checkoutQueue[i];
            if (queue.Widget == unit)
            {
                queue.clerk = null;
            }
        }
    }

    /// <summary>
    /// Disposes each queue before emptying the list.
    /// </summary>
    public void Dispose()
    {
        for (int i = 0; i < this.checkoutQueue.Count; i++)
        {
            PayQueue queue = this.checkoutQueue[i];
            queue.Dispose();
        }

        checkoutQueue.Clear();
    }

    /// <summary>
    /// A client may pay only from the front of a queue that has a clerk.
    /// </summary>
    public bool CanPay(ClientAI client)
    {
        for (int i = 0; i < checkoutQueue.Count; i++)
        {
            PayQueue queue = checkoutQueue[i];
            if (queue.ContainsClient(client) && queue.aiQueue.IndexOf(client) == 0 && queue.clerk != null)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Runs the clerk's checkout for the client over several frames. The first call claims the
    /// queue's checkout for this client and returns false. Each later call by the same client adds
    /// the frame time and scrubs the checkout animation to time / collectMoneySpeed. For example,
    /// with speed 2 and 0.5 s frames, the fourth advancing call reaches 2 and returns true. Other
    /// clients in the same queue get false while the claim is held.
    /// </summary>
    public bool IsClerkCheckOutComplete(ClientAI client)
    {
        for (int i = 0; i < checkoutQueue.Count; i++)
        {
            PayQueue queue = checkoutQueue[i];
            if (queue.aiQueue.Contains(client))
            {
                if (queue.data.checkoutData.isCheckOuting == false)
                {
                    queue.data.checkoutData.isCheckOuting = true;
                    queue.data.checkoutData.ai = client;
                    queue.data.checkoutData.time = 0.0f;
                    // Needs a clerk on the queue; the animation is only rewound here, and sampling
                    // starts on the next call.
                    queue.clerk.cacheAnimation["收银"].time = 0.0f;
                }
                else if (queue.data.checkoutData.ai == client)
                {
                    // Time is still zero only on the first advancing call, so the playing
                    // animation is stopped once before manual sampling takes over.
                    if (queue.data.checkoutData.time == 0.0f)
                    {
                        queue.clerk.cacheAnimation.Stop();
                    }

                    float waitTime = queue.clerk.collectMoneySpeed;
                    queue.data.checkoutData.time += Timer.deltaTime;
                    float progress = queue.data.checkoutData.time / waitTime;
                    AnimationState state = queue.clerk.cacheAnimation["收银"];
                    state.time = state.length * progress;
                    state.enabled = true;
                    state.weight = 1;
                    queue.clerk.cacheAnimation.Sample();

                    // A full cycle completes the checkout and frees the claim for the next client.
                    if (queue.data.checkoutData.time >= waitTime)
                    {
                        queue.data.checkoutData.time = 0.0f;
                        queue.data.checkoutData.isCheckOuting = false;
                        queue.data.checkoutData.ai = null;
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Copies width, height and wall flags from the A* grid into fresh nodes and keeps the manager
    /// for later world-space conversions.
    /// </summary>
    public void InitMap(AStarManager astarManager)
    {
        this.astarManager = astarManager;
        width = astarManager.aStar.Width;
        height = astarManager.aStar.Height;
        map = new MapNode[width, height];

        for (int i = 0; i < this.height; i++)
        {
            for (int j = 0; j < this.width; j++)
            {
                map[j, i] = new MapNode()
                {
                    x = j,
                    y = i,
                    isWall = astarManager.aStar.IsWall(j, i, null)
                };
            }
        }
    }

    /// <summary>
    /// Reuses the given queue or creates one, initialises it at (x, y) for this grid size and
    /// widget, and adds it only if it is not already listed.
    /// </summary>
    public PayQueue NewCharacterQueue(int x, int y, StoreWidgetManager.Widget unit, PayQueue queue)
    {
        if (queue == null)
        {
            queue = new PayQueue();
        }
        queue.Init(x, y, width, height, unit);
        if (!checkoutQueue.Contains(queue))
        {
            checkoutQueue.Add(queue);
        }
        return queue;
    }

    /// <summary>
    /// For each queue, finds the other queue whose first point is nearest in world space. The
    /// queue's growth direction is stored as the negated ground-plane (x, z) vector toward it, so
    /// lines tend to grow apart. With a single queue the direction stays (0, 0), which
    /// HandleCharacterQueue treats as positive x. Every queue needs at least one point, and InitMap
    /// must have set astarManager.
    /// </summary>
    public void ConfigCharacterQueue()
    {
        for (int i = 0; i < this.checkoutQueue.Count; i++)
        {
            PayQueue queue = this.checkoutQueue[i];

            MapNode node = queue.queuePoint[0];
            Vector3 startPoint = this.astarManager.LocalToWorld(new Point(node.x, node.y));

            Vector2 direction = new Vector2();

            float distance = float.MaxValue;
            for (int j = 0; j < this.checkoutQueue.Count; j++)
            {
                PayQueue queueCompear = this.checkoutQueue[j];
                if (queue != queueCompear)
                {
                    node = queueCompear.queuePoint[0];
                    Vector3 endPoint = this.astarManager.LocalToWorld(new Point(node.x, node.y));

                    Vector3 dir = endPoint - startPoint;

                    if (dir.sqrMagnitude < distance)
                    {
                        distance = dir.sqrMagnitude;
                        direction.x = dir.x;
                        direction.y = dir.z;
                    }
                }
            }

            // Negated so growth points away from the nearest neighbour instead of toward it.
            queue.data.direction = new float[] { -direction.x, -direction.y };
        }
    }

    /// <summary>
    /// Resets each queue's growth state with a limit of 10, then runs growth passes until
    /// FindNextPoint reports that every queue has finished.
    /// </summary>
    public void CalculateQueue()
    {
        int limit = 10;
        int lenght = 0 ;

        for (int i = 0; i < this.checkoutQueue.Count; i++)
        {
            PayQueue queue = this.checkoutQueue[i];
            queue.InitCalculateQueue(limit);
        }

        while (true)
        {
            bool isbreak = false;
            if (this.FindNextPoint(ref lenght, limit) == true)
            {
                isbreak = true;
                break;
            }

            if (isbreak)
            {
                break;
            }
        }
    }

    // 计算后续节点
    public bool FindNextPoint(ref int pointCount ,int maxLength = 8)
    {
        // One growth pass: each queue gains at most one cell. Afterwards the total point count
        // across queues is written to pointCount, and the method returns true only when all queues
        // are complete.
        for (int i = 0; i < this.checkoutQueue.Count; i++)
        {
            PayQueue queue = this.checkoutQueue[i];

            HandleCharacterQueue(queue);
        }

        int addUp = 0;
        bool isAllComplete = true;
        for (int i = 0; i < this.checkoutQueue.Count; i++)
        {
            addUp += this.checkoutQueue[i].queuePoint.Count;
            // A queue still marked isPlayback counts as unfinished even when isComplete is set.
            if (this.checkoutQueue[i].data.isComplete == false || this.checkoutQueue[i].data.isPlayback == true)
            {
                isAllComplete = false;
            }
        }
        pointCount = addUp;

        if (isAllComplete)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same single growth pass as FindNextPoint, without the completion summary.
    /// </summary>
    public void PlaybackQueue(int maxLength = 8)
    {
        for (int i = 0; i < this.checkoutQueue.Count; i++)
        {
            PayQueue queue = this.checkoutQueue[i];

            HandleCharacterQueue(queue);
        }
    }

    /// <summary>
    /// Extends the queue from its last point by one cell, or marks it complete. A non-zero
    /// limitLenght ends growth once that many points exist. The queue needs at least one point and
    /// a two-element direction.
    /// </summary>
    private void HandleCharacterQueue(PayQueue queue)
    {
        if (queue.data.limitLenght != 0)
        {
            if (queue.queuePoint.Count >= queue.data.limitLenght)
            {
                queue.data.isComplete = true;
                return;
            }
        }

        if (queue.data.isComplete == false)
        {
            NodeDirection[] directions = new NodeDirection[4];

            int queueLenght = queue.queuePoint.Count;
            MapNode node = queue.queuePoint[queueLenght - 1];
            int x = node.x;
            int y = node.y;

            Vector2 dir = new Vector2(queue.data.direction[0], queue.data.direction[1]);

            directions[0] = NodeDirection.Top;
            directions[1] = NodeDirection.Bottom;

            // Vertical steps are always tried first, Top then Bottom. The horizontal order then
            // follows the sign of the stored x direction, so with x = -3 Left is tried before
            // Right.
            if (dir.x >= 0)
            {
                directions[2] = NodeDirection.Right;
                directions[3] = NodeDirection.Left;
            }
            else
            {
                directions[2] = NodeDirection.Left;
                directions[3] = NodeDirection.Right;
            }

            bool isNothingAdded = true;
            for (int i = 0; i < directions.Length; i++)
            {
                if (TestPoint(directions[i], queue, node))
                {
                    isNothingAdded = false;
                    break;
                }
            }

            // A dead end on all four sides ends this queue's growth.
            if (isNothingAdded)
            {
                queue.data.isComplete = true;
            }
        }
    }

    private bool IsAvailable(int x, int y)
    {
        // True only for coordinates inside the grid.
        if (x < 0 || x >= this.width|| y < 0 || y >= this.height)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Accepts the neighbour in the given direction when it is in range, not a wall in the shared
    /// map and not blocked in the queue's closeList. Only the changed axis is bounds-checked, since
    /// the other coordinate comes from a node already in the grid.
    /// </summary>
    private bool TestPoint(NodeDirection dir, PayQueue queue, MapNode node)
    {
        int x = node.x;
        int y = node.y;

        switch (dir)
        {
            case NodeDirection.Top:
                x = node.x;
                y = node.y + 1;

                if (y < this.height)
                {
                    if (!map[x, y].isWall && queue.closeList[x, y].isWall == false)
                    {
                        MapNode newNode = new MapNode() { x = x, y = y };
                        // Claiming the cell as a wall keeps this and every other queue from
                        // reusing it. Save then persists it as a wall.
                        map[x, y].isWall = true;

                        queue.queuePoint.Add(newNode);
                        return true;
                    }
                }
                break;
            case NodeDirection.Right:
                x = node.x + 1;
                y = node.y;

                if (x < this.width)
                {
                    if (!map[x, y].isWall && queue.closeList[x, y].isWall == false)
                    {
                        MapNode newNode = new MapNode() { x = x, y = y };
                        map[x, y].isWall = true;

                        queue.queuePoint.Add(newNode);
                        return true;
                    }
                }
                break;
            case NodeDirection.Left:
                x = node.x - 1;
                y = node.y;

                if (x >= 0)
                {
                    if (!map[x, y].isWall && queue.closeList[x, y].isWall == false)
                    {
                        MapNode newNode = new MapNode() { x = x, y = y };
                        map[x, y].isWall = true;

                        queue.queuePoint.Add(newNode);
                        return true;
                    }
                }
                break;
            case NodeDirection.Bottom:
                x = node.x;
                y = node.y - 1;

                if (y >= 0)
                {
                    if (!map[x, y].isWall && queue.closeList[x, y].isWall == false)
                    {
                        MapNode newNode = new MapNode() { x = x, y = y };
                        map[x, y].isWall = true;

                        queue.queuePoint.Add(newNode);
                        return true;
                    }
                }
                break;
        }

        return false;
    }
}
