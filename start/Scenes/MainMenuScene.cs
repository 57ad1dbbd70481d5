// The main-menu scene 主菜单 (scene index 1), as the scripts reach it: the data bake (GlobalData,
// StoreSettingData), the game clock (Timer), the persistent GameRootManager with the fade mask,
// the sound player and the help viewer, and under "UI Root (2D)/Camera" the main menu, its panels
// (saves, map carousel, name entry, first-game question) and the CD-key panel over all of them.
// Positions and sizes are in pixels of the UI root; the art is blank.
using System.Collections.Generic;
using Com.Core;
using Com.UI.MainMenu;
using UnityEngine;

public static partial class Scenes
{
    // How far in front of the menus (towards the camera) the panels above them sit, in pixels.
    const float MenuCdkeyZ = -50f;
    const float MenuExplainZ = -100f;
    const float MenuMaskZ = -200f;

    public static void BuildMainMenu()
    {
        // The editor's bake, kept in the scene: one DataUnit per sheet of data.xls.
        GlobalData globalData = SceneKit.Make<GlobalData>(null, "GlobalData");
        globalData.rootGroup = PlayerHost.BakedData();
        globalData.SetParent(globalData.rootGroup);

        SceneKit.Make<Timer>(null, "Timer");

        // The store settings the map carousel shows, read from data.xls by its inspector button.
        StoreSettingData storeSettingData = SceneKit.Make<StoreSettingData>(null, "StoreSettingData");
        PlayerHost.PressInspectorButton(storeSettingData, "LoadFormExcelFile");

        MenuUIRootObjects(storeSettingData);
        MenuGameRootManager();
    }

    // "UI Root (2D)/Camera" with Panel_主菜单 and the panels it opens, and the CD-key panel.
    static void MenuUIRootObjects(StoreSettingData storeSettingData)
    {
        GameObject root = SceneKit.Make(null, "UI Root (2D)");
        root.AddComponent<UIRoot>();
        Camera camera = MenuUICamera(root.transform, 0f);
        Transform cam = camera.transform;

        MainMenuUI mainMenuUI = MenuPanel<MainMenuUI>(cam, "Panel_主菜单", 0f);
        MenuButton(mainMenuUI.transform, "主菜单_开始游戏", mainMenuUI, "OnButtonClick", 0f, 120f, 240f, 50f);
        MenuButton(mainMenuUI.transform, "主菜单_读取存档", mainMenuUI, "OnButtonClick", 0f, 60f, 240f, 50f);
        MenuButton(mainMenuUI.transform, "主菜单_帮助", mainMenuUI, "OnButtonClick", 0f, 0f, 240f, 50f);
        MenuButton(mainMenuUI.transform, "主菜单_结束游戏", mainMenuUI, "OnButtonClick", 0f, -60f, 240f, 50f);
        MenuButton(mainMenuUI.transform, "主菜单_Facebook", mainMenuUI, "OnButtonClick", 440f, -320f, 64f, 64f);

        mainMenuUI.gameDocumentUI = MenuGameDocumentUI(cam);
        mainMenuUI.selectMapUI = MenuSelectMapUI(cam, storeSettingData);
        mainMenuUI.inputNameUI = MenuInputNameUI(cam);
        mainMenuUI.firstEnterRequestUI = MenuFirstEnterRequestUI(cam);

        MenuCdkeyMenuUI(cam);

        MenuSetUILayer(root);
        root.transform.localScale = MenuUIRootScale();
    }

