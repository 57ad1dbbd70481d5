using UnityEngine;
using System.Collections.Generic;
using SettlersEngine;
using Com.Data.Pool;

/// <summary>
/// One customer of a store. ClientSpawner brings it in at the street map's 出生点; it walks to the
/// 大门, steps onto the store's inside map, picks a shelf stocking what its CharacterSet asks for
/// (one requirement drawn by percent: a product NAME, CLASS or sort TYPE), walks there, looks
/// (扫视) and takes the goods (拿货, TakedProduct), queues at a register (CheckOutQueue, which
/// calls PayMoneySucess and GotoState(LeaveDoor) once a clerk has collected), walks out of the
/// 大门 and on to the 离开点, and is then disposed and returned to the ObjectPool. A customer
/// who finds nothing, cannot reach its shelf in time or waits too long in line leaves unhappy;
/// unpaid goods go back to the store's storage.
/// Everything saved lives in data (ClientAIFeature) and agent.data (AStarAgentFeature). The 3D
/// model, shadow and emotion icon exist only while the store runs in the foreground:
/// RunInBackground(false) builds them with CharacterCreator, RunInBackground(true) destroys them,
/// and the walk and the shopping go on either way.
/// </summary>
public class ClientAI
{
    public enum ClientState
    {
        /// <summary>
        /// On the street map, walking from 出生点 to the 大门.
        /// </summary>
        EnterStore,
        /// <summary>
        /// Inside: picking a shelf with the wanted goods and walking to it.
        /// </summary>
        FindProduct,
        /// <summary>
        /// At the shelf: looking (扫视), then taking the goods (拿货).
        /// </summary>
        TakeProduct,
        /// <summary>
        /// In line at a register (CheckOutQueue.Join) until paid.
        /// </summary>
        JoinCheckout,
        /// <summary>
        /// Inside: walking to the 大门.
        /// </summary>
        LeaveDoor,
        /// <summary>
        /// On the street map, walking from the 大门 to the 离开点; disposed there.
        /// </summary>
        LeaveMap,
    }

    public enum PhizType
    {
        None,
        Happy,
        Unhappy,
    }

    /// <summary>
    /// Seconds of game time (Timer.deltaTime): looking at the shelf, taking the goods, the longest
    /// search for a shelf, the longest wait in line without being served, and how long an emotion
    /// shows.
    /// </summary>
    public const float SCAN_TIME = 1f;
    public const float TAKE_TIME = 1f;
    public const float SHOPPING_TIME_LIMIT = 30f;
    public const float CHECKOUT_PATIENCE = 60f;
    public const float PHIZ_TIME = 2f;

    /// <summary>
    /// Outline thickness of customers (clerks use 0.01), as CharacterCreator sets it.
    /// </summary>
    public const float OUTLINE_SIZE = 0.007f;

    public ClientAIFeature data = new ClientAIFeature();
    public SpatialAStarAgent agent = new SpatialAStarAgent();
    public PlayerStore cacheStore;

    public GameObject cacheGameObject;
    public Transform cacheTransform;
    public Animation cacheAnimation;
    public Renderer cacheRenderer;
    public GameObject cacheShadow;
    public Renderer cacheShadowRenderer;
    public UISprite cachePhizSprite;

    public ClientAI()
    {
    }

