using UnityEngine;
using System.Collections.Generic;
using SettlersEngine;

/// <summary>
/// What a clerk does, by post (EmployeeManagerUI.STATUS_TYPE), on the game clock:
/// - 收銀員 works a register: it joins a CheckOutQueue without a clerk, and the queue walks it to
///   the register and serves customers (each costs 2 power). With no free register it wanders.
/// - 店員 restocks: it walks to a shelf with a slot at or below Clerk.restockPercent (and stock in
///   the store's storage), stands there SHELF_TIME seconds with the 货架 clip, then fills the
///   shelf from storage with Widget.SupplyGoods (one power per two items).
/// - 清潔員 sweeps: it walks to a random cell, looks around (扫视) CLEAN_TIME seconds, and adds 1
///   to the player's clean value for 2 power.
/// - 副店長 and 店長 restock first; with no shelf to fill they take a register that has customers
///   waiting and no clerk, and leave it after MANAGER_REGISTER_IDLE seconds without customers.
/// Below TIRED_POWER the clerk takes a break: it walks to the 休息点 node, rests REST_TIME seconds
/// and comes back with full power. A fired clerk walks to the 大门 node and leaves the store.
/// Customers served at the register add nice / 20 each to the player's redHeart.
/// All state that is saved lives in data; the shelf being restocked is not saved, so a loaded
/// clerk on its way to a shelf decides again.
/// </summary>
public class ClerkAI
{
    public enum AIState
    {
        Idle,
        Wander,
        GotoShelf,
        SupplyGoods,
        CollectMoney,
        GotoClean,
        Clean,
        GotoRest,
        Rest,
        Leave,
    }

    // Saved beside ClientAI.PhizType in the same file, so its XML name must differ.
    [System.Xml.Serialization.XmlType("ClerkPhizType")]
    public enum PhizType
    {
        None,
        Tired,
        Happy,
    }

    public const string POST_CASHIER = "收銀員";
    public const string POST_CLERK = "店員";
    public const string POST_CLEANER = "清潔員";
    public const string POST_VICE_MANAGER = "副店長";
    public const string POST_MANAGER = "店長";

    /// <summary>
    /// Widget.SupplyGoods also stops when power falls below 10.
    /// </summary>
    public const int TIRED_POWER = 10;
    public const float IDLE_TIME = 0.5f;
    public const float WANDER_WAIT_TIME = 2f;
    public const float SHELF_TIME = 2f;
    public const float CLEAN_TIME = 2f;
    public const int CLEAN_POWER = 2;
    public const float REST_TIME = 20f;
    public const float MANAGER_REGISTER_IDLE = 3f;
    public const float PHIZ_TIME = 2f;

    public Clerk clerk;
    public ClerkAIFeature data = new ClerkAIFeature();

    StoreWidgetManager.Widget mShelf;
    int mLastPower;

    public ClerkAI(Clerk clerk)
    {
        this.clerk = clerk;
    }

    /// <summary>
    /// The shelf this clerk is on its way to or restocking, or null.
    /// </summary>
    public StoreWidgetManager.Widget targetShelf
    {
        get { return mShelf; }
    }

    PlayerStore store
    {
        get { return clerk.cacheStore; }
    }

    SpatialAStarAgent agent
    {
        get { return clerk.agent; }
    }

    bool isArrived
    {
        get { return agent.state == SpatialAStarAgent.AgentState.Stopped; }
    }

    static bool IsManager(string post)
    {
        return post == POST_MANAGER || post == POST_VICE_MANAGER;
    }

    /// <summary>
    /// Asked by CheckOutQueue every frame: a clerk keeps its register only while it is in the
    /// CollectMoney state and not on a break.
    /// </summary>
    public bool IsCanCollectMoney()
    {
        return data.state == AIState.CollectMoney && !data.isTakeABreak;
    }

    public void InitState()
    {
        mShelf = null;
        data.isTakeABreak = false;
        data.restTime = 0;
        data.phizType = PhizType.None;
        data.phizTime = 0;
        GotoState(AIState.Idle);
    }

    public void GotoState(AIState state)
    {
        if (state != AIState.GotoShelf && state != AIState.SupplyGoods)
        {
            mShelf = null;
        }
        if (data.state != AIState.CollectMoney || state != AIState.CollectMoney)
        {
            clerk.data.animation.StopAnimation();
        }
        data.state = state;
        data.time = 0;
        mLastPower = clerk.power;
    }

    public void Fire()
    {
        data.isTakeABreak = false;
        agent.TargetTo(PlayerStore.ASTRTMAP_NODE_STOREDOOR);
        GotoState(AIState.Leave);
    }