    // The save/load screen: 4 slot bars a page over 2 pages, the confirmation, paging, quit, help.
    static GameDocumentUI MenuGameDocumentUI(Transform parent)
    {
        GameDocumentUI ui = MenuPanel<GameDocumentUI>(parent, "Panel_存档", 0f);
        Transform t = ui.transform;
        ui.SP_Background = MenuSprite(t, "存档_底板", 0f, 0f, 800f, 600f);
        ui.TL_Page = new UITTFLabel[]
        {
            MenuLabel(t, "存档_页码", string.Empty, -20f, -240f),
            MenuLabel(t, "存档_总页数", string.Empty, 20f, -240f),
        };
        ui.SP_PageSwitchButton = new UISprite[]
        {
            MenuButton(t, "存档_翻页_左", ui, "OnPageSwitch", -120f, -240f, 48f, 48f),
            MenuButton(t, "存档_翻页_右", ui, "OnPageSwitch", 120f, -240f, 48f, 48f),
        };
        ui.SP_DocumentBar = new UISprite[4];
        ui.TL_DocumentName = new UITTFLabel[4];
        ui.TL_DocumentDate = new UITTFLabel[4];
        ui.TEX_Preview = new UITexture[4];
        for (int i = 0; i < 4; i++)
        {
            float y = 180f - i * 100f;
            UISprite bar = MenuButton(t, "存档_栏_" + i, ui, "OnSlotSelect", 0f, y, 640f, 90f);
            // SelectSlot keeps each bar's colour by the name of its sprite: blue and purple in turn.
            bar.spriteName = i % 2 == 0 ? "系统设定_存档选项卡序号栏蓝" : "系统设定_存档选项卡序号栏紫";
            ui.SP_DocumentBar[i] = bar;
            ui.TL_DocumentName[i] = MenuLabel(t, "存档_名称_" + i, string.Empty, -40f, y + 15f);
            ui.TL_DocumentDate[i] = MenuLabel(t, "存档_日期_" + i, string.Empty, -40f, y - 15f);
            UITexture preview = MenuTexture(t, "存档_预览_" + i, -250f, y, 120f, 80f);
            preview.gameObject.SetActive(false);
            ui.TEX_Preview[i] = preview;
        }
        ui.TL_RequestText = MenuLabel(t, "存档_询问", string.Empty, 0f, -180f);
        ui.SP_RequestButton = new UISprite[]
        {
            MenuButton(t, "存档_确定", ui, "OnOKButton", -80f, -200f, 120f, 48f),
            MenuButton(t, "存档_取消", ui, "OnCancleButton", 80f, -200f, 120f, 48f),
        };
        MenuButton(t, "存档_返回", ui, "OnQuitButton", 360f, 260f, 64f, 64f);
        MenuButton(t, "存档_帮助", ui, "OnHelperButton", 280f, 260f, 64f, 64f);
        ui.gameObject.SetActive(false);
        return ui;
    }

    // The map choice: the carousel of the stores (MapSelectUI) and the way back to the menu.
    static SelectMapUI MenuSelectMapUI(Transform parent, StoreSettingData storeSettingData)
    {
        SelectMapUI ui = MenuPanel<SelectMapUI>(parent, "Panel_选择地图", 0f);
        MapSelectUI map = SceneKit.Make<MapSelectUI>(ui.transform, "MapSelectUI");
        Transform t = map.transform;
        map.storeSettingData = storeSettingData;
        // The ellipse the store pictures turn on: its centre in the carousel's own pixels, its
        // half-axes in world units (MapSelectUI adds them to a world point).
        map.ellipse_Pivot = new Vector3(0f, 60f, 0f);
        map.ellipse_a = 0.9f;
        map.ellipse_b = 0.3f;
        map.SP_StoreLookTexture = MenuSprite(t, "大地图_门店放大", 0f, 60f, 600f, 400f);
        map.SP_StoreLookTexture.gameObject.SetActive(false);
        // One picture per store of the 地图设定 sheet; MapSelectUI names their sprites.
        map.SP_StoreTexture = new UISprite[storeSettingData.allStoreSettings.Count];
        for (int i = 0; i < map.SP_StoreTexture.Length; i++)
        {
            map.SP_StoreTexture[i] = MenuSprite(t, "大地图_门店_" + i, 0f, 0f, 200f, 150f);
        }
        map.TL_StoreName = MenuLabel(t, "大地图_门店名称", string.Empty, 320f, 200f);
        map.TL_StoreBuilding = MenuLabel(t, "大地图_地区建筑", string.Empty, 320f, 150f);
        map.TL_Population = MenuLabel(t, "大地图_附近人口", string.Empty, 320f, 100f);
        map.TL_ConsumptivePower = MenuLabel(t, "大地图_消费能力", string.Empty, 320f, 50f);
        map.TL_Money = MenuLabel(t, "大地图_费用", string.Empty, 320f, 0f);
        map.TL_Condition = MenuLabel(t, "大地图_开发条件", string.Empty, 320f, -50f);
        // Arrow 0 turns the carousel left, any other right.
        MenuButton(t, "大地图_左右旋转箭头_0", map, "OnMapArrowClick", -360f, -220f, 64f, 64f);
        MenuButton(t, "大地图_左右旋转箭头_1", map, "OnMapArrowClick", 360f, -220f, 64f, 64f);
        map.SP_StoreEnterButton = MenuButton(t, "大地图_进入门店", map, "OnEnterMapButtonClick", 0f, -280f, 200f, 60f);
        // The way back is part of the map screen, so it goes when a store is chosen.
        MenuButton(t, "大地图_返回", ui, "OnReturnButtonClick", 440f, 320f, 64f, 64f);
        ui.mapSelector = map;
        ui.gameObject.SetActive(false);
        return ui;
    }