    /// <summary>
    /// Sets up a new customer of store standing at the street map's 出生点 (GameSaver then puts the
    /// saved state back with LoadFeature). Note the face order: skin, mouth, eye. The walking speed
    /// comes from set.speed ("1.2", or a range "0.8~1.2"), the requirement is drawn from
    /// set.requirement by percent. The model is built when the store is in the foreground.
    /// </summary>
    public void Initialize(PlayerStore store, int characterSetIndex, string status, bool isMan, int skin, int mouth, int eye, CharacterSettingData.CharacterSet set)
    {
        cacheStore = store;
        agent.store = store;

        data.name = status;
        data.clientHash = System.Guid.NewGuid().ToString("N");
        data.characterSetIndex = characterSetIndex;
        data.status = status;
        data.isMan = isMan;
        data.meshSkinType = skin;
        data.meshMouthType = mouth;
        data.meshEyeType = eye;
        data.outlineSize = OUTLINE_SIZE;
        data.speed = ParseSpeed(set.speed, data.speed);
        agent.data.speed = data.speed;
        data.productRequirement = DrawRequirement(set);
        data.takedProduct.Init(store);
        data.shoppingTime = 0;
        data.stateTime = 0;
        data.phizType = PhizType.None;
        data.phizTime = 0;

        data.isOutside = true;
        agent.isOutside = true;
        List<Point> points = store.outsideAstar.FindNodePoint(PlayerStore.ASTRTMAP_NODE_ENTERMAP);
        if (points.Count > 0)
        {
            agent.worldPosition = store.outsideAstar.LocalToWorld(points[Random.Range(0, points.Count)]);
        }
        GotoState(ClientState.EnterStore);

        RunInBackground(store.data.isRunInBackground);
    }

    /// <summary>
    /// Puts saved state back after Initialize. The saved taken goods are kept (only their store is
    /// set), and the model, if any, is moved to the saved place and resumes the saved clip.
    /// </summary>
    public void LoadFeature(ClientAIFeature feature, AStarAgentFeature agentFeature)
    {
        data = feature;
        data.takedProduct.store = cacheStore;
        agent.data = agentFeature;
        agent.store = cacheStore;
        RunInBackground(cacheStore.data.isRunInBackground);
    }

    public void RunInBackground(bool isBackground)
    {
        data.isRunInBackground = isBackground;
        if (isBackground)
        {
            DestroyModel();
            return;
        }
        if (cacheGameObject == null)
        {
            CreateModel();
        }
        cacheTransform.position = agent.worldPosition;
        cacheTransform.rotation = agent.worldRotation;
        data.animation.Initialize(cacheTransform, cacheAnimation);
        UpdatePhiz();
    }

    /// <summary>
    /// Called every frame by PlayerStore.Update, in the background too.
    /// </summary>
    public void Update()
    {
        if (cacheStore == null)
        {
            return;
        }
        agent.Update();
        UpdateState();
        // The customer may have left the map and been disposed just now.
        if (cacheStore == null)
        {
            return;
        }
        if (data.phizType != PhizType.None)
        {
            data.phizTime -= Timer.deltaTime;
            if (data.phizTime <= 0)
            {
                data.phizType = PhizType.None;
                data.phizTime = 0;
            }
        }
        if (!data.isRunInBackground && cacheGameObject != null)
        {
            cacheTransform.position = agent.worldPosition;
            cacheTransform.rotation = agent.worldRotation;
            data.animation.Update();
            UpdatePhiz();
        }
    }

    /// <summary>
    /// The state's entry work runs on the customer's next Update.
    /// </summary>
    public void GotoState(ClientState state)
    {
        data.state = state;
        data.isEnterState = true;
        data.isScanning = false;
        data.animation.StopAnimation();
    }

    /// <summary>
    /// Called by CheckOutQueue when the clerk has collected: the goods are paid (money, with the
    /// advert bonus) and their happiness is added to the player's.
    /// </summary>
    public void PayMoneySucess()
    {
        // AddHappy must come first: paying clears the taken count.
        int happy = data.takedProduct.AddHappy();
        data.takedProduct.PayForProduct();
        if (happy > 0)
        {
            RuntimeGame.inst.player.happy += happy;
        }
        data.isScanning = false;
        ShowPhiz(PhizType.Happy);
    }

