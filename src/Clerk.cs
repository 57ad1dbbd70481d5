using UnityEngine;
using System.Collections.Generic;
using SettlersEngine;
using Com.Data.Xml;

/// <summary>
/// One staff member of a store: a candidate in EmployeeManager.candidate, a hired clerk in
/// clerks, or a fired one in firedClerk walking out. Everything saved lives in data (ClerkFeature),
/// agent.data (AStarAgentFeature) and cacheAI.data (ClerkAIFeature).
/// The 3D model exists only while the clerk runs in the foreground: RunInBackground(false) builds
/// it with CharacterCreator from data.status and the face indices, RunInBackground(true) destroys
/// it. So switching true then false rebuilds it, which is how a new status or uniform is shown.
/// Abilities come from the level (0 to 3) when the clerk is made; equipment adds to them:
/// slot 0 智力 (brain), slot 1 親和力 (nice), slot 2 速度 (speed).
/// </summary>
public class Clerk
{
    /// <summary>
    /// Per level 0..3: the lowest and highest brains, nice and speed rolled, the power (and
    /// maxPower) and the daily wage.
    /// </summary>
    static readonly int[] LEVEL_ABILITY_MIN = { 10, 30, 50, 70 };
    static readonly int[] LEVEL_ABILITY_MAX = { 30, 50, 70, 90 };
    static readonly int[] LEVEL_POWER = { 100, 120, 150, 200 };
    static readonly int[] LEVEL_MONEY = { 500, 1000, 1500, 3000 };

    public const int EQUIP_SLOT_COUNT = 3;

    public ClerkFeature data = new ClerkFeature();
    public ClerkAI cacheAI;
    public SpatialAStarAgent agent;

    public PlayerStore cacheStore;
    public GameObject cacheGameObject;
    public Transform cacheTransform;
    public Renderer cacheRenderer;
    public Animation cacheAnimation;
    public GameObject cacheShadow;
    public UISprite cachePhizSprite;

    bool mIsDisposed;

    /// <summary>
    /// An empty clerk for CharacterCreator.NewClerk, which fills the caches, the agent and data.
    /// </summary>
    public Clerk()
    {
        cacheAI = new ClerkAI(this);
        data.save_clerkAI = cacheAI.data;
    }

    /// <summary>
    /// A new clerk of the given look with abilities rolled for level, a random name from
    /// Resources/Data/员工名称 and an agent on the store's inside map. It starts in the background
    /// (no model) and without a post.
    /// </summary>
    public Clerk(PlayerStore store, int level, string status, bool isMan, int skin, int mouth, int eye) : this()
    {
        cacheStore = store;
        data.level = level;
        data.status = status;
        data.isMan = isMan;
        data.skinType = skin;
        data.mouthType = mouth;
        data.eyeType = eye;
        data.clerkname = RandomName();
        data.clipRange = new Vector2(0.089f, 0.5f);
        data.outlineSize = 0.01f;
        data.isOutside = false;
        data.isRunInBackground = true;

        int index = Mathf.Clamp(level, 0, LEVEL_POWER.Length - 1);
        data.brains = Random.Range(LEVEL_ABILITY_MIN[index], LEVEL_ABILITY_MAX[index] + 1);
        data.nice = Random.Range(LEVEL_ABILITY_MIN[index], LEVEL_ABILITY_MAX[index] + 1);
        data.speed = Random.Range(LEVEL_ABILITY_MIN[index], LEVEL_ABILITY_MAX[index] + 1);
        data.maxPower = LEVEL_POWER[index];
        data.power = data.maxPower;
        data.money = LEVEL_MONEY[index];

        agent = new SpatialAStarAgent();
        agent.store = store;
        agent.isOutside = false;
        agent.data.speed = walkSpeed;
        data.SaveAStarAgent = agent.data;
    }

    static string RandomName()
    {
        XMLData names = XMLDataImporter.ParseTextResurouce("Data/员工名称");
        if (names == null || names.count == 0)
        {
            return string.Empty;
        }
        return names.GetValue(Random.Range(0, names.count), "名称");
    }

    #region 能力

    public string post
    {
        get { return data.post; }
        set { data.post = value; }
    }

    public int brain
    {
        get { return data.brains + GetEquipValue(0); }
    }

    public int nice
    {
        get { return data.nice + GetEquipValue(1); }
    }

    public int speed
    {
        get { return data.speed + GetEquipValue(2); }
    }

    /// <summary>
    /// Spent by restocking (one point per two items), by every customer served at the register
    /// (2, taken by CheckOutQueue) and by cleaning. Below ClerkAI.TIRED_POWER the clerk rests.
    /// </summary>
    public int power
    {
        get { return data.power; }
        set { data.power = value; }
    }

    /// <summary>
    /// The daily wage, paid by PlayerStore.PayAllEmployerMoney.
    /// </summary>
    public int money
    {
        get { return data.money; }
    }

    /// <summary>
    /// Seconds of game time to serve one customer at the register: 4 at speed 0, 1 at speed 100,
    /// never below 0.5.
    /// </summary>
    public float collectMoneySpeed
    {
        get
        {
            float time = 4f - speed * 0.03f;
            return time < 0.5f ? 0.5f : time;
        }
    }