    // Name entry: the input shows the typed name on its own label.
    static InputNameUI MenuInputNameUI(Transform parent)
    {
        InputNameUI ui = MenuPanel<InputNameUI>(parent, "Panel_输入名称", 0f);
        Transform t = ui.transform;
        GameObject field = SceneKit.Make(t, "初次游戏_输入名称");
        field.transform.localPosition = new Vector3(0f, 40f, 0f);
        ui.label = field.AddComponent<UITTFLabel>();
        field.AddComponent<BoxCollider>().size = new Vector3(360f, 48f, 1f);
        ui.input = field.AddComponent<UITTFInput>();
        ui.input.label = ui.label;
        MenuButton(t, "初次游戏_勾", ui, "OnButtonClick", -80f, -80f, 96f, 96f);
        MenuButton(t, "初次游戏_叉", ui, "OnButtonClick", 80f, -80f, 96f, 96f);
        MenuButton(t, "初次游戏_箭头按钮", ui, "OnButtonClick", -440f, -320f, 64f, 64f);
        ui.gameObject.SetActive(false);
        return ui;
    }

    // The first-game question (practice round or not) and the tip shown when it is declined.
    static FirstEnterRequestUI MenuFirstEnterRequestUI(Transform parent)
    {
        FirstEnterRequestUI ui = MenuPanel<FirstEnterRequestUI>(parent, "Panel_初次游戏", 0f);
        GameObject request = SceneKit.Make(ui.transform, "初次游戏_询问");
        MenuButton(request.transform, "初次游戏_勾", ui, "OnButtonClick", -80f, -80f, 96f, 96f);
        MenuButton(request.transform, "初次游戏_叉", ui, "OnButtonClick", 80f, -80f, 96f, 96f);
        MenuButton(request.transform, "初次游戏_箭头按钮", ui, "OnButtonClick", -440f, -320f, 64f, 64f);
        GameObject tips = SceneKit.Make(ui.transform, "初次游戏_提示");
        MenuButton(tips.transform, "初次游戏_继续箭头", ui, "OnButtonClick", 440f, -320f, 64f, 64f);
        tips.SetActive(false);
        ui.requestMenuRoot = request;
        ui.helpTipsRoot = tips;
        ui.gameObject.SetActive(false);
        return ui;
    }

    // The CD-key panel, in front of the menus; its full-screen collider takes every click that
    // is not on its own input and buttons.
    static void MenuCdkeyMenuUI(Transform parent)
    {
        CdkeyMenuUI ui = MenuPanel<CdkeyMenuUI>(parent, "Panel_CDKEY", MenuCdkeyZ);
        Transform t = ui.transform;
        ui.gameObject.AddComponent<BoxCollider>().size = new Vector3(4096f, 4096f, 1f);
        ui.title = MenuLabel(t, "CDKEY_标题", "請輸入25位序號", 0f, 100f);
        ui.title.color = new Color32(53, 0, 0, 255);
        ui.showLabel = MenuLabel(t, "CDKEY_序号", string.Empty, 0f, 30f);
        // The input keeps the typed characters on its own label, which is not shown; showLabel
        // shows them in groups of five.
        GameObject field = SceneKit.Make(t, "CDKEY_输入框");
        field.transform.localPosition = new Vector3(0f, 30f, 0f);
        ui.label = field.AddComponent<UITTFLabel>();
        ui.label.alpha = 0f;
        field.AddComponent<BoxCollider>().size = new Vector3(600f, 48f, 1f);
        ui.input = field.AddComponent<UITTFInput>();
        ui.input.label = ui.label;
        ui.SP_Button = new UISprite[]
        {
            MenuButton(t, "CDKEY_确定", ui, "OnButtonClick", -100f, -80f, 160f, 56f),
            MenuButton(t, "CDKEY_离开", ui, "OnButtonClick", 100f, -80f, 160f, 56f),
        };
    }