    /// <summary>
    /// Leaves the store's list, destroys the model and goes back to the ObjectPool clean, so the
    /// spawner can take it out again. A second call does nothing.
    /// </summary>
    public void Dispose()
    {
        DestroyModel();
        if (cacheStore == null)
        {
            return;
        }
        cacheStore.clientList.Remove(this);
        cacheStore = null;
        data.takedProduct.Dispose();
        data.Dispose();
        data = new ClientAIFeature();
        agent = new SpatialAStarAgent();

        ObjectPool pool = Singleton<ObjectPool>.IN;
        if (pool != null)
        {
            pool.ReturnObject<ClientAI>(this);
        }
    }

    /// <summary>
    /// Sets the thickness of the shader's drawn outline.
    /// </summary>
    public void SetOutlineSize(float size)
    {
        data.outlineSize = size;
        if (cacheRenderer == null)
        {
            return;
        }
        Material[] mats = cacheRenderer.sharedMaterials;
        for (int i = 0; i < mats.Length; i++)
        {
            if (mats[i] != null)
            {
                mats[i].SetFloat("_Outline", size);
            }
        }
    }

    #region 状态

    void UpdateState()
    {
        bool isEnter = data.isEnterState;
        data.isEnterState = false;
        switch (data.state)
        {
            case ClientState.EnterStore:
                UpdateEnterStore(isEnter);
                break;
            case ClientState.FindProduct:
                UpdateFindProduct(isEnter);
                break;
            case ClientState.TakeProduct:
                UpdateTakeProduct(isEnter);
                break;
            case ClientState.JoinCheckout:
                UpdateJoinCheckout(isEnter);
                break;
            case ClientState.LeaveDoor:
                UpdateLeaveDoor(isEnter);
                break;
            case ClientState.LeaveMap:
                UpdateLeaveMap(isEnter);
                break;
        }
    }

    void UpdateEnterStore(bool isEnter)
    {
        if (isEnter)
        {
            agent.TargetTo(PlayerStore.ASTRTMAP_NODE_STOREDOOR);
        }
        if (agent.state == SpatialAStarAgent.AgentState.Stopped)
        {
            // Through the door: from the street map onto the store's own map.
            MoveToNode(false, PlayerStore.ASTRTMAP_NODE_STOREDOOR);
            GotoState(ClientState.FindProduct);
        }
    }

    void UpdateFindProduct(bool isEnter)
    {
        if (isEnter)
        {
            if (!ChooseShelf())
            {
                LeaveWithoutGoods();
                return;
            }
        }
        data.shoppingTime += Timer.deltaTime;
        if (data.shoppingTime > SHOPPING_TIME_LIMIT)
        {
            LeaveWithoutGoods();
            return;
        }
        // The goods may be sold out, or the shelf moved or sold, on the way.
        WidgetShelf.ShelfProduct product = data.takedProduct.FindProduct();
        if (product == null || product.number == 0)
        {
            data.isEnterState = true;
            return;
        }
        if (agent.state == SpatialAStarAgent.AgentState.Stopped)
        {
            if (agent.data.positionPoint == agent.data.targetPoint)
            {
                GotoState(ClientState.TakeProduct);
            }
            else
            {
                // No way to that stand point: choose again.
                data.isEnterState = true;
            }
        }
    }

    void UpdateTakeProduct(bool isEnter)
    {
        if (isEnter)
        {
            data.stateTime = SCAN_TIME + TAKE_TIME;
            data.animation.PlayAnimation(AnimationHelper.SCAN, WrapMode.Loop);
        }
        StoreWidgetManager.Widget widget = data.takedProduct.FindWidget();
        if (widget == null)
        {
            GotoState(data.takedProduct.isTaked ? ClientState.JoinCheckout : ClientState.FindProduct);
            return;
        }
        ShelfDecorate shelf = widget.shelfDec;
        if (shelf != null)
        {
            Vector3 dir = agent.LocalToWorld(new Point(shelf.x, shelf.y)) - agent.worldPosition;
            dir.y = 0;
            if (dir.sqrMagnitude > 0)
            {
                agent.worldRotation = Quaternion.Lerp(agent.worldRotation, Quaternion.LookRotation(dir), data.rotSpeed * Timer.deltaTime);
            }
        }

        data.stateTime -= Timer.deltaTime;
        if (!data.takedProduct.isTaked && data.stateTime <= TAKE_TIME)
        {
            if (!data.takedProduct.TakeProduct(widget, data.takedProduct.FindProduct()))
            {
                // Someone was quicker: look for another shelf.
                GotoState(ClientState.FindProduct);
                return;
            }
            cacheStore.hasGoodsClientNum++;
            widget.decorateObject.UpdateItemPlacement();
            data.animation.PlayAnimation(AnimationHelper.TAKE, WrapMode.ClampForever);
        }
        if (data.stateTime <= 0)
        {
            GotoState(ClientState.JoinCheckout);
        }
    }