    /// <summary>
    /// Walks to a random free cell of the store's inside map. CheckOutQueue calls it for a
    /// cashier whose register is gone or when every register is taken.
    /// </summary>
    public void TargetRandomPoint()
    {
        if (store == null || store.insideAstar == null || store.insideAstar.aStar == null)
        {
            return;
        }
        SpatialAStar<AStarPathNode, object> map = store.insideAstar.aStar;
        List<Point> free = new List<Point>();
        for (int y = 0; y < map.Height; y++)
        {
            for (int x = 0; x < map.Width; x++)
            {
                if (!map.IsWall(x, y, null))
                {
                    free.Add(new Point(x, y));
                }
            }
        }
        if (free.Count > 0)
        {
            agent.target = free[Random.Range(0, free.Count)];
        }
    }

    public void Update()
    {
        float dt = Timer.deltaTime;
        if (dt <= 0)
        {
            return;
        }
        data.time += dt;
        if (data.phizTime > 0)
        {
            data.phizTime -= dt;
            if (data.phizTime <= 0)
            {
                data.phizTime = 0;
                data.phizType = PhizType.None;
            }
        }

        if (data.state != AIState.Leave && !data.isTakeABreak && clerk.power < TIRED_POWER)
        {
            TakeABreak();
        }

        switch (data.state)
        {
            case AIState.Idle:
                if (data.time >= IDLE_TIME)
                {
                    Decide();
                }
                break;
            case AIState.Wander:
                UpdateWander();
                break;
            case AIState.GotoShelf:
                if (!IsShelfValid())
                {
                    GotoState(AIState.Idle);
                }
                else if (isArrived)
                {
                    GotoState(AIState.SupplyGoods);
                }
                break;
            case AIState.SupplyGoods:
                UpdateSupplyGoods(dt);
                break;
            case AIState.CollectMoney:
                UpdateCollectMoney();
                break;
            case AIState.GotoClean:
                if (isArrived)
                {
                    GotoState(AIState.Clean);
                }
                break;
            case AIState.Clean:
                clerk.data.animation.PlayAnimation(AnimationHelper.SCAN, WrapMode.Loop);
                if (data.time >= CLEAN_TIME)
                {
                    RuntimeGame.inst.player.clean += 1;
                    clerk.power -= CLEAN_POWER;
                    GotoState(AIState.Idle);
                }
                break;
            case AIState.GotoRest:
                if (isArrived)
                {
                    GotoState(AIState.Rest);
                }
                break;
            case AIState.Rest:
                data.restTime += dt;
                if (data.restTime >= REST_TIME)
                {
                    clerk.power = clerk.data.maxPower;
                    data.isTakeABreak = false;
                    data.restTime = 0;
                    GotoState(AIState.Idle);
                }
                break;
            case AIState.Leave:
                if (isArrived)
                {
                    clerk.OnLeaveStore();
                }
                break;
        }
    }

    /// <summary>
    /// Picks the next job for the clerk's post.
    /// </summary>
    void Decide()
    {
        string post = clerk.post;
        if ((post == POST_CLERK || IsManager(post)) && FindShelf())
        {
            GotoState(AIState.GotoShelf);
            return;
        }
        if (post == POST_CASHIER)
        {
            GotoState(AIState.CollectMoney);
            return;
        }
        if (IsManager(post) && HasWaitingRegister())
        {
            GotoState(AIState.CollectMoney);
            return;
        }
        if (post == POST_CLEANER)
        {
            TargetRandomPoint();
            GotoState(AIState.GotoClean);
            return;
        }
        TargetRandomPoint();
        GotoState(AIState.Wander);
    }

    void UpdateWander()
    {
        // data.time counts from arrival, so the clerk stands a while before the next choice.
        if (!isArrived)
        {
            data.time = 0;
        }
        else if (data.time >= WANDER_WAIT_TIME)
        {
            Decide();
        }
    }

    void TakeABreak()
    {
        data.isTakeABreak = true;
        data.restTime = 0;
        ShowPhiz(PhizType.Tired);
        agent.TargetTo(PlayerStore.ASTRTMAP_NODE_REST);
        GotoState(AIState.GotoRest);
    }

    void ShowPhiz(PhizType type)
    {
        data.phizType = type;
        data.phizTime = PHIZ_TIME;
    }

    #region 补货

    bool IsShelfValid()
    {
        return mShelf != null && mShelf.shelfDec != null && store.widgetsManager.widgets.Contains(mShelf);
    }

    /// <summary>
    /// Claims the first shelf that needs stock and that no other clerk has claimed, and walks to
    /// a free Stand cell beside it (or to the shelf's own cell if it has none).
    /// </summary>
    bool FindShelf()
    {
        float percent = clerk.restockPercent;
        List<StoreWidgetManager.Widget> widgets = store.widgetsManager.widgets;
        for (int i = 0; i < widgets.Count; i++)
        {
            StoreWidgetManager.Widget widget = widgets[i];
            if (widget.shelfDec == null || !widget.IsLessStocking(percent) || IsClaimed(widget))
            {
                continue;
            }
            mShelf = widget;
            agent.target = FindStandPoint(widget);
            return true;
        }
        return false;
    }