    /// <summary>
    /// Walking speed in world units per second: 1.2 plus 0.005 per speed point.
    /// </summary>
    public float walkSpeed
    {
        get { return 1.2f + speed * 0.005f; }
    }

    /// <summary>
    /// A shelf slot at or below this fill ratio gets restocked: 0.3 plus 0.004 per brain point,
    /// at most 0.9.
    /// </summary>
    public float restockPercent
    {
        get
        {
            float percent = 0.3f + brain * 0.004f;
            return percent > 0.9f ? 0.9f : percent;
        }
    }

    #endregion 能力

    #region 装备

    /// <summary>
    /// The item in slot 0 (智力), 1 (親和力) or 2 (速度), or null. Any other slot gives null.
    /// </summary>
    public ShopEquipment GetEuipItem(int slot)
    {
        if (data.equipments == null)
        {
            return null;
        }
        return data.equipments.Find(o => o.slot == slot);
    }

    /// <summary>
    /// Puts a copy of the shop item in the slot (its slot field holds the clerk's slot), replacing
    /// what was there. Slots outside 0..2 are ignored.
    /// </summary>
    public void Equip(int slot, ShopEquipment item)
    {
        if (item == null || slot < 0 || slot >= EQUIP_SLOT_COUNT)
        {
            return;
        }
        UnEquip(slot);
        data.equipments.Add(new ShopEquipment() { UID = item.UID, slot = slot });
    }

    /// <summary>
    /// Takes the item out of the slot; it is not returned anywhere.
    /// </summary>
    public void UnEquip(int slot)
    {
        if (data.equipments == null)
        {
            data.equipments = new List<ShopEquipment>();
        }
        data.equipments.RemoveAll(o => o.slot == slot);
    }

    int GetEquipValue(int slot)
    {
        ShopEquipment item = GetEuipItem(slot);
        if (item == null || item.setting == null)
        {
            return 0;
        }
        return item.setting.equipPropertyValue;
    }

    #endregion 装备

    #region 存档

    /// <summary>
    /// Returns data itself (not a copy), with the slot and the agent and AI state put in it, so
    /// a caller's change to the result is a change to the clerk.
    /// </summary>
    public ClerkFeature Save(int slot)
    {
        data.employeeSlot = slot;
        data.SaveAStarAgent = agent != null ? agent.data : null;
        data.save_clerkAI = cacheAI.data;
        return data;
    }

    /// <summary>
    /// Takes a feature made by Save, with the agent and AI state it holds.
    /// </summary>
    public void Load(ClerkFeature feature)
    {
        LoadFeature(feature, feature.SaveAStarAgent, feature.save_clerkAI);
    }

    /// <summary>
    /// Replaces the saved parts; a null part keeps the current one. The clerk keeps running where
    /// it runs now (the saved isRunInBackground is not taken), and a model already built is put
    /// where the loaded agent stands.
    /// </summary>
    public void LoadFeature(ClerkFeature feature, AStarAgentFeature agentFeature, ClerkAIFeature aiFeature)
    {
        bool isBackground = data.isRunInBackground;
        if (feature != null)
        {
            data = feature;
        }
        data.isRunInBackground = isBackground;
        data.isOutside = false;
        if (data.equipments == null)
        {
            data.equipments = new List<ShopEquipment>();
        }
        if (data.animation == null)
        {
            data.animation = new AnimationHelper();
        }
        if (agentFeature != null && agent != null)
        {
            agent.data = agentFeature;
        }
        if (agent != null)
        {
            agent.isOutside = false;
        }
        if (aiFeature != null)
        {
            cacheAI.data = aiFeature;
        }
        data.SaveAStarAgent = agent != null ? agent.data : null;
        data.save_clerkAI = cacheAI.data;

        if (cacheGameObject != null)
        {
            cacheTransform.position = agent.worldPosition;
            cacheTransform.rotation = agent.worldRotation;
            data.animation.Initialize(cacheTransform, cacheAnimation);
        }
    }

    #endregion 存档

    /// <summary>
    /// Starts work after hiring (or before a hired clerk's saved state is loaded): the clerk stands
    /// on the inside map's 大门 cell, rested, and its AI starts deciding what to do.
    /// </summary>
    public void InitClerkState()
    {
        agent.isOutside = false;
        agent.state = SpatialAStarAgent.AgentState.Stopped;
        AStarManager map = agent.astarManager;
        if (map != null)
        {
            List<Point> doors = map.FindNodePoint(PlayerStore.ASTRTMAP_NODE_STOREDOOR);
            if (doors.Count > 0)
            {
                agent.worldPosition = map.LocalToWorld(doors[0]);
            }
        }
        if (cacheTransform != null)
        {
            cacheTransform.position = agent.worldPosition;
        }
        data.power = data.maxPower;
        data.payFailCount = 0;
        cacheAI.InitState();
    }