    void UpdateJoinCheckout(bool isEnter)
    {
        if (isEnter)
        {
            data.stateTime = CHECKOUT_PATIENCE;
        }
        // Join walks the customer to its place in line, or to the door when no line has room, and
        // then sends it off with LeaveDoor.
        cacheStore.checkoutQueue.Join(this);
        if (data.state != ClientState.JoinCheckout)
        {
            return;
        }
        CheckOutQueue.Queue queue = FindCheckOutQueue();
        bool isServed = queue != null && queue.clerk != null && queue.clients.IndexOf(this) == 0;
        // Standing at the register's scanner while the clerk collects.
        data.isScanning = isServed && agent.state == SpatialAStarAgent.AgentState.Stopped;
        if (!isServed)
        {
            data.stateTime -= Timer.deltaTime;
            if (data.stateTime <= 0)
            {
                ShowPhiz(PhizType.Unhappy);
                GotoState(ClientState.LeaveDoor);
            }
        }
    }

    void UpdateLeaveDoor(bool isEnter)
    {
        if (isEnter)
        {
            if (data.takedProduct.isTaked)
            {
                // Not paid: the goods go back to the store's storage.
                data.takedProduct.ReturnProductToStore();
                ShowPhiz(PhizType.Unhappy);
            }
            if (data.isOutside)
            {
                GotoState(ClientState.LeaveMap);
                return;
            }
            agent.TargetTo(PlayerStore.ASTRTMAP_NODE_STOREDOOR);
        }
        if (agent.state == SpatialAStarAgent.AgentState.Stopped)
        {
            MoveToNode(true, PlayerStore.ASTRTMAP_NODE_STOREDOOR);
            GotoState(ClientState.LeaveMap);
        }
    }

    void UpdateLeaveMap(bool isEnter)
    {
        if (isEnter)
        {
            agent.TargetTo(PlayerStore.ASTRTMAP_NODE_LEAVEMAP);
        }
        if (agent.state == SpatialAStarAgent.AgentState.Stopped)
        {
            Dispose();
        }
    }

    void LeaveWithoutGoods()
    {
        cacheStore.noGoodsClientNum++;
        ShowPhiz(PhizType.Unhappy);
        GotoState(ClientState.LeaveDoor);
    }

    #endregion 状态

    #region 购物

