// The game scene 游戏3.0 (scene index 2), as the scripts reach it: the data bake (GlobalData, the
// inspector buttons of RuntimeGame and StoreSettingData, the customer settings), the game clock,
// the pools, the sound player, the cameras over the store, the character and decoration model
// settings, RuntimeGame with every panel it names, and under "UI Root (2D)/Camera" the toolbar
// and HUD (MenuUI), the panels and the black mask. The stores themselves are prefabs (Prefabs.cs)
// that RuntimeGame.InitGame loads. The large panels are built in Game_<Panel>.cs. Positions and
// sizes of the interface are in pixels of the UI root; the art is blank.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    // How far in front of the toolbar (towards the camera) things sit, in pixels.
    const float GamePanelZ = -100f;
    const float GameMaskZ = -400f;

    // The clerks' outfits: PlayerStore.CreateEmployee dresses them as 店员_<cloth type - 1> for
    // the cloth types 1-5 of StoreClerkCloth (EmployeeManagerUI swaps 店员 for 店长), or PSY.
    const int GameClothTypes = 5;

    public static void BuildGame()
    {
        // RuntimeGame first: its constructor makes it RuntimeGame.inst, which the bake needs.
        RuntimeGame game = SceneKit.Make<RuntimeGame>(null, "RuntimeGame");
        game.player = new Player();
        game.gameData = new GameData();

        // The editor's bake, kept in the scene: one DataUnit per sheet of data.xls.
        GlobalData globalData = SceneKit.Make<GlobalData>(null, "GlobalData");
        globalData.rootGroup = PlayerHost.BakedData();
        globalData.SetParent(globalData.rootGroup);

        PlayerHost.PressInspectorButton(game, "LoadProductSetting");
        PlayerHost.PressInspectorButton(game, "LoadDecorateSetting");
        PlayerHost.PressInspectorButton(game, "LoadEquipmentSetting");
        PlayerHost.PressInspectorButton(game, "LoadAllMissionSetting");
        game.gameData.SETTING_Character = GameData.LoadFromFile(Application.dataPath + "/Data/CharacterSetting.xml").SETTING_Character;

        game.storeSettingData = SceneKit.Make<StoreSettingData>(null, "StoreSettingData");
        PlayerHost.PressInspectorButton(game.storeSettingData, "LoadFormExcelFile");

        SceneKit.Make<Timer>(null, "Timer");
        SceneKit.Make<Com.Data.Pool.ObjectPool>(null, "ObjectPool");
        SoundPlayer soundPlayer = SceneKit.Make<SoundPlayer>(null, "SoundPlayer");
        // Unity's serializer gives the inspector list, empty until Awake loads the sounds.
        soundPlayer.soundClips = new List<AudioClip>();
        game.aStarThread = SceneKit.Make<AStarThread>(null, "AStarThread");
        game.decorateModelManager = GameDecorateModelManager();

        GameCameras(game);
        GameTextures(game);
        s_gameProductAtlas = UnityHost.BuildAsset(() => GameProductAtlas(game.gameData)).GetComponent<UIAtlas>();

        UISprite phiz = GameUIRoot(game);
        GameCharacterCreator(phiz, game.gameData.SETTING_Character);
    }

    // The model settings of every placeable shelf and decoration: where the model sits on its
    // cell, and its Block and Stand points (Prefabs.WidgetModels).
    static DecorateModelManager GameDecorateModelManager()
    {
        DecorateModelManager manager = SceneKit.Make<DecorateModelManager>(null, "DecorateModelManager");
        foreach (Prefabs.WidgetModel model in Prefabs.WidgetModels())
        {
            DecorateModelSetting setting = new DecorateModelSetting();
            setting.name = model.name;
            setting.isLockRotation = model.isWall;
            setting.scale = Vector3.one;
            setting.eulerAngles = Vector3.zero;
            // The model's centre is the middle of its Block cells.
            Vector3 centre = Vector3.zero;
            int blocks = 0;
            foreach (DecorateModelPoint point in model.points)
            {
                if (point.type == DecorateModelPointType.Block)
                {
                    centre += new Vector3(point.point.x, 0f, point.point.y);
                    blocks++;
                }
            }
            setting.rootLocalPosition = blocks > 0 ? centre * (1f / blocks) : Vector3.zero;
            setting.localPoint = new List<DecorateModelPoint>(model.points);
            manager.setting.Add(setting);
        }
        return manager;
    }

    // The store camera looks down on the store from behind its back corner (min x, max z), so the
    // front wall with the door (min z) and the left wall (max x) are the far walls; its rig is
    // what PanCameraController pans in. The trade camera sees the same view and only the Default
    // layer (the shelves, not the store's volume), for the clicks on shelves. The preview camera
    // renders the save's screenshot.
    static void GameCameras(RuntimeGame game)
    {
        GameObject rig = SceneKit.Make(null, "Camera Root");
        rig.transform.localPosition = new Vector3(8f, 0f, 4f);
        rig.transform.localEulerAngles = new Vector3(45f, 135f, 0f);

        Camera main = SceneKit.Make<Camera>(rig.transform, "Main Camera");
        main.gameObject.tag = "MainCamera";
        main.transform.localPosition = new Vector3(0f, 0f, -50f);
        main.transform.localRotation = Quaternion.identity;
        main.orthographic = true;
        main.orthographicSize = 5f;
        main.farClipPlane = 200f;
        main.cullingMask = ~(1 << (int)GameLayerMask.NGUI);
        main.depth = -2f;
        PanCameraController pan = main.gameObject.AddComponent<PanCameraController>();
        pan.sensitivity = new Vector2(8f, 8f);
        game.mainCamera = main;

        Camera trade = SceneKit.Make<Camera>(main.transform, "TradeObject Camera");
        trade.transform.localPosition = Vector3.zero;
        trade.transform.localRotation = Quaternion.identity;
        trade.orthographic = true;
        trade.orthographicSize = main.orthographicSize;
        trade.farClipPlane = main.farClipPlane;
        trade.cullingMask = 1 << 0;
        trade.depth = -1f;
        game.tradeObjectCamera = trade;

        Camera preview = SceneKit.Make<Camera>(main.transform, "Preview Camera");
        preview.transform.localPosition = Vector3.zero;
        preview.transform.localRotation = Quaternion.identity;
        preview.orthographic = true;
        preview.orthographicSize = main.orthographicSize;
        preview.farClipPlane = main.farClipPlane;
        preview.cullingMask = main.cullingMask;
        preview.depth = -3f;
        preview.targetTexture = new RenderTexture(256, 192, 24);
        game.previewCamera = preview;
    }

    // The atlas of the product pictures the product widgets show (ProductSettingData.SetUISprite
    // takes the sprites named after the product, in name order, one per level).
    static UIAtlas s_gameProductAtlas;

    static GameObject GameProductAtlas(GameData data)
    {
        GameObject go = new GameObject("货品Atlas");
        UIAtlas atlas = go.AddComponent<UIAtlas>();
        atlas.spriteMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
        foreach (ProductSettingData product in data.SETTING_Product)
        {
            for (int level = 0; level < product.productLevel.Count; level++)
            {
                UIAtlas.Sprite sprite = new UIAtlas.Sprite();
                sprite.name = product.productName + "_" + (level + 1);
                sprite.outer = new Rect(0f, 0f, 100f, 100f);
                sprite.inner = sprite.outer;
                atlas.spriteList.Add(sprite);
            }
        }
        return go;
    }

    // A product widget: a sprite of the product atlas.
    static UISprite GameProductSprite(UISprite sprite)
    {
        sprite.atlas = s_gameProductAtlas;
        return sprite;
    }

    // The cursor, and the floor awards: a picture on the interface layer (StoreAward's clicks
    // hit that layer) that turns to the camera, and the picture it shows once picked up.
    static void GameTextures(RuntimeGame game)
    {
        game.mouse = GameTexture2D("mouse");
        game.cleanPrefab = UnityHost.BuildAsset(() => GameAward("清洁奖励"));
        game.redHeartPrefab = UnityHost.BuildAsset(() => GameAward("红心奖励"));
        game.cleanPlusTexture = GameTexture2D("清洁+10");
        game.redHeartPlusTexture = GameTexture2D("红心+10");
    }

    static GameObject GameAward(string name)
    {
        GameObject go = new GameObject(name);
        go.layer = (int)GameLayerMask.NGUI;
        Material material = new Material(Shader.Find("Unlit/Transparent"));
        material.mainTexture = GameTexture2D(name);
        go.AddComponent<MeshRenderer>().sharedMaterial = material;
        go.AddComponent<BoxCollider>();
        return go;
    }

    static Texture2D GameTexture2D(string name)
    {
        Texture2D texture = new Texture2D(4, 4);
        texture.name = name;
        return texture;
    }

    // "UI Root (2D)/Camera" with MenuUI (toolbar and HUD) and the panels, the black mask in front.
    // Returns the template of the characters' emotion icons, which live on the interface.
    static UISprite GameUIRoot(RuntimeGame game)
    {
        GameObject root = SceneKit.Make(null, "UI Root (2D)");
        game.root = root.AddComponent<UIRoot>();
        game.root.automatic = false;
        game.root.manualHeight = Screen.height;
        // The first child is the camera (SelectMenuUI's load panel reads it so).
        Camera camera = SceneKit.Make<Camera>(root.transform, "Camera");
        camera.orthographic = true;
        camera.orthographicSize = 1f;
        // Deep enough for the pause menu, which GameSettingUI puts 1000 pixels in front.
        camera.nearClipPlane = -10f;
        camera.farClipPlane = 10f;
        camera.cullingMask = 1 << (int)GameLayerMask.NGUI;
        camera.gameObject.AddComponent<UICamera>();
        game.UICamera = camera;
        Transform cam = camera.transform;

        GameMenuUI(cam, game);
        GameSpeedButtons(game.menuUI.transform.Find("Top"), game);
        BuildPracticeMenuUI(cam, game);
        BuildSelectMenuUI(cam, game);
        BuildCargoPlacementUI(cam, game);
        BuildBuyMenuUI(cam, game);
        BuildEquipMenuUI(cam, game);
        BuildEmployeeManagerUI(cam, game);
        BuildStoreAdvertMenuUI(cam, game);
        BuildStoreMissionMenuUI(cam, game);
        BuildMapMenuUI(cam, game);
        BuildGameSettingUI(cam, game);
        BuildEndingUI(cam, game);

        // The fade mask covers everything and starts clear; it takes no clicks.
        game.SP_BlackMask = SceneKit.Sprite(cam, "黑幕", 0f, 0f, 4096f, 4096f);
        game.SP_BlackMask.cachedTransform.localPosition = new Vector3(0f, 0f, GameMaskZ);
        game.SP_BlackMask.color = new Color(0f, 0f, 0f, 0f);

        GameObject holder = SceneKit.Make(cam, "表情");
        UISprite phiz = SceneKit.Sprite(holder.transform, "人物表情", 0f, 0f, 48f, 48f);
        phiz.enabled = false;

        SceneKit.SetUILayer(root);
        root.transform.localScale = SceneKit.UIRootScale();
        return phiz;
    }

    // The toolbar (the seven menus, each a UISimplyButton), the settings button with the game
    // speed beside it (Top), the day, clock, money and popularity (TopLeft; both hidden in the
    // practice round), the clean and red-heart counters, and the logo of the open menu.
    static void GameMenuUI(Transform cam, RuntimeGame game)
    {
        MenuUI menu = SceneKit.Make<MenuUI>(cam, "MenuUI");
        game.menuUI = menu;
        Transform t = menu.transform;

        GameObject top = SceneKit.Make(t, "Top");
        menu.SP_SettingTool = new UISprite[]
        {
            GameSimplyButton(top.transform, "系统设定", menu, "OnToolbarButtonClick", 460f, 340f, 80f, 80f),
        };

        GameObject topLeft = SceneKit.Make(t, "TopLeft");
        Transform tl = topLeft.transform;
        menu.dayLabel = SceneKit.Label(tl, "天数", string.Empty, -440f, 350f);
        menu.timeLabel = SceneKit.Label(tl, "时间", string.Empty, -340f, 350f);
        menu.moneyLabel = SceneKit.Label(tl, "金钱", string.Empty, -400f, 310f);
        menu.happyLabel = SceneKit.Label(tl, "人气", string.Empty, -400f, 270f);
        HappyBarUIHelper happyBar = SceneKit.Make<HappyBarUIHelper>(tl, "人气条");
        happyBar.SP_Bar = SceneKit.Sprite(happyBar.transform, "人气条_进度", -300f, 270f, 200f, 16f);
        menu.happyBarUIHelper = happyBar;

        GameObject bottomLeft = SceneKit.Make(t, "BottomLeft");
        menu.Transform_BottomLeft = bottomLeft.transform;
        menu.clearLabel = SceneKit.Label(bottomLeft.transform, "清洁", string.Empty, -440f, -350f);
        menu.redHeartLabel = SceneKit.Label(bottomLeft.transform, "红心", string.Empty, -360f, -350f);

        GameObject toolbar = SceneKit.Make(t, "Toolbar");
        menu.Anchor_Toolbar = toolbar.AddComponent<UIAnchor>();
        Transform tb = toolbar.transform;
        menu.SP_Background = SceneKit.Sprite(tb, "工具栏_底板", 0f, -340f, 900f, 100f);
        // StoreAdvertEffect lights SP_Toolbar[3] as the advert button.
        string[] names = { "仓库", "任务", "地图", "广告", "装备", "装潢", "员工" };
        menu.SP_Toolbar = new UISprite[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            menu.SP_Toolbar[i] = GameSimplyButton(tb, names[i], menu, "OnToolbarButtonClick", -360f + i * 120f, -340f, 100f, 80f);
        }
        // The mission button's badge while an award waits; MenuUI places it on the button.
        menu.SP_advertTipLogo = SceneKit.Sprite(tb, "任务_提示", 0f, -300f, 32f, 32f);
        menu.SP_advertTipLogo.gameObject.SetActive(false);

        menu.SP_MenuLogo = SceneKit.Sprite(t, "菜单标志", -400f, -320f, 120f, 120f);
        menu.SP_MenuLogo.gameObject.SetActive(false);
        menu.SP_advertTipMenuLogo = SceneKit.Sprite(t, "菜单标志_提示", -360f, -280f, 32f, 32f);
        menu.SP_advertTipMenuLogo.gameObject.SetActive(false);
    }

    // The pause and speed buttons (speeds 1, 2 and 4).
    static void GameSpeedButtons(Transform parent, RuntimeGame game)
    {
        GameSpeedUI speed = SceneKit.Make<GameSpeedUI>(parent, "GameSpeedUI");
        speed.SP_SpeedButton = new UISprite[speed.speeds.Length];
        for (int i = 0; i < speed.speeds.Length; i++)
        {
            speed.SP_SpeedButton[i] = SceneKit.Button(speed.transform, "速度_" + speed.speeds[i], speed, "OnSpeedButtonClick", 280f + i * 50f, 340f, 44f, 44f);
        }
        game.gameSpeedUI = speed;
    }

    // The characters' looks: one body per customer kind (the statuses of the customer settings)
    // and gender and per clerk outfit, the
    // skin, eye and mouth textures, the six shaders (customers 0-2, clerks 3-5), the clips, the
    // shadow and the emotion icon that each character's icon is cloned from.
    static void GameCharacterCreator(UISprite phiz, CharacterSettingData customers)
    {
        CharacterCreator creator = SceneKit.Make<CharacterCreator>(null, "CharacterCreator");
        Material head = new Material(Shader.Find("Diffuse"));
        head.name = "tou1";
        Material body = new Material(Shader.Find("Diffuse"));
        body.name = "shenti01";
        body.mainTexture = GameTexture2D("shenti01");

        foreach (CharacterSettingData.CharacterGroup group in customers.groups)
        {
            foreach (CharacterSettingData.CharacterSet set in group.characters)
            {
                if (creator.Find(set.status, true) == null)
                {
                    creator.allModel.Add(GameModel(set.status, true, head, body, null));
                    creator.allModel.Add(GameModel(set.status, false, head, body, null));
                }
            }
        }
        for (int i = 0; i < GameClothTypes; i++)
        {
            Texture2D cloth = GameTexture2D("员工服装_身体_" + (i + 1));
            foreach (string post in new string[] { "店员", "店长" })
            {
                creator.allModel.Add(GameModel(post + "_" + i, true, head, body, cloth));
                creator.allModel.Add(GameModel(post + "_" + i, false, head, body, cloth));
            }
        }
        creator.allModel.Add(GameModel("PSY", true, head, body, null));

        creator.TEX_Head = GameTextureArray("头", 3);
        creator.TEX_Body = GameTextureArray("身体", 3);
        creator.TEX_Eye_Man = GameTextureArray("眼_男", 2);
        creator.TEX_Eye_Women = GameTextureArray("眼_女", 2);
        creator.TEX_Mouth = GameTextureArray("嘴", 2);
        creator.Shaders = new Shader[]
        {
            Shader.Find("Character/Client"),
            Shader.Find("Character/Client Cloth"),
            Shader.Find("Character/Client Head"),
            Shader.Find("Character/Clerk"),
            Shader.Find("Character/Clerk Cloth"),
            Shader.Find("Character/Clerk Head"),
        };
        creator.animations = new List<CharacterCreator.AnimationData>();
        foreach (string clip in new string[] { "顾客_待机", "顾客_走路", "顾客_拿货", "顾客_给钱", "顾客_扫视", "店员_待机", "店员_走路", "店员_货架", "店员_收钱", "店员_扫视" })
        {
            CharacterCreator.AnimationData data = new CharacterCreator.AnimationData();
            data.name = clip;
            data.clip = new AnimationClip();
            data.clip.name = clip;
            data.clip.length = 1f;
            creator.animations.Add(data);
        }
        creator.PREFAB_Shadow = UnityHost.BuildAsset(() =>
        {
            GameObject shadow = new GameObject("影子");
            Material material = new Material(Shader.Find("Projector/Shadow"));
            material.mainTexture = GameTexture2D("影子");
            shadow.AddComponent<MeshRenderer>().sharedMaterial = material;
            return shadow;
        });

        creator.SP_Phiz = phiz;
    }

    static Texture2D[] GameTextureArray(string name, int count)
    {
        Texture2D[] textures = new Texture2D[count];
        for (int i = 0; i < count; i++)
        {
            textures[i] = GameTexture2D(name + "_" + i);
        }
        return textures;
    }

    // A body: the skeleton root Bip02 and a skinned mesh on it with the head and body materials,
    // which CharacterCreator merges into the character's own renderer.
    static CharacterCreator.ModelData GameModel(string status, bool isMan, Material head, Material body, Texture2D cloth)
    {
        CharacterCreator.ModelData md = new CharacterCreator.ModelData();
        md.name = string.Format("[职业:{0}][性别:{1}]", status, isMan ? "男" : "女");
        md.status = status;
        md.isMan = isMan;
        md.replaceClips = new AnimationClip[0];
        if (cloth != null)
        {
            md.replaceTexture.Add(cloth);
        }
        md.body = UnityHost.BuildAsset(() =>
        {
            GameObject go = new GameObject(md.name);
            GameObject bip = SceneKit.Make(go.transform, "Bip02");
            SkinnedMeshRenderer skin = SceneKit.Make<SkinnedMeshRenderer>(go.transform, "mesh");
            Mesh mesh = new Mesh();
            mesh.vertices = new Vector3[] { new Vector3(-0.2f, 0f, -0.2f), new Vector3(0.2f, 1.6f, 0.2f) };
            skin.sharedMesh = mesh;
            skin.bones = new Transform[] { bip.transform };
            skin.rootBone = bip.transform;
            skin.sharedMaterials = new Material[] { head, body };
            return go;
        });
        return md;
    }

    // ---- Interface helpers of the game scene. A widget is as big as its scale, in pixels, so
    // widgets hold no children; containers are plain objects.

    // A plain container object at a local position.
    static Transform GameGroup(Transform parent, string name, float x, float y)
    {
        GameObject go = SceneKit.Make(parent, name);
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go.transform;
    }

    // A button with the hover and press feedback of UISimplyButton, whose sprite names the
    // editor's "Auto Find Sprite Name" filled in.
    static UISprite GameSimplyButton(Transform parent, string name, MonoBehaviour target, string functionName, float x, float y, float width, float height)
    {
        UISprite sprite = SceneKit.Button(parent, name, target, functionName, x, y, width, height);
        GameSimply(sprite);
        return sprite;
    }

    static UISimplyButton GameSimply(UISprite sprite)
    {
        UISimplyButton button = sprite.gameObject.AddComponent<UISimplyButton>();
        button.SP_Sprite = sprite;
        button.normalName = sprite.spriteName;
        button.isAutoFindSpriteName = false;
        return button;
    }

    // One more message of the widget: on hover (OnMouseOver), hover end (OnMouseOut) or press.
    static void GameMessage(Component widget, MonoBehaviour target, string functionName, UIButtonMessage.Trigger trigger)
    {
        if (widget.collider == null)
        {
            widget.gameObject.AddComponent<BoxCollider>();
        }
        UIButtonMessage message = widget.gameObject.AddComponent<UIButtonMessage>();
        message.target = target.gameObject;
        message.functionName = functionName;
        message.trigger = trigger;
    }

    // A portrait's place (ClerkInfoChecker copies its local position, rotation, scale and layer
    // onto each clerk model put under a slot).
    static ClerkInfo GameClerkInfo(Transform parent, string name)
    {
        ClerkInfo info = SceneKit.Make<ClerkInfo>(parent, name);
        info.transform.localScale = new Vector3(100f, 100f, 100f);
        info.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
        return info;
    }

    static UISprite[] GameSprites(Transform parent, string prefix, int count, float x, float y, float dx, float dy, float width, float height)
    {
        UISprite[] sprites = new UISprite[count];
        for (int i = 0; i < count; i++)
        {
            sprites[i] = SceneKit.Sprite(parent, prefix + i, x + i * dx, y + i * dy, width, height);
        }
        return sprites;
    }

    static UISprite[] GameButtons(Transform parent, string prefix, int count, MonoBehaviour target, string functionName, float x, float y, float dx, float dy, float width, float height)
    {
        UISprite[] sprites = new UISprite[count];
        for (int i = 0; i < count; i++)
        {
            sprites[i] = SceneKit.Button(parent, prefix + i, target, functionName, x + i * dx, y + i * dy, width, height);
        }
        return sprites;
    }

    static UITTFLabel[] GameLabels(Transform parent, string prefix, int count, float x, float y, float dx, float dy)
    {
        UITTFLabel[] labels = new UITTFLabel[count];
        for (int i = 0; i < count; i++)
        {
            labels[i] = SceneKit.Label(parent, prefix + i, string.Empty, x + i * dx, y + i * dy);
        }
        return labels;
    }
}
