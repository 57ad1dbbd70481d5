/*
 * Runs one store as a Unity component: its saved state lives in the StoreFeature `data`, and the
 * store switches between a foreground mode, with its scene mesh loaded and shown, and a background
 * mode where only the simulation runs. Setup runs in InitOnCreate, Buy calls Active, and
 * RunInBackground(false) builds the mesh and makes this the player's current store. Each frame,
 * Update drives the checkout queue, spawner, clients, clerks and awards; foreground-only work
 * covers the door animation, music, decorations, hiring timer and click handling. The inside A*
 * grid is rebuilt from the store level and shelf block points, and every client and clerk then
 * re-paths. OnNewDay charges rent and wages and spawns awards.
 */
using UnityEngine;
using System.Collections.Generic;
using SettlersEngine;

public class PlayerStore : MonoBehaviour
{
    /// <summary>
    /// Persistent store state; level, ownership, isPlaying, isRunInBackground, door state, awards
    /// and employee settings are all read and written through this object.
    /// </summary>
    public StoreFeature data = new StoreFeature();
    public string characterSettingName;
    /// <summary>
    /// Filled in InitOnCreate by looking up characterSettingName, so it is only valid after that
    /// call.
    /// </summary>
    [System.NonSerialized]
    public CharacterSettingData.CharacterGroup settingGroup;

    public const string ASTRTMAP_NODE_STOREDOOR = "大门";
    public const string ASTRTMAP_NODE_REST = "休息点";
    public const string ASTRTMAP_NODE_LEAVEMAP = "离开点";
    public const string ASTRTMAP_NODE_ENTERMAP = "出生点";

    /// <summary>
    /// The inside grid is rebuilt by UpdateAstarMap from the level and the shelves; the outside
    /// grid only gets InitMap and its cached paths here.
    /// </summary>
    public AStarManager insideAstar;
    public AStarManager outsideAstar;
    public StoreDecorateManager decorateManager;
    public StoreAstarPathManger storeAstarPathManager;
    public CheckOutQueue checkoutQueue;

    /// <summary>
    /// Update and Dispose walk a ToArray snapshot of this list, so the loops stay valid if entries
    /// are added or removed while they run.
    /// </summary>
    public List<ClientAI> clientList = new List<ClientAI>();

    /// <summary>
    /// These scene references exist only while the mesh is loaded in the foreground; ClearMeshRoot
    /// sets the child references to null, so any code that touches them must first check
    /// data.isRunInBackground.
    /// </summary>
    public GameObject Obj_Root;
    public BoxCollider volumeCollider;
    public GameObject[] Obj_Door;
    public GameObject Obj_Floor;
    public GameObject Obj_Location;
    public GameObject Obj_Wall;
    public GameObject[] Obj_LevelWall;

    /// <summary>
    /// Forwards to data so the counts are kept with the rest of the store state.
    /// </summary>
    public int noGoodsClientNum { get { return data.noGoodsClientNum; } set { data.noGoodsClientNum = value; } }
    public int hasGoodsClientNum { get { return data.hasGoodsClientNum; } set { data.hasGoodsClientNum = value; } }

    public StoreWidgetManager widgetsManager = new StoreWidgetManager();
    public EmployeeManager employeeManager = new EmployeeManager();

    /// <summary>
    /// Forwards to the global game clock, so setting it changes the game time itself and not a
    /// per-store value.
    /// </summary>
    public float time
    {
        get { return RuntimeGame.inst.gameTime; }
        set { RuntimeGame.inst.gameTime = value; }
    }

    Texture2D mClerkClothTexture;
    /// <summary>
    /// The cached texture's name holds the cloth type it was loaded for; if data.clerkClothType has
    /// changed, the old texture is destroyed and reloaded. Example: the cache is named "员工服装2",
    /// SetClerkCloth(3) runs, and the next read destroys it, loads type 3 and renames it "员工服装3".
    /// </summary>
    public Texture2D clerkClothTexture
    {
        get
        {
            if (mClerkClothTexture != null && mClerkClothTexture.name != "员工服装" + data.clerkClothType)
            {
                Object.DestroyImmediate(mClerkClothTexture);
                mClerkClothTexture = null;
            }
            if (mClerkClothTexture == null)
            {
                mClerkClothTexture = RuntimeGame.inst.player.storeClerkCloth.LoadPreviewTexture(data.clerkClothType);
                mClerkClothTexture.name = "员工服装" + data.clerkClothType;
            }
            return mClerkClothTexture;
        }
    }
    /// <summary>
    /// Rebuilds the built-in cached paths of the outside grid when true and of the inside grid when
    /// false.
    /// </summary>
    void FindCachePath(bool isOutside)
    {
        if (isOutside)
        {
            outsideAstar.FindBuiltInCachePath(isOutside);
        }
        else
        {
            insideAstar.FindBuiltInCachePath(isOutside);
        }
    }
    /// <summary>
    /// Each of these fields carries a CallFunction attribute naming a method of this class and a
    /// label; all but the first also pass a bool that matches that method's parameter.
    /// </summary>
    [CallFunction("FindObjectReference", "Find Object Reference")]
    [SerializeField]
    bool DEBUG_FindObject = false;
    [SerializeField]
    [CallFunction("RunInBackground", "Run In Background", true)]
    bool CALL_RunInBackground = false;
    [CallFunction("RunInBackground", "Run In foreground", false)]
    [SerializeField]
    bool CALL_NotRunInBackground = false;
    [CallFunction("FindCachePath", "Find Inside Cache Path", false)]
    [SerializeField]
    bool CALL_FindInsideCachePath = false;
    [SerializeField]
    [CallFunction("FindCachePath", "Find Outside Cache Path", true)]
    bool CALL_FindOutsideCachePath = false;
    /// <summary>
    /// Looks up the mesh parts under a child named after this GameObject, so that child must exist
    /// with Floor, Location, Wall, Wall_0 to Wall_3, Door_0 and Door_1 beneath it. A BoxCollider is
    /// added to Location when it has no collider, so volumeCollider is always set afterwards.
    /// </summary>
    public void FindObjectReference()
    {
        Obj_Floor = transform.Find(name + "/Floor").gameObject;
        Obj_Location = transform.Find(name + "/Location").gameObject;
        if (!Obj_Location.collider)
        {
            Obj_Location.AddComponent<BoxCollider>();
        }
        volumeCollider = Obj_Location.collider as BoxCollider;
        Obj_Wall = transform.Find(name + "/Wall").gameObject;
        // Exactly four level walls; UpdateStoreLevel uses them by index to show 0, 2 or 4 walls.
        Obj_LevelWall = new GameObject[4];
        for (int i = 0; i < Obj_LevelWall.Length; i++)
            Obj_LevelWall[i] = transform.Find(name + "/Wall_" + i).gameObject;
        Obj_Door = new GameObject[2];
        Obj_Door[0] = transform.Find(name + "/Door_0").gameObject;
        Obj_Door[1] = transform.Find(name + "/Door_1").gameObject;
    }