    /// <summary>
    /// Picks at random one shelf slot holding goods that meet the requirement and has a free
    /// stand point, remembers it in data.takedProduct and walks there. False when there is none.
    /// </summary>
    bool ChooseShelf()
    {
        List<StoreWidgetManager.Widget> widgets = new List<StoreWidgetManager.Widget>();
        List<WidgetShelf.ShelfProduct> products = new List<WidgetShelf.ShelfProduct>();
        List<List<Point>> stands = new List<List<Point>>();
        for (int i = 0; i < cacheStore.widgetsManager.widgets.Count; i++)
        {
            StoreWidgetManager.Widget widget = cacheStore.widgetsManager.widgets[i];
            ShelfDecorate shelf = widget.shelfDec;
            if (shelf == null || widget.decorateProduct.setting.decorateName == "收銀機")
            {
                continue;
            }
            List<Point> points = FindStandPoints(shelf);
            if (points.Count == 0)
            {
                continue;
            }
            for (int j = 0; j < widget.WidgetShelf.data.Count; j++)
            {
                WidgetShelf.ShelfProduct product = widget.WidgetShelf.data[j];
                if (product.number > 0 && IsRequired(product.productSettingIndex))
                {
                    widgets.Add(widget);
                    products.Add(product);
                    stands.Add(points);
                }
            }
        }
        if (widgets.Count == 0)
        {
            return false;
        }
        int index = Random.Range(0, widgets.Count);
        data.takedProduct.widgetUID = widgets[index].UID;
        data.takedProduct.productSettingIndex = products[index].productSettingIndex;
        agent.target = stands[index][Random.Range(0, stands[index].Count)];
        return true;
    }

    /// <summary>
    /// The shelf's Stand points that lie on the store's map and are not walls.
    /// </summary>
    List<Point> FindStandPoints(ShelfDecorate shelf)
    {
        AStarManager map = cacheStore.insideAstar;
        List<Point> result = new List<Point>();
        List<DecorateModelPoint> globalPoints = shelf.globalPoint;
        for (int i = 0; i < globalPoints.Count; i++)
        {
            DecorateModelPoint point = globalPoints[i];
            if (point.type != DecorateModelPointType.Stand || !point.IsAvailable(map.width, map.height))
            {
                continue;
            }
            if (map.aStar.IsWall(point.point.x, point.point.y, null))
            {
                continue;
            }
            result.Add(new Point(point.point));
        }
        return result;
    }

    /// <summary>
    /// NAME matches the product name, CLASS its class (类型), TYPE its sort type (分类). A
    /// requirement without a name takes anything, and so does every customer while
    /// RuntimeGame.DEBUG_SkipClientRequiremtn is on.
    /// </summary>
    bool IsRequired(int productSettingIndex)
    {
        CommonStorage.CommonProduct common = RuntimeGame.inst.player.commonStorage.FindProduct(productSettingIndex);
        if (common == null || common.productSetting == null)
        {
            return false;
        }
        CharacterSettingData.ProductRequirement requirement = data.productRequirement;
        if (RuntimeGame.inst.DEBUG_SkipClientRequiremtn || requirement == null || string.IsNullOrEmpty(requirement.name))
        {
            return true;
        }
        ProductSettingData setting = common.productSetting;
        switch (requirement.type)
        {
            case CharacterSettingData.RequirementType.NAME:
                return setting.productName == requirement.name;
            case CharacterSettingData.RequirementType.CLASS:
                return setting.productClass == requirement.name;
            case CharacterSettingData.RequirementType.TYPE:
                return setting.productSortType == requirement.name;
        }
        return false;
    }

