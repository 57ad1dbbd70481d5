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

        MainMenuUI mainMenuUI = SceneKit.Panel<MainMenuUI>(cam, "Panel_主菜单", 0f);
        SceneKit.Button(mainMenuUI.transform, "主菜单_开始游戏", mainMenuUI, "OnButtonClick", 0f, 120f, 240f, 50f);
        SceneKit.Button(mainMenuUI.transform, "主菜单_读取存档", mainMenuUI, "OnButtonClick", 0f, 60f, 240f, 50f);
        SceneKit.Button(mainMenuUI.transform, "主菜单_帮助", mainMenuUI, "OnButtonClick", 0f, 0f, 240f, 50f);
        SceneKit.Button(mainMenuUI.transform, "主菜单_结束游戏", mainMenuUI, "OnButtonClick", 0f, -60f, 240f, 50f);
        SceneKit.Button(mainMenuUI.transform, "主菜单_Facebook", mainMenuUI, "OnButtonClick", 440f, -320f, 64f, 64f);

        mainMenuUI.gameDocumentUI = MenuGameDocumentUI(cam);
        mainMenuUI.selectMapUI = MenuSelectMapUI(cam, storeSettingData);
        mainMenuUI.inputNameUI = MenuInputNameUI(cam);
        mainMenuUI.firstEnterRequestUI = MenuFirstEnterRequestUI(cam);

        MenuCdkeyMenuUI(cam);

        SceneKit.SetUILayer(root);
        root.transform.localScale = SceneKit.UIRootScale();
    }

    // The save/load screen, as the pause menu has it, closed until 读取存档.
    static GameDocumentUI MenuGameDocumentUI(Transform parent)
    {
        GameDocumentUI ui = DocumentUI(parent, "Panel_存档", 0f);
        ui.gameObject.SetActive(false);
        return ui;
    }

    // The map choice: the carousel of the stores (MapSelectUI) and the way back to the menu.
    static SelectMapUI MenuSelectMapUI(Transform parent, StoreSettingData storeSettingData)
    {
        SelectMapUI ui = SceneKit.Panel<SelectMapUI>(parent, "Panel_选择地图", 0f);
        MapSelectUI map = SceneKit.Make<MapSelectUI>(ui.transform, "MapSelectUI");
        Transform t = map.transform;
        map.storeSettingData = storeSettingData;
        // The ellipse the store pictures turn on: its centre in the carousel's own pixels, its
        // half-axes in world units (MapSelectUI adds them to a world point).
        map.ellipse_Pivot = new Vector3(0f, 60f, 0f);
        map.ellipse_a = 0.9f;
        map.ellipse_b = 0.3f;
        map.SP_StoreLookTexture = SceneKit.Sprite(t, "大地图_门店放大", 0f, 60f, 600f, 400f);
        map.SP_StoreLookTexture.gameObject.SetActive(false);
        // One picture per store of the 地图设定 sheet; MapSelectUI names their sprites.
        map.SP_StoreTexture = new UISprite[storeSettingData.allStoreSettings.Count];
        for (int i = 0; i < map.SP_StoreTexture.Length; i++)
        {
            map.SP_StoreTexture[i] = SceneKit.Sprite(t, "大地图_门店_" + i, 0f, 0f, 200f, 150f);
        }
        map.TL_StoreName = SceneKit.Label(t, "大地图_门店名称", string.Empty, 320f, 200f);
        map.TL_StoreBuilding = SceneKit.Label(t, "大地图_地区建筑", string.Empty, 320f, 150f);
        map.TL_Population = SceneKit.Label(t, "大地图_附近人口", string.Empty, 320f, 100f);
        map.TL_ConsumptivePower = SceneKit.Label(t, "大地图_消费能力", string.Empty, 320f, 50f);
        map.TL_Money = SceneKit.Label(t, "大地图_费用", string.Empty, 320f, 0f);
        map.TL_Condition = SceneKit.Label(t, "大地图_开发条件", string.Empty, 320f, -50f);
        // Arrow 0 turns the carousel left, any other right.
        SceneKit.Button(t, "大地图_左右旋转箭头_0", map, "OnMapArrowClick", -360f, -220f, 64f, 64f);
        SceneKit.Button(t, "大地图_左右旋转箭头_1", map, "OnMapArrowClick", 360f, -220f, 64f, 64f);
        map.SP_StoreEnterButton = SceneKit.Button(t, "大地图_进入门店", map, "OnEnterMapButtonClick", 0f, -280f, 200f, 60f);
        // The way back is part of the map screen, so it goes when a store is chosen.
        SceneKit.Button(t, "大地图_返回", ui, "OnReturnButtonClick", 440f, 320f, 64f, 64f);
        ui.mapSelector = map;
        ui.gameObject.SetActive(false);
        return ui;
    }

    // Name entry: the input shows the typed name on its own label.
    static InputNameUI MenuInputNameUI(Transform parent)
    {
        InputNameUI ui = SceneKit.Panel<InputNameUI>(parent, "Panel_输入名称", 0f);
        Transform t = ui.transform;
        GameObject field = SceneKit.Make(t, "初次游戏_输入名称");
        field.transform.localPosition = new Vector3(0f, 40f, 0f);
        ui.label = field.AddComponent<UITTFLabel>();
        field.AddComponent<BoxCollider>().size = new Vector3(360f, 48f, 1f);
        ui.input = field.AddComponent<UITTFInput>();
        ui.input.label = ui.label;
        SceneKit.Button(t, "初次游戏_勾", ui, "OnButtonClick", -80f, -80f, 96f, 96f);
        SceneKit.Button(t, "初次游戏_叉", ui, "OnButtonClick", 80f, -80f, 96f, 96f);
        SceneKit.Button(t, "初次游戏_箭头按钮", ui, "OnButtonClick", -440f, -320f, 64f, 64f);
        ui.gameObject.SetActive(false);
        return ui;
    }

    // The first-game question (practice round or not) and the tip shown when it is declined.
    static FirstEnterRequestUI MenuFirstEnterRequestUI(Transform parent)
    {
        FirstEnterRequestUI ui = SceneKit.Panel<FirstEnterRequestUI>(parent, "Panel_初次游戏", 0f);
        GameObject request = SceneKit.Make(ui.transform, "初次游戏_询问");
        SceneKit.Button(request.transform, "初次游戏_勾", ui, "OnButtonClick", -80f, -80f, 96f, 96f);
        SceneKit.Button(request.transform, "初次游戏_叉", ui, "OnButtonClick", 80f, -80f, 96f, 96f);
        SceneKit.Button(request.transform, "初次游戏_箭头按钮", ui, "OnButtonClick", -440f, -320f, 64f, 64f);
        GameObject tips = SceneKit.Make(ui.transform, "初次游戏_提示");
        SceneKit.Button(tips.transform, "初次游戏_继续箭头", ui, "OnButtonClick", 440f, -320f, 64f, 64f);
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
        CdkeyMenuUI ui = SceneKit.Panel<CdkeyMenuUI>(parent, "Panel_CDKEY", MenuCdkeyZ);
        Transform t = ui.transform;
        ui.gameObject.AddComponent<BoxCollider>().size = new Vector3(4096f, 4096f, 1f);
        ui.title = SceneKit.Label(t, "CDKEY_标题", "請輸入25位序號", 0f, 100f);
        ui.title.color = new Color32(53, 0, 0, 255);
        ui.showLabel = SceneKit.Label(t, "CDKEY_序号", string.Empty, 0f, 30f);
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
            SceneKit.Button(t, "CDKEY_确定", ui, "OnButtonClick", -100f, -80f, 160f, 56f),
            SceneKit.Button(t, "CDKEY_离开", ui, "OnButtonClick", 100f, -80f, 160f, 56f),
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
        manager.SP_Blackmask = SceneKit.Sprite(panel.transform, "黑幕", 0f, 0f, 4096f, 4096f);
        manager.SP_Blackmask.cachedTransform.localPosition = new Vector3(0f, 0f, MenuMaskZ);
        manager.SP_Loading = SceneKit.Sprite(panel.transform, "Loading", 400f, -300f, 128f, 32f);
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

        SceneKit.SetUILayer(root);
        root.transform.localScale = SceneKit.UIRootScale();
    }

    // The help viewer: one page image at a time, paging arrows (the back one by its name), quit.
    static ExplainImageUI MenuExplainImageUI(Transform parent)
    {
        ExplainImageUI ui = SceneKit.Panel<ExplainImageUI>(parent, "ExplainImageUI", MenuExplainZ);
        Transform t = ui.transform;
        // The page covers the screen: clicks do not reach the menus behind it.
        ui.gameObject.AddComponent<BoxCollider>().size = new Vector3(4096f, 4096f, 1f);
        ui.texture = SceneKit.Texture(t, "说明_图片", 0f, 0f, 1024f, 768f);
        ui.SP_Arrow = new UISprite[]
        {
            SceneKit.Button(t, "装备_人物切换箭头", ui, "OnPageSwitch", -460f, 0f, 64f, 64f),
            SceneKit.Button(t, "装备_人物切换箭头_右", ui, "OnPageSwitch", 460f, 0f, 64f, 64f),
        };
        ui.TL_Page = new UITTFLabel[]
        {
            SceneKit.Label(t, "说明_页码", string.Empty, -20f, -340f),
            SceneKit.Label(t, "说明_总页数", string.Empty, 20f, -340f),
        };
        ui.SP_Quit = SceneKit.Button(t, "说明_叉", ui, "OnQuit", 460f, 340f, 64f, 64f);
        ui.gameObject.SetActive(false);
        return ui;
    }

}