    /// <summary>
    /// The level is clamped to 0..2 and can only go up. The one-time cost depends on the target
    /// level and the store's name group. Example: "夜市" moving from 0 to 2 pays only the level-2
    /// price of 50000, not 20000 + 50000. A name outside all three groups costs 0.
    /// </summary>
    public void UpgradeStoreLevel(int level)
    {

        level = Mathf.Clamp(level, 0, 2);
        // Returning here on an equal or lower level prevents downgrades and charging twice for the
        // same level.
        if (data.level >= level) return;
        data.level = level;
        UpdateAstarMap();
        switch (level)
        {
            case 1:
                float needMoney = 0;
                if (name == "住宅區" || name == "學校" || name == "醫院")
                    needMoney = 10000;
                else if (name == "夜市" || name == "商業區")
                    needMoney = 20000;
                else if (name == "海洋公園" || name == "臺北火車站" || name == "101大樓")
                    needMoney = 30000;
                RuntimeGame.inst.player.money -= needMoney;
                break;
            case 2:
                needMoney = 0;
                if (name == "住宅區" || name == "學校" || name == "醫院")
                    needMoney = 30000;
                else if (name == "夜市" || name == "商業區")
                    needMoney = 50000;
                else if (name == "海洋公園" || name == "臺北火車站" || name == "101大樓")
                    needMoney = 80000;
                RuntimeGame.inst.player.money -= needMoney;
                break;
        }
        UpdateStoreLevel();
    }
    /// <summary>
    /// The grid is always rebuilt because pathing also runs in the background; the walls and floor
    /// are only touched in the foreground, since those references are null otherwise.
    /// </summary>
    public void UpdateStoreLevel()
    {

        UpdateAstarMap();
        if (data.isRunInBackground)
            return;
        switch (data.level)
        {
            case 0:
                // The visible size follows the grid walls in UpdateAstarMap. Level 0 hides all
                // four walls and scales the floor to 2/3, level 1 shows Wall_0 and Wall_1 at 5/6,
                // and level 2 shows all four at full size.
                for (int i = 0; i < Obj_LevelWall.Length; i++)
                    Obj_LevelWall[i].SetActive( false );
                Obj_Floor.transform.localScale = new Vector3( 0.66666666667f , 0.666666666667f , 0.666666666667f);
                break;
            case 1:
                for (int i = 0; i < Obj_LevelWall.Length; i++)
                {
                    if (i >= 2)
                        Obj_LevelWall[i].SetActive(false);
                    else
                        Obj_LevelWall[i].SetActive(true);
                }
                Obj_Floor.transform.localScale = new Vector3(0.8333333333f, 0.8333333333f, 0.8333333333f);
                break;
            case 2:
                for (int i = 0; i < Obj_LevelWall.Length; i++)
                    Obj_LevelWall[i].SetActive(true);
                Obj_Floor.transform.localScale = new Vector3(1f, 1f, 1f);
                break;
        }
    }

    /// <summary>
    /// Only stores the type; the texture is swapped the next time clerkClothTexture is read.
    /// </summary>
    public void SetClerkCloth( int type )
    {
        if (data.clerkClothType != type)
        {
            data.clerkClothType = type;
        }
    }

    /// <summary>
    /// Day 1 is free of rent and wages. On every day the spawn config is recalculated and a new set
    /// of awards is created.
    /// </summary>
    public void OnNewDay()
    {
        if (RuntimeGame.inst.gameDay != 1)
            PayMoneyPerDay();
        data.clientSpawner.CalculateSpawnConfig(this);
        SpawnAward();

        string log = string.Format("商店 {0} 开始新的一天 {1}，创建奖励数量 {2} ", data.name, RuntimeGame.inst.gameDay, data.storeAwards.Count);
    }

    /// <summary>
    /// Has no effect on a store that is already owned. Active runs before the spawn config is
    /// recalculated, so the store is playing when the spawner is set up.
    /// </summary>
    public void Buy()
    {
        if (!data.isOwn)
        {
            data.isOwn = true;
            RuntimeGame.inst.player.money -= data.price;
            Active();
            data.clientSpawner.CalculateSpawnConfig(this);
        }
    }