    bool IsClaimed(StoreWidgetManager.Widget widget)
    {
        List<EmployeeManager.Employee> clerks = store.employeeManager.clerks;
        for (int i = 0; i < clerks.Count; i++)
        {
            Clerk other = clerks[i].clerk;
            if (other != null && other != clerk && other.cacheAI.targetShelf == widget)
            {
                return true;
            }
        }
        return false;
    }

    Point FindStandPoint(StoreWidgetManager.Widget widget)
    {
        SpatialAStar<AStarPathNode, object> map = store.insideAstar.aStar;
        List<DecorateModelPoint> points = widget.shelfDec.globalPoint;
        for (int i = 0; i < points.Count; i++)
        {
            DecorateModelPoint point = points[i];
            if (point.type != DecorateModelPointType.Stand)
            {
                continue;
            }
            int x = point.point.x;
            int y = point.point.y;
            if (x >= 0 && y >= 0 && x < map.Width && y < map.Height && !map.IsWall(x, y, null))
            {
                return new Point(x, y);
            }
        }
        return new Point(widget.decorateObject.x, widget.decorateObject.y);
    }

    void UpdateSupplyGoods(float dt)
    {
        if (!IsShelfValid())
        {
            GotoState(AIState.Idle);
            return;
        }
        // Turns to the shelf as CheckOutQueue turns a cashier to its register.
        Vector3 dir = agent.LocalToWorld(new Point(mShelf.decorateObject.x, mShelf.decorateObject.y)) - agent.worldPosition;
        dir.y = 0;
        if (dir.sqrMagnitude > 0)
        {
            agent.worldRotation = Quaternion.Lerp(agent.worldRotation, Quaternion.LookRotation(dir), 20 * dt);
        }
        clerk.data.animation.PlayAnimation(AnimationHelper.SHELF, WrapMode.Loop);
        if (data.time < SHELF_TIME)
        {
            return;
        }

        int before = CountGoods(mShelf);
        int remainPower;
        bool isTired = mShelf.SupplyGoods(clerk.power, out remainPower);
        clerk.power = remainPower;
        if (CountGoods(mShelf) > before)
        {
            GameMission.OnClerkLoadGoods(clerk);
            ShowPhiz(PhizType.Happy);
        }
        if (isTired || clerk.power < TIRED_POWER)
        {
            TakeABreak();
        }
        else
        {
            GotoState(AIState.Idle);
        }
    }

    static int CountGoods(StoreWidgetManager.Widget widget)
    {
        int count = 0;
        for (int i = 0; i < widget.WidgetShelf.data.Count; i++)
        {
            count += widget.WidgetShelf.data[i].number;
        }
        return count;
    }

    #endregion 补货

    #region 收银

    CheckOutQueue.Queue FindQueue(Clerk target)
    {
        List<CheckOutQueue.Queue> queues = store.checkoutQueue.queueList;
        for (int i = 0; i < queues.Count; i++)
        {
            if (queues[i].clerk == target)
            {
                return queues[i];
            }
        }
        return null;
    }

    bool HasWaitingRegister()
    {
        List<CheckOutQueue.Queue> queues = store.checkoutQueue.queueList;
        for (int i = 0; i < queues.Count; i++)
        {
            if (queues[i].clerk == null && queues[i].widget != null && queues[i].clients.Count > 0)
            {
                return true;
            }
        }
        return false;
    }

    void UpdateCollectMoney()
    {
        string post = clerk.post;
        if (post != POST_CASHIER && !IsManager(post))
        {
            GotoState(AIState.Idle);
            return;
        }
        CheckOutQueue.Queue queue = FindQueue(clerk);
        if (queue != null)
        {
            // CheckOutQueue walks the clerk, plays 收银 and takes 2 power per customer served.
            int heart = (mLastPower - clerk.power) / 2 * (clerk.nice / 20);
            if (heart > 0)
            {
                RuntimeGame.inst.player.redHeart += heart;
            }
            mLastPower = clerk.power;
            if (IsManager(post))
            {
                if (queue.clients.Count > 0)
                {
                    data.time = 0;
                }
                else if (data.time >= MANAGER_REGISTER_IDLE)
                {
                    GotoState(AIState.Idle);
                }
            }
            return;
        }
        mLastPower = clerk.power;
        if (IsManager(post))
        {
            if (HasWaitingRegister())
            {
                store.checkoutQueue.Join(clerk);
            }
            else
            {
                GotoState(AIState.Idle);
            }
            return;
        }
        if (FindQueue(null) != null)
        {
            store.checkoutQueue.Join(clerk);
            data.time = 0;
        }
        else if (isArrived && data.time >= WANDER_WAIT_TIME)
        {
            // Every register is taken (or there is none): walk about and look again.
            TargetRandomPoint();
            data.time = 0;
        }
    }

    #endregion 收银

    public void Dispose()
    {
        mShelf = null;
    }
}