    /// <summary>
    /// One of the set's requirements, each drawn with its percent's share of the total (all
    /// alike when no percent is given); a copy, so the save holds its own.
    /// </summary>
    static CharacterSettingData.ProductRequirement DrawRequirement(CharacterSettingData.CharacterSet set)
    {
        CharacterSettingData.ProductRequirement result = new CharacterSettingData.ProductRequirement();
        List<CharacterSettingData.ProductRequirement> list = set.requirement;
        if (list == null || list.Count == 0)
        {
            return result;
        }
        float total = 0;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].percent > 0)
            {
                total += list[i].percent;
            }
        }
        CharacterSettingData.ProductRequirement chosen = list[list.Count - 1];
        if (total <= 0)
        {
            chosen = list[Random.Range(0, list.Count)];
        }
        else
        {
            float roll = Random.value * total;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].percent <= 0)
                {
                    continue;
                }
                roll -= list[i].percent;
                if (roll < 0)
                {
                    chosen = list[i];
                    break;
                }
            }
        }
        result.type = chosen.type;
        result.name = chosen.name;
        result.percent = chosen.percent;
        return result;
    }

    /// <summary>
    /// "1.2" gives 1.2; a range such as "0.8~1.2" (or "0.8-1.2", "0.8,1.2") a random speed in it;
    /// anything else the default.
    /// </summary>
    static float ParseSpeed(string speed, float defaultSpeed)
    {
        if (string.IsNullOrEmpty(speed))
        {
            return defaultSpeed;
        }
        string[] parts = speed.Split(new char[] { '~', '～', '-', ',', '，' }, System.StringSplitOptions.RemoveEmptyEntries);
        List<float> values = new List<float>();
        for (int i = 0; i < parts.Length; i++)
        {
            float value;
            if (float.TryParse(parts[i].Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) && value > 0)
            {
                values.Add(value);
            }
        }
        if (values.Count == 1)
        {
            return values[0];
        }
        if (values.Count >= 2)
        {
            return values[0] < values[1] ? Random.Range(values[0], values[1]) : Random.Range(values[1], values[0]);
        }
        return defaultSpeed;
    }

    CheckOutQueue.Queue FindCheckOutQueue()
    {
        List<CheckOutQueue.Queue> queues = cacheStore.checkoutQueue.queueList;
        for (int i = 0; i < queues.Count; i++)
        {
            if (queues[i].clients != null && queues[i].clients.Contains(this))
            {
                return queues[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Puts the customer on the street map (isOutside) or the store's map, at that map's node.
    /// </summary>
    void MoveToNode(bool isOutside, string nodeName)
    {
        data.isOutside = isOutside;
        agent.isOutside = isOutside;
        AStarManager map = isOutside ? cacheStore.outsideAstar : cacheStore.insideAstar;
        List<Point> points = map.FindNodePoint(nodeName);
        if (points.Count > 0)
        {
            agent.worldPosition = map.LocalToWorld(points[0]);
        }
    }

    void ShowPhiz(PhizType type)
    {
        data.phizType = type;
        data.phizTime = PHIZ_TIME;
    }

    #endregion 购物

    #region 模型

    /// <summary>
    /// Builds the model, shadow and emotion icon from data.status, gender and face indices.
    /// </summary>
    void CreateModel()
    {
        CharacterCreator creator = CharacterCreator.IN;
        GameObject go = creator.CreateClientModel(cacheStore, data.status, data.isMan, data.meshSkinType, data.meshEyeType, data.meshMouthType);
        cacheGameObject = go;
        cacheTransform = go.transform;
        cacheRenderer = go.renderer;
        cacheAnimation = go.animation;
        SetOutlineSize(data.outlineSize);
        cacheRenderer.enabled = true;

        cacheShadow = creator.CreateShadow();
        cacheShadow.transform.parent = cacheTransform;
        cacheShadow.transform.localPosition = Vector3.zero;
        cacheShadowRenderer = cacheShadow.renderer;
        cacheShadowRenderer.enabled = true;

        cachePhizSprite = creator.CreatePhizSprite();
        cachePhizSprite.enabled = false;
    }

    void DestroyModel()
    {
        data.animation.ClearTransform();
        if (cachePhizSprite != null)
        {
            Object.Destroy(cachePhizSprite.gameObject);
        }
        if (cacheGameObject != null)
        {
            Object.Destroy(cacheGameObject);
        }
        cachePhizSprite = null;
        cacheShadow = null;
        cacheShadowRenderer = null;
        cacheGameObject = null;
        cacheTransform = null;
        cacheRenderer = null;
        cacheAnimation = null;
    }

    /// <summary>
    /// Shows the current emotion (sprite "表情_" + PhizType) above the head while it lasts.
    /// </summary>
    void UpdatePhiz()
    {
        Clerk.ShowPhiz(cachePhizSprite, cacheTransform, data.phizType != PhizType.None && data.phizTime > 0, data.phizType.ToString());
    }

    #endregion 模型
}