    /// <summary>
    /// Refunds the full purchase price, and Dispose then resets the store to its unowned defaults.
    /// </summary>
    public void Sell()
    {
        if (data.isOwn)
        {
            data.isOwn = false;
            data.isPlaying = false;
            RuntimeGame.inst.player.money += data.price;
            Dispose();
        }
    }
    /// <summary>
    /// Must run before the first Update or OnDrawGizmos, because both use checkoutQueue. Employment
    /// settings come from row 0, both decorate names are reset, and both grids are initialised
    /// before their cached paths are found.
    /// </summary>
    public void InitOnCreate()
    {
        if (decorateManager == null)
            decorateManager = new StoreDecorateManager();
        checkoutQueue = new CheckOutQueue( this );
        data.isPlaying = true;
        CharacterSettingData setting = RuntimeGame.inst.gameData.SETTING_Character;
        settingGroup = setting.FindGroup( characterSettingName );
        LoadEmploySetting(0);
        data.floorDecorateName = "三色窗";
        data.doorDecorateName = "三色窗";
        
        insideAstar.gizmosY = 0;
        outsideAstar.gizmosY = 0;
        insideAstar.InitMap();
        insideAstar.FindBuiltInCachePath(false);
        outsideAstar.InitMap();
        outsideAstar.FindBuiltInCachePath(true);
    }
    /// <summary>
    /// RunInBackground(true) comes first, so no mesh is loaded here: UpdateStoreLevel only rebuilds
    /// the grid, and the door call returns early. The store becomes visible when
    /// RunInBackground(false) is called later.
    /// </summary>
    public void Active()
    {
        gameObject.SetActive(true);
        data.isPlaying = true;
        RunInBackground(true);
        UpdateStoreLevel();
        decorateManager.UpdateOnActive(this);
        HandleDoorOpenOrClose(true);
    }
    /// <summary>
    /// Loads the prefab from Resources at "StoreMesh/" plus data.name and names the instance
    /// data.name. FindObjectReference searches by this GameObject's name, so the two names must
    /// match.
    /// </summary>
    public void InitMeshRoot()
    {
        GameObject go = Resources.Load("StoreMesh/" + data.name) as GameObject;
        Obj_Root = Instantiate(go) as GameObject;
        Obj_Root.name = data.name;
        Obj_Root.transform.parent = transform;
        Obj_Root.transform.localScale = Vector3.one;
        
        FindObjectReference();
        // Only direct children of the root whose names start with "ObjectView" are moved to that
        // layer; deeper descendants keep their own layer.
        for (int i = 0; i < Obj_Root.transform.childCount; i++)
        {
            Transform child = Obj_Root.transform.GetChild(i);
            if (child.name.StartsWith("ObjectView"))
            {
                child.gameObject.layer = LayerMask.NameToLayer("ObjectView");
            }
        }
        
        // The main textures of the floor, level walls and doors are destroyed with asset
        // destruction allowed, and the unused assets are unloaded afterwards.
        DestroyImmediate(Obj_Floor.renderer.material.mainTexture, true);
        for (int i = 0; i < Obj_LevelWall.Length; i++)
        {
            if (Obj_LevelWall[i].renderer.material.mainTexture)
                DestroyImmediate(Obj_LevelWall[i].renderer.material.mainTexture, true);
        }
        for (int i = 0; i < Obj_Door.Length; i++)
        {
            if (Obj_Door[i].renderer.material.mainTexture)
                DestroyImmediate(Obj_Door[i].renderer.material.mainTexture, true);
        }
        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// Destroy is deferred to the end of the frame, but the child references are cleared at once,
    /// so foreground-only code must not run after this call.
    /// </summary>
    public void ClearMeshRoot()
    {
        Destroy(Obj_Root);
        Obj_Door = null;
        Obj_Floor = null;
        Obj_LevelWall = null;
        Obj_Location = null;
        Obj_Wall = null;
    }
    /// <summary>
    /// Goto selects the "招聘" table and must come before the reads. The five values are percentages
    /// that CreateEmployee adds together into cumulative thresholds.
    /// </summary>
    public void LoadEmploySetting( int index )
    {
        GlobalData.inst.Goto("招聘");
        data.updateEmployeeInterval = GlobalData.inst.GetIntValue(index, "游戏时间");
        data.employeePriority = new float[5];
        data.employeePriority[0] = GlobalData.inst.GetFloatValue(index, "等级1几率");
        data.employeePriority[1] = GlobalData.inst.GetFloatValue(index, "等级2几率");
        data.employeePriority[2] = GlobalData.inst.GetFloatValue(index, "等级3几率");
        data.employeePriority[3] = GlobalData.inst.GetFloatValue(index, "店長几率");
        data.employeePriority[4] = GlobalData.inst.GetFloatValue(index, "PSY几率");
    }
    /// <summary>
    /// Each hired or fired clerk is sent to the background and, when this store is in the
    /// foreground, back again, so their foreground state is rebuilt. Candidates are only sent to
    /// the background.
    /// </summary>
    public void RebuildClerk()
    {
        for (int i = 0; i < employeeManager.clerks.Count; i++)
        {
            EmployeeManager.Employee employee = employeeManager.clerks[i];
            employee.clerk.RunInBackground(true);
            if (!data.isRunInBackground)
                employee.clerk.RunInBackground(false);
        }
        for (int i = 0; i < employeeManager.firedClerk.Count; i++)
        {
            EmployeeManager.Employee employee = employeeManager.firedClerk[i];
            employee.clerk.RunInBackground(true);
            if (!data.isRunInBackground)
                employee.clerk.RunInBackground(false);
        }
        for (int i = 0; i < RuntimeGame.inst.player.store.employeeManager.candidate.Length; i++)
        {
            var employee = RuntimeGame.inst.player.store.employeeManager.candidate[i];
            if ( employee != null && employee.clerk != null)
                employee.clerk.RunInBackground(true);
        }
        RuntimeGame.inst.employeeManagerUI.DisposeInfoClerk();
    }
    /// <summary>
    /// Marks the store as background before ClearMeshRoot, so nothing uses the mesh references once
    /// they are gone. It then resets the level and decorations and disposes clients, employees,
    /// widgets, the queue and awards before unloading unused assets.
    /// </summary>
    public void Dispose()
    {
        data.isRunInBackground = true;
        ClearMeshRoot();
        data.isPlaying = false;
        gameObject.SetActive(false);
        if (SelectMenuUI.IN.isActive)
            SelectMenuUI.IN.InActive();
        data.level = 0;
        data.floorDecorateName = "三色窗";
        data.doorDecorateName = "三色窗";
        ClientAI[] clients = clientList.ToArray();
        for (int i = 0; i < clients.Length; i++)
            clients[i].Dispose();
        clientList.Clear();

        employeeManager.ClearCandidate();
        employeeManager.ClearClerk();
        employeeManager.ClearFiredClerk();
        for (int i = 0; i < widgetsManager.widgets.Count; i++)
            widgetsManager.widgets[i].decorateObject.Dispose();
        widgetsManager.widgets.Clear();
        checkoutQueue.Dispose();

        StoreAward[] awards = data.storeAwards.ToArray();
        for (int i = 0; i < awards.Length; i++)
            awards[i].Dispose();
        data.storeAwards.Clear();

        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// Nothing runs unless data.isPlaying is set. The checkout queue, advert effect, spawner,
    /// clients, clerks and awards run in both modes; the door, music, decorations, hiring timer,
    /// widgets and overlay run only in the foreground.
    /// </summary>
    public void Update()
    {
        if (data.isPlaying)
        {
            checkoutQueue.Update();
            if (!data.isRunInBackground)
            {
                HandleDoorOpenOrClose( false );
                // Music is chosen by priority: the map menu and the staffing, buy or select menus
                // play "Advert", practice mode plays "Tutorial", and settings, mission, equip or
                // advert menus play "Mission". Otherwise the store's own track plays.
                if (RuntimeGame.inst.mapMenuUI.isActive)
                {
                    SoundPlayer.PlayMusic("Advert", "ALL");
                }
                else if (RuntimeGame.gameStartParam.isPracticeMode)
                {
                    SoundPlayer.PlayMusic("Tutorial", "ALL");
                }
                else if (RuntimeGame.inst.employeeManagerUI.isActive || RuntimeGame.inst.buyMenuUI.isActive || RuntimeGame.inst.selectMenuUI.isActive)
                {
                    SoundPlayer.PlayMusic("Advert", "ALL");
                }
                else if (RuntimeGame.inst.gameSettingUI.isActive || RuntimeGame.inst.storeMissionUI.isActive || RuntimeGame.inst.equipMenuUI.isActive || RuntimeGame.inst.storeAdvertMenuUI.isActive)
                {
                    SoundPlayer.PlayMusic("Mission", "ALL");
                }
                else
                {
                    // The store counts as empty only when it has at least one shelf (a "貨架" widget
                    // other than "收銀機") and every shelf product has number 0. Example: one shelf
                    // holding a product with number 3 means it is not empty.
                    bool isStoreEmpty = true;
                    bool isClerkNErr = false;
                    bool isCanNotPayClerk = false;
                    bool isHasShlef = false;
                    for (int i = 0; i < widgetsManager.widgets.Count; i++)
                    {
                        var widget = widgetsManager.widgets[i];
                        if (widget.decorateProduct.setting.decorateClass == "貨架" && widget.decorateProduct.setting.decorateName != "收銀機")
                        {
                            isHasShlef = true;
                            for (int j = 0; j < widget.WidgetShelf.data.Count; j++)
                            {
                                var shelfProduct = widget.WidgetShelf.data[j];
                                if (shelfProduct.number != 0)
                                {
                                    isStoreEmpty = false;
                                    break;
                                }
                            }
                        }
                    }
                    // A store with no shelves is not treated as empty, so it does not play the
                    // warning music for stock.
                    if ( !isHasShlef )
                        isStoreEmpty = false;
                    // Money at or below 50000 triggers the warning track, 50000 included.
                    if (RuntimeGame.inst.player.money <= 50000)
                        isCanNotPayClerk = true;
                    if (isStoreEmpty || isClerkNErr || isCanNotPayClerk)
                    {
                        SoundPlayer.PlayMusic("WARN", name);
                    }
                    else
                        SoundPlayer.PlayMusic("MAIN", name);
                }
            }
            if (!data.isRunInBackground)
            {
                decorateManager.Update(this);
                UpdateEmployeeList();
            }
            data.advertEffect.Update();
            data.clientSpawner.UpdateSpawn( this );
            // Null entries in the snapshot are skipped.
            foreach (ClientAI client in clientList.ToArray())
            {
                if (client != null)
                    client.Update();
            }
            {
                // A snapshot is used because Fire changes the clerks list inside the loop. A clerk
                // whose pay failed on two or more days is fired and not updated this frame.
                // Example: two unpaid days in a row put payFailCount at 2.
                EmployeeManager.Employee[] clerks = employeeManager.clerks.ToArray();
                for (int i = 0; i < clerks.Length; i++)
                {
                    EmployeeManager.Employee employee = clerks[i];
                    if ( clerks != null)
                    {
                        if (employee.clerk.data.payFailCount >= 2)
                        {
                            employeeManager.Fire(employee.clerk);
                            RuntimeGame.inst.player.storeMission.isNoPayClerkMoney = true;
                        }
                        else
                        {
                            employee.clerk.Update();
                        }
                    }
                }
            }
            {
                // Fired clerks stay in firedClerk and keep getting updated every frame, in both
                // modes.
                EmployeeManager.Employee[] clerks = employeeManager.firedClerk.ToArray();
                for (int i = 0; i < clerks.Length; i++)
                {
                    EmployeeManager.Employee employee = clerks[i];
                    if (clerks != null)
                    {
                        employee.clerk.Update();
                    }
                }
            }
            for (int i = 0; i < data.storeAwards.Count; i++)
            {
                var award = data.storeAwards[i];
                award.Update();
            }
            if (!data.isRunInBackground)
            {
                for (int i = 0; i < widgetsManager.widgets.Count; i++)
                {
                    var widget = widgetsManager.widgets[i];
                    widget.decorateObject.Update();
                }
                OverlayManager.Update(this);
            }
        }
    }
    /// <summary>
    /// Click handling runs in LateUpdate, after every Update, and only in the foreground.
    /// </summary>
    void LateUpdate()
    {
        if (!data.isRunInBackground)
        {
            UpdateStoreHit();
        }
    }

    /// <summary>
    /// Runs only when no menu is open and the practice-complete UI is closed. A click on an award
    /// sets floorHitBlockTime to 0.5, which blocks the floor branch below while that value is above
    /// zero. Clicks on the settings tool or toolbar are ignored.
    /// </summary>
    void UpdateStoreHit()
    {
        if (RuntimeGame.inst.activeMenuUI == null && !RuntimeGame.gameStartParam.isPracticeCompleteUIActive)
        {
            for (int i = 0; i < data.storeAwards.Count; i++)
            {
                if (data.storeAwards[i].HitTest())
                {
                    RuntimeGame.inst.floorHitBlockTime = 0.5f;
                    return;
                }
            }

            if (RuntimeGame.inst.floorHitBlockTime <= 0)
            {
                if (MenuUI.HitTestSettingTool())
                    return;
                if (MenuUI.HitTestToolbar())
                    return;

                Ray ray = RuntimeGame.inst.tradeObjectCamera.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                // Raycasts only on a left-button press, against the layers the trade object camera
                // renders.
                if (Input.GetMouseButtonDown(0) && Physics.Raycast(ray, out hit, float.MaxValue, RuntimeGame.inst.tradeObjectCamera.cullingMask))
                {
                    for (int i = 0; i < widgetsManager.widgets.Count; i++)
                    {
                        var _widget = widgetsManager.widgets[i];
                        if (_widget.decorateObject.cacheGameObject.transform == hit.transform)
                        {
                            // Looks the hit widget up again in the current store's widget list by
                            // its decorate object. Only shelves other than "收銀機" open the load
                            // panel and cargo placement.
                            StoreWidgetManager.Widget widget = RuntimeGame.inst.player.store.widgetsManager.widgets.Find((StoreWidgetManager.Widget o) => { return o.decorateObject == _widget.decorateObject; });
                            if (widget.decorateProduct.setting.decorateClass == "貨架" && widget.decorateProduct.setting.decorateName != "收銀機")
                            {
                                RuntimeGame.inst.selectMenuUI.decorateEditUI.ShowLoadPanel(widget.shelfDec);
                                CargoPlacementUI.IN.targetWidget = widget;
                                CargoPlacementUI.IN.Active();
                            }
                        }
                    }
                }
                return;
            }
        }
    }

    /// <summary>
    /// Resets the countdown and rolls new candidates at once, reusing the current employee
    /// settings.
    /// </summary>
    public void UpdateEmployeeListNow()
    {
        data.nextEmployeeTime = data.updateEmployeeInterval;
        NewEmployeeList();
    }
    /// <summary>
    /// Counts down by Timer.deltaTime and is only called in the foreground. When the countdown
    /// reaches zero, row 0 of the settings is reloaded, the countdown restarts from
    /// updateEmployeeInterval, and three new candidates are rolled.
    /// </summary>
    void UpdateEmployeeList()
    {
        data.nextEmployeeTime -= Timer.deltaTime;
        bool isForceChange = false;
        if (data.nextEmployeeTime <= 0 || isForceChange)
        {
            LoadEmploySetting(0);
            data.nextEmployeeTime = data.updateEmployeeInterval;
            NewEmployeeList();
        }
    }
    /// <summary>
    /// Leftover awards are logged and flagged Destory, but they stay in the list alongside the new
    /// ones.
    /// </summary>
    void SpawnAward()
    {
        if (data.storeAwards.Count > 0)
        {
            Debug.LogError("创建商店奖励出错，旧奖励未清除! " + data.storeAwards.Count);
            for (int i = 0; i < data.storeAwards.Count; i++)
                data.storeAwards[i].GotoFlag(StoreAward.AwardFlag.Destory);
        }
        //创建小奖励++++++++++++++++++++++++++++++++++++++
        int award_Total = Random.Range(2, 10);
        // The int overload of Random.Range excludes its max, so each day creates 2 to 9 awards.
        // Each one is Clean or Heart with equal odds and starts in the store's current mode.
        for (int i = 0; i < award_Total; i++)
        {
            bool isMoney = Random.value > 0.5f;
            StoreAward award = new StoreAward();
            award.Config( isMoney ? StoreAward.StoreAwardType.Clean : StoreAward.StoreAwardType.Heart );
            award.store = this;
            award.RunInBackground(data.isRunInBackground);
            data.storeAwards.Add(award);
        }

    }
    /// <summary>
    /// Incremental update: each in-grid block point of the shelf becomes a wall, and cells are
    /// never freed. A shelf that is moved or removed needs the full UpdateAstarMap rebuild.
    /// </summary>
    public void UpdateAstar(DecorateObject obj)
    {
        if (obj is ShelfDecorate)
        {
            ShelfDecorate shelfDecorate = obj as ShelfDecorate;
            var globalPoint = shelfDecorate.globalPoint;
            for (int i = 0; i < globalPoint.Count; i++)
            {
                DecorateModelPoint point = globalPoint[i];
                if (point.type != DecorateModelPointType.Block)
                    continue;
                if (!point.IsAvailable(insideAstar.width, insideAstar.height))
                    continue;
                insideAstar.aStar.UpdateSearchSpace(point.point.x, point.point.y, new AStarPathNode() { x = point.point.x, y = point.point.y, IsWall = true });
            }
            UpdateQueue();
        }
    }
    /// <summary>
    /// Rebuilds the whole inside grid. Level 0 walls every cell with x &lt;= 3 or y &gt; 7, level 1
    /// every cell with x &lt;= 1 or y &gt; 9, and level 2 has no base walls. Example at level 0:
    /// (3,5) is a wall, (4,7) is free and (4,8) is a wall. The shelf block points are added on top.
    /// </summary>
    public void UpdateAstarMap(params ShelfDecorate[] items)
    {
        AStarPathNode[,] nodeData = new AStarPathNode[insideAstar.width, insideAstar.height];
        for (int y = 0; y < insideAstar.height; y++)
        {
            for (int x = 0; x < insideAstar.width; x++)
            {
                bool isWall = false;
                if (data.level == 0)
                {
                    if (x <= 3 || y > 7)
                        isWall = true;
                }
                else if (data.level == 1)
                {
                    if (x <= 1 || y > 9)
                        isWall = true;
                }
                nodeData[x, y] = new AStarPathNode()
                {
                    x = x,
                    y = y,
                    IsWall = isWall
                };
            }
        }
        for (int i = 0; i < items.Length; i++)
        {
            var globalPoint = items[i].globalPoint;
            for (int j = 0; j < globalPoint.Count; j++)
            {
                DecorateModelPoint point = globalPoint[j];
                // Only block points inside the grid become walls. Points outside the grid are
                // skipped instead of indexing past the array.
                if (point.type != DecorateModelPointType.Block)
                    continue;
                if (!point.IsAvailable(insideAstar.width, insideAstar.height))
                    continue;
                nodeData[point.point.x, point.point.y].IsWall = true;
            }
        }
        // Replaces the search space in one call, then every client and hired clerk re-paths
        // against the new grid.
        insideAstar.aStar.UpdateSearchSpace(nodeData);
        UpdateQueue();
    }

    /// <summary>
    /// Collects the shelfDec of every widget whose decorate object is a ShelfDecorate.
    /// </summary>
    public void UpdateAstarMap()
    {
        List<ShelfDecorate> shelfs = new List<ShelfDecorate>();
        for (int i = 0; i < widgetsManager.widgets.Count; i++)
        {
            if (widgetsManager.widgets[i].decorateObject is ShelfDecorate)
            {
                shelfs.Add(widgetsManager.widgets[i].shelfDec);
            }
        }
        UpdateAstarMap(shelfs.ToArray());
    }

    /// <summary>
    /// 可以決定是否在背景執行
    /// </summary>
    public void RunInBackground(bool isBackground)
    {
        // The flag is set before the mesh is built or cleared, because UpdateStoreLevel and
        // HandleDoorOpenOrClose read it to decide whether to touch the scene objects.
        data.isRunInBackground = isBackground;
        if (data.isRunInBackground)
        {
            if (Obj_Root != null)
                ClearMeshRoot();
        }
        else
        {
            // The mesh is only built when it is missing. The level visuals, decorations and door
            // are then restored, and the door is snapped to its state with no animation.
            if (Obj_Root == null)
            {
                InitMeshRoot();
                FindObjectReference();
                UpdateStoreLevel();
                decorateManager.UpdateOnActive(this);
                HandleDoorOpenOrClose(true);
            }
            // The foreground store becomes curStore, and IsCanNotPlaceOnFloor reads its inside
            // grid.
            RuntimeGame.inst.player.playerStoreData.curStore = this;
        }
        
        // The new mode is passed on to clients, hired and fired clerks, widgets and awards; hiring
        // candidates are not included. Each award's store is also reset to this store.
        for (int i = 0; i < clientList.Count; i++)
        {
            ClientAI clientAI = clientList[i];
            clientAI.RunInBackground(isBackground);
        }

        for (int i = 0; i < employeeManager.clerks.Count; i++)
        {
            Clerk clerk = employeeManager.clerks[i].clerk;
            clerk.RunInBackground(isBackground);
        }
        for (int i = 0; i < employeeManager.firedClerk.Count; i++)
        {
            Clerk clerk = employeeManager.firedClerk[i].clerk;
            clerk.RunInBackground(isBackground);
        }

        for (int i = 0; i < widgetsManager.widgets.Count; i++)
        {
            var widget = widgetsManager.widgets[i];
            widget.decorateObject.RunInBackground(isBackground);
        }

        for (int i = 0; i < data.storeAwards.Count; i++)
        {
            data.storeAwards[i].store = this;
            data.storeAwards[i].RunInBackground(isBackground);
        }
    }
    /// <summary>
    /// Door animation state kept in data: IsOpening is the target state, time is the time since the
    /// state last changed, and percent is the progress from 0 to 1.
    /// </summary>
    [System.Serializable]
    public class Door
    {
        public bool IsOpening;
        public float time;
        public float percent;
    }
    //---- private
    void HandleDoorOpenOrClose( bool isInit )
    {
        // In the background, the door is only marked open and is never animated.
        if (data.isRunInBackground)
        {
            data.door.IsOpening = true;
            return;
        }
        bool isDoorOpen = false;
        Transform left_door = Obj_Door[0].transform;
        Transform right_door = Obj_Door[1].transform;
        float unitSize = insideAstar.size;
        // The reference point is grid cell (8,0) shifted half a cell along +x and −z, at the
        // door's height; the doors slide one cell to either side of it.
        Vector3 refPos = insideAstar.LocalToWorld(new Point(8, 0));
        refPos.x += unitSize * 0.5f;
        refPos.y = left_door.transform.position.y;
        refPos.z -= unitSize * 0.5f;
        for (int i = 0; i < clientList.Count; i++)
        {
            ClientAI clientAI = clientList[i];
            if (clientAI == null)
                continue;
            if (!clientAI.data.isRunInBackground)
            {
                Vector3 pos = clientAI.agent.worldPosition;
                pos.y = refPos.y;
                // A squared distance below 0.2 means within about 0.447 units on the horizontal
                // plane. Only foreground clients and hired clerks are tested.
                if ( ( refPos - pos ).sqrMagnitude < 0.2f)
                {
                    isDoorOpen = true;
                    break;
                }
            }
        }
        if (!isDoorOpen)
        {
            for (int i = 0; i < employeeManager.clerks.Count; i++)
            {
                Clerk clerk = employeeManager.clerks[i].clerk;
                if (clerk == null)
                    continue;
                if (!clerk.data.isRunInBackground)
                {
                    Vector3 pos = clerk.agent.worldPosition;
                    pos.y = refPos.y;
                    if ((refPos - pos).sqrMagnitude < 0.2f)
                    {
                        isDoorOpen = true;
                        break;
                    }
                }
            }
        }
        
        float doorAnimationTime = 0.3f;
        // A change of state restarts the animation time. On init the time is set to 9999, so
        // percent clamps to 1 and the doors snap into place.
        if (data.door.IsOpening != isDoorOpen)
        {
            data.door.time = 0;
            data.door.IsOpening = isDoorOpen;
        }
        if ( isInit )
        {
            data.door.IsOpening = isDoorOpen;
            data.door.time = 9999f;
        }
        // Example: 0.15 of time after the door starts opening, percent is 0.15 / 0.3 = 0.5, and
        // that is the eased progress toward one cell of travel.
        data.door.percent = data.door.time / doorAnimationTime;
        data.door.percent = Mathf.Clamp01(data.door.percent);
        if (isDoorOpen)
        {
            Vector3 tar = left_door.position;
            tar.x = MotionLibrary.Ease.InOutQuart(refPos.x, refPos.x - unitSize, data.door.percent);
            left_door.position = tar;
            tar = right_door.position;
            tar.x = MotionLibrary.Ease.InOutQuart(refPos.x, refPos.x + unitSize, data.door.percent);
            right_door.position = tar;
        }
        else
        {
            Vector3 tar = left_door.position;
            tar.x = MotionLibrary.Ease.InOutQuart(refPos.x - unitSize, refPos.x, data.door.percent);
            left_door.position = tar;
            tar = right_door.position;
            tar.x = MotionLibrary.Ease.InOutQuart(refPos.x + unitSize, refPos.x, data.door.percent);
            right_door.position = tar;
        }
        // The time advances after the doors are placed, so the first frame after a change uses
        // percent 0.
        data.door.time += Timer.deltaTime;
    }

    /// <summary>
    /// Fills three candidate slots of the player's current store. Each candidate is stored before
    /// the next is created, so when that store is this one, the PSY check in CreateEmployee sees
    /// the earlier slots of the same batch.
    /// </summary>
    void NewEmployeeList()
    {
        RuntimeGame.inst.player.store.employeeManager.ClearCandidate();
        RuntimeGame.inst.player.store.employeeManager.candidate = new EmployeeManager.Employee[3];

        for (int i = 0; i < 3; i++)
        {
            EmployeeManager.Employee employee = CreateEmployee( index: i , isBuildKeeper: false , store: this);
            RuntimeGame.inst.player.store.employeeManager.candidate[i] = employee;
        }

        RuntimeGame.inst.employeeManagerUI.ResetEmployeeUI();
    }

    /// <summary>
    /// Without a feature, the level and appearance are rolled at random.
    /// </summary>
    public static EmployeeManager.Employee CreateEmployee(int index, bool isBuildKeeper, PlayerStore store)
    {
        return CreateEmployee(index, isBuildKeeper, null, store);
    }
    /// <summary>
    /// Each priority percentage is added onto the previous threshold. Example: [50, 30, 15, 5, 0]
    /// gives 0.5, 0.8, 0.95, 1.0 and 1.0, so a roll of 0.83 gives level 2. A roll above the fourth
    /// threshold gives level 4 only when the mission allows PSY; otherwise it gives a random level
    /// from 0 to 2.
    /// </summary>
    public static EmployeeManager.Employee CreateEmployee(int index, bool isBuildKeeper, ClerkFeature feature , PlayerStore store)
    {
        int level = 0;
        if (feature == null)
        {
            StoreFeature storeData = store.data;
            float random = Random.value;
            float level1Percent = storeData.employeePriority[0] * 0.01f;
            float level2Percent = storeData.employeePriority[1] * 0.01f + level1Percent;
            float level3Percent = storeData.employeePriority[2] * 0.01f + level2Percent;
            float storePercent = storeData.employeePriority[3] * 0.01f + level3Percent;
            float psyPercent = storeData.employeePriority[4] * 0.01f + storePercent;
            if (random <= level1Percent)
                level = 0;
            else if (random <= level2Percent)
                level = 1; // "等级2"
            else if (random <= level3Percent)
                level = 2; // "等级3"
            else if (random <= storePercent)
                level = 3;
            else if (RuntimeGame.inst.player.storeMission.isPSYForEmployee)
                level = 4;
            else
                level = Random.Range(0, 3);

            // Level 4 is dropped to a random level from 0 to 2 if any hired clerk or existing
            // candidate already has status "PSY".
            if (level == 4)
            {
                for (int i = 0; i < store.employeeManager.clerks.Count; i++)
                {
                    EmployeeManager.Employee employee = store.employeeManager.clerks[i];
                    if (employee != null && employee.clerk.data.status == "PSY")
                    {
                        level = Random.Range(0, 3);
                        break;
                    }
                }
            }
            if (level == 4)
            {
                for (int i = 0; i < store.employeeManager.candidate.Length; i++)
                {
                    EmployeeManager.Employee employee = store.employeeManager.candidate[i];
                    if (employee != null && employee.clerk.data.status == "PSY")
                    {
                        level = Random.Range(0, 3);
                        break;
                    }
                }
            }
        }
        else
        {
            level = feature.level;
        }
        // Levels below 4 append the cloth index, counted from zero. Example: clerkClothType 2
        // gives "店员_1". Level 4 becomes type "PSY", is always male and is built with level 3.
        string status = "店员";
        if (level == 4)
            status = "PSY";
        string type = status;
        int clothTypeIndex = RuntimeGame.inst.player.store.data.clerkClothType - 1; // 外部存到的是從 1 開始
        if ( level < 4)
            type = type + "_" + clothTypeIndex;

        bool isMan = Random.value > 0.5f;

        // Levels 3 and 4 are always male; lower levels are male or female with equal odds.
        if (level >= 3)
            isMan = true;
        if (type.Contains("PSY"))
        {
            type = "PSY";
            isMan = true;
            level = 3;
        }
        Clerk clerk = null;
        // Random appearance indices cover the CharacterCreator texture arrays, and the eye array
        // depends on gender. With a feature, the appearance and saved state come from it instead.
        // The clerk always starts in the background.
        if (feature == null)
            clerk = new Clerk(store, level, type, isMan, Random.Range(0, CharacterCreator.IN.TEX_Body.Length), Random.Range(0, CharacterCreator.IN.TEX_Mouth.Length), isMan ? Random.Range(0, CharacterCreator.IN.TEX_Eye_Man.Length) : Random.Range(0, CharacterCreator.IN.TEX_Eye_Women.Length));
        else
            clerk = new Clerk(store, level, type, feature.isMan, feature.skinType, feature.mouthType, feature.eyeType);
        EmployeeManager.Employee newEmployee = new EmployeeManager.Employee();
        newEmployee.employSlot = index;
        newEmployee.clerk = clerk;
        if (feature != null)
            newEmployee.clerk.Load( feature );
        clerk.RunInBackground(true);
        return newEmployee;
    }
    /// <summary>
    /// On every 30th game day (30, 60, …) each widget's monthly income is added. Daily rent then
    /// depends on the level and the name group. Example: "醫院" at level 1 pays 3000 a day, and a
    /// name outside all groups pays 0.
    /// </summary>
    void PayMoneyPerDay()
    {
        int day = RuntimeGame.inst.gameDay;
        if ( day >= 30 && day % 30 == 0)
        {
            for (int i = 0; i < widgetsManager.widgets.Count; i++)
            {
                if (widgetsManager.widgets[i] != null)
                    RuntimeGame.inst.player.money += widgetsManager.widgets[i].AddMoneyPerMonth();
            }
        }
        
        if (data.level == 0)
        {
            float needMoney = 0; // 一級蹭店租
            if (name == "住宅區" || name == "學校" || name == "醫院")
                needMoney = 1000;
            else if (name == "夜市" || name == "商業區")
                needMoney = 2000;
            else if (name == "海洋公園" || name == "臺北火車站" || name == "101大樓")
                needMoney = 3000;
            RuntimeGame.inst.player.money -= needMoney; // 扣除金額
        }
        else if (data.level == 1)
        {
            float needMoney = 0; // 二級蹭店租
            if (name == "住宅區" || name == "學校" || name == "醫院")
                needMoney = 3000;
            else if (name == "夜市" || name == "商業區")
                needMoney = 5000;
            else if (name == "海洋公園" || name == "臺北火車站" || name == "101大樓")
                needMoney = 8000;
            RuntimeGame.inst.player.money -= needMoney; // 扣除金額
        }
        else
        {
            float needMoney = 0; // 三級蹭店租
            if (name == "住宅區" || name == "學校" || name == "醫院")
                needMoney = 8000;
            else if (name == "夜市" || name == "商業區")
                needMoney = 10000;
            else if (name == "海洋公園" || name == "臺北火車站" || name == "101大樓")
                needMoney = 16000;
            RuntimeGame.inst.player.money -= needMoney; // 扣除金額
        }

        PayAllEmployerMoney(); // 付薪水
    }
    // 發放當天店員薪水
    void PayAllEmployerMoney()
    {
        for (int i = 0; i < employeeManager.clerks.Count; i++)
        {
            EmployeeManager.Employee employee = employeeManager.clerks[i];
            if (RuntimeGame.inst.player.money < employee.clerk.money)
            {
                employee.clerk.data.payFailCount++;
            }
            else
            {
                employee.clerk.data.payFailCount = 0;
            }
            RuntimeGame.inst.player.money -= employee.clerk.money;
        }
    }
    /// <summary>
    /// Only clients and hired clerks re-path here; fired clerks keep their current paths.
    /// </summary>
    public void UpdateQueue()
    {
        for (int i = 0; i < clientList.Count; i++)
            clientList[i].agent.ResearchPath();
        for (int i = 0; i < employeeManager.clerks.Count; i++)
        {
            var clerk = employeeManager.clerks[i].clerk;
            clerk.agent.ResearchPath();
        }
    }
    /// <summary>
    /// Returns true when placement is invalid. Every overlapping widget of the current store is
    /// collected. The outside-store and shelf-grid checks run only while nothing has failed yet, so
    /// overlaps is empty when placement fails for those other reasons.
    /// </summary>
    public bool IsCanNotPlaceOnFloor( DecorateObject obj , out DecorateObject[] overlaps )
    {
        obj.Update();

        List<DecorateObject> overDeco = new List<DecorateObject>();
        bool isCan = true;
        if (isCan)
        {
            for (int i = 0; i < RuntimeGame.inst.player.store.widgetsManager.widgets.Count; i++)
            {
                StoreWidgetManager.Widget widget = RuntimeGame.inst.player.store.widgetsManager.widgets[i];
                if (obj != widget.decorateObject && widget.decorateObject.IsOverlap(obj))
                {
                    overDeco.Add(widget.decorateObject);
                    isCan = false;
                }
            }
        }
        if (isCan && obj.IsOutsideStore(RuntimeGame.inst.player.store))
        {
            isCan = false;
        }
        if (isCan && obj is ShelfDecorate)
        {
            ShelfDecorate shelfDecorate = obj as ShelfDecorate;
            AStarManager aStar = RuntimeGame.inst.player.playerStoreData.curStore.insideAstar;
            var globalPoint = shelfDecorate.globalPoint;
            for (int i = 0; i < globalPoint.Count; i++)
            {
                DecorateModelPoint point = globalPoint[i];
                if (point.type != DecorateModelPointType.Block)
                    continue;
                // A block point outside the current store's grid, or on the door, makes placement
                // fail.
                if (!point.IsAvailable(aStar.width, aStar.height) || point.IsOnDoor() )
                {
                    isCan = false;
                }
            }
        }
        overlaps = overDeco.ToArray();
        return !isCan;
    }
    public void OnDrawGizmos()
    {
        // Requires isPlaying, because checkoutQueue is only created in InitOnCreate.
        if (data.isPlaying)
        {
            checkoutQueue.OnDrawGizmos();
        }
    }
}