    // The root that outlives the scene (DontDestroyOnLoad in its Awake), with what goes with it
    // into the game: its own UI camera and panel with the help viewer, the fade mask and the
    // loading sprite, and the sound player.
    static void MenuGameRootManager()
    {
        GameObject root = SceneKit.Make(null, "GameRootManager");
        GameRootManager manager = root.AddComponent<GameRootManager>();
        root.AddComponent<UIRoot>();
        Camera camera = MenuUICamera(root.transform, 1f);
        UIPanel panel = SceneKit.Make<UIPanel>(camera.transform, "Panel");

        manager.explainImageUI = MenuExplainImageUI(panel.transform);
        manager.SP_Blackmask = MenuSprite(panel.transform, "黑幕", 0f, 0f, 4096f, 4096f);
        manager.SP_Blackmask.cachedTransform.localPosition = new Vector3(0f, 0f, MenuMaskZ);
        manager.SP_Loading = MenuSprite(panel.transform, "Loading", 400f, -300f, 128f, 32f);
        manager.SP_Loading.cachedTransform.localPosition = new Vector3(400f, -300f, MenuMaskZ - 1f);

        SoundPlayer soundPlayer = SceneKit.Make<SoundPlayer>(root.transform, "SoundPlayer");
        // Unity's serializer gives the inspector list, empty until Awake loads the sounds.
        soundPlayer.soundClips = new List<AudioClip>();
        manager.soundPlayer = soundPlayer;

        manager.imeSkin = new GUISkin();
        manager.imeSkin.name = "IME";
        manager.mouse = new Texture2D(4, 4);
        manager.mouse.name = "mouse";
        // A serialized [Serializable] field is never null in a scene: the user starts with an
        // empty name and the first store the class names.
        manager.user = new User();
        manager.user.name = string.Empty;

        MenuSetUILayer(root);
        root.transform.localScale = MenuUIRootScale();
    }

    // The help viewer: one page image at a time, paging arrows (the back one by its name), quit.
    static ExplainImageUI MenuExplainImageUI(Transform parent)
    {
        ExplainImageUI ui = MenuPanel<ExplainImageUI>(parent, "ExplainImageUI", MenuExplainZ);
        Transform t = ui.transform;
        // The page covers the screen: clicks do not reach the menus behind it.
        ui.gameObject.AddComponent<BoxCollider>().size = new Vector3(4096f, 4096f, 1f);
        ui.texture = MenuTexture(t, "说明_图片", 0f, 0f, 1024f, 768f);
        ui.SP_Arrow = new UISprite[]
        {
            MenuButton(t, "装备_人物切换箭头", ui, "OnPageSwitch", -460f, 0f, 64f, 64f),
            MenuButton(t, "装备_人物切换箭头_右", ui, "OnPageSwitch", 460f, 0f, 64f, 64f),
        };
        ui.TL_Page = new UITTFLabel[]
        {
            MenuLabel(t, "说明_页码", string.Empty, -20f, -340f),
            MenuLabel(t, "说明_总页数", string.Empty, 20f, -340f),
        };
        ui.SP_Quit = MenuButton(t, "说明_叉", ui, "OnQuit", 460f, 340f, 64f, 64f);
        ui.gameObject.SetActive(false);
        return ui;
    }

    // A panel object under parent with its script, z pixels in front of the menus.
    static T MenuPanel<T>(Transform parent, string name, float z) where T : Component
    {
        GameObject go = SceneKit.Make(parent, name);
        go.AddComponent<UIPanel>();
        go.transform.localPosition = new Vector3(0f, 0f, z);
        return go.AddComponent<T>();
    }

    // A widget is as big as its scale, in pixels.
    static void MenuPlace(Component widget, float x, float y, float width, float height)
    {
        widget.transform.localPosition = new Vector3(x, y, 0f);
        widget.transform.localScale = new Vector3(width, height, 1f);
    }

    static UISprite MenuButton(Transform parent, string name, MonoBehaviour target, string functionName, float x, float y, float width, float height)
    {
        UISprite sprite = SceneKit.Button(parent, name, target, functionName);
        MenuPlace(sprite, x, y, width, height);
        return sprite;
    }

    static UISprite MenuSprite(Transform parent, string name, float x, float y, float width, float height)
    {
        UISprite sprite = SceneKit.Make<UISprite>(parent, name);
        sprite.spriteName = name;
        MenuPlace(sprite, x, y, width, height);
        return sprite;
    }

    static UITexture MenuTexture(Transform parent, string name, float x, float y, float width, float height)
    {
        UITexture texture = SceneKit.Make<UITexture>(parent, name);
        texture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
        MenuPlace(texture, x, y, width, height);
        return texture;
    }

    static UITTFLabel MenuLabel(Transform parent, string name, string text, float x, float y)
    {
        UITTFLabel label = SceneKit.Label(parent, name, text);
        label.transform.localPosition = new Vector3(x, y, 0f);
        return label;
    }
}