    /// <summary>
    /// Background: no model, the clerk still works. Foreground: the model is built if missing.
    /// </summary>
    public void RunInBackground(bool isBackground)
    {
        data.isRunInBackground = isBackground;
        if (isBackground)
        {
            DestroyModel();
        }
        else if (cacheGameObject == null)
        {
            CreateModel();
        }
    }

    /// <summary>
    /// Runs the AI, walks the agent, and in the foreground moves the model onto the agent.
    /// </summary>
    public void Update()
    {
        if (mIsDisposed)
        {
            return;
        }
        agent.data.speed = walkSpeed;
        cacheAI.Update();
        if (mIsDisposed)
        {
            return;
        }
        agent.Update();

        if (!data.isRunInBackground && cacheGameObject != null)
        {
            cacheTransform.position = agent.worldPosition;
            cacheTransform.rotation = agent.worldRotation;
            data.animation.Update();
            UpdatePhiz();
        }
    }

    /// <summary>
    /// The clerk stops working and walks out through the door (EmployeeManager has already moved
    /// it to firedClerk); once there it leaves the list and is disposed.
    /// </summary>
    public void Fire()
    {
        cacheAI.Fire();
    }

    /// <summary>
    /// Called by ClerkAI when a fired clerk reaches the door.
    /// </summary>
    public void OnLeaveStore()
    {
        if (cacheStore != null)
        {
            cacheStore.employeeManager.firedClerk.RemoveAll(o => o.clerk == this);
        }
        Dispose();
    }

    public void Dispose()
    {
        if (mIsDisposed)
        {
            return;
        }
        mIsDisposed = true;
        DestroyModel();
        cacheAI.Dispose();
    }

    /// <summary>
    /// Sets the height band of the model the clerk shader draws (stored in data.clipRange by
    /// the creator).
    /// </summary>
    public void SetClipRange(Vector2 range)
    {
        if (cacheRenderer == null)
        {
            return;
        }
        Material[] mats = cacheRenderer.sharedMaterials;
        for (int i = 0; i < mats.Length; i++)
        {
            if (mats[i] != null)
            {
                mats[i].SetVector("_ClipRange", new Vector4(range.x, range.y, 0f, 0f));
            }
        }
    }

    /// <summary>
    /// Sets the thickness of the shader's drawn outline.
    /// </summary>
    public void SetOutlineSize(float size)
    {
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

    #region 模型

    /// <summary>
    /// Builds the model, shadow and emotion icon. A 店员_N or 店长_N status first takes the store's
    /// current uniform, so RebuildClerk after SetClerkCloth dresses everyone anew.
    /// </summary>
    void CreateModel()
    {
        if (cacheStore != null && data.status != null && (data.status.StartsWith("店员_") || data.status.StartsWith("店长_")))
        {
            data.status = data.status.Substring(0, 3) + (cacheStore.data.clerkClothType - 1);
        }
        CharacterCreator creator = CharacterCreator.IN;
        GameObject go = creator.CreateClerkModel(cacheStore, data.status, data.isMan, data.skinType, data.eyeType, data.mouthType);
        cacheGameObject = go;
        cacheTransform = go.transform;
        cacheRenderer = go.renderer;
        cacheAnimation = go.animation;
        SetClipRange(data.clipRange);
        SetOutlineSize(data.outlineSize);

        cacheShadow = creator.CreateShadow();
        cacheShadow.transform.parent = cacheTransform;
        cacheShadow.transform.localPosition = Vector3.zero;
        cacheShadow.renderer.enabled = true;

        cachePhizSprite = creator.CreatePhizSprite();
        cachePhizSprite.enabled = false;

        cacheTransform.position = agent.worldPosition;
        cacheTransform.rotation = agent.worldRotation;
        data.animation.Initialize(cacheTransform, cacheAnimation);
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
        cacheGameObject = null;
        cacheTransform = null;
        cacheRenderer = null;
        cacheAnimation = null;
    }

    /// <summary>
    /// Shows the AI's current emotion (sprite "表情_" + PhizType) above the head while it lasts.
    /// </summary>
    void UpdatePhiz()
    {
        ClerkAIFeature ai = cacheAI.data;
        ShowPhiz(cachePhizSprite, cacheTransform, ai.phizType != ClerkAI.PhizType.None && ai.phizTime > 0, ai.phizType.ToString());
    }

    /// <summary>
    /// The emotion sprite of a clerk or customer, on the interface above the body's head, or hidden.
    /// </summary>
    public static void ShowPhiz(UISprite phiz, Transform body, bool isShow, string phizType)
    {
        if (phiz == null)
        {
            return;
        }
        Camera worldCamera = RuntimeGame.inst.mainCamera;
        Camera uiCamera = RuntimeGame.inst.UICamera;
        if (!isShow || worldCamera == null || uiCamera == null)
        {
            phiz.enabled = false;
            return;
        }
        phiz.enabled = true;
        phiz.spriteName = "表情_" + phizType;
        Vector3 pos = worldCamera.WorldToScreenPoint(body.position + Vector3.up * 1.2f);
        pos = uiCamera.ScreenToWorldPoint(pos);
        pos.z = phiz.cachedTransform.position.z;
        phiz.cachedTransform.position = pos;
    }

    #endregion 模型
}
