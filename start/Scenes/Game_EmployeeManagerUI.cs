// The staff screen (EmployeeManagerUI, toolbar button 员工) in the game scene. Its object stays
// active; root holds, and shows while the screen is open:
// - three candidate slots (the digit ends each name; hover shows the intro panel, a click opens
//   the hire menu), their names and the no-candidate logos;
// - the intro panel and the hire menu, whose labels are found by the words in their names (智力,
//   亲和, 速度, 等级, 金额, 姓名, and 职位, the post chosen with the arrows: arrow 0 is left);
// - the staff list (EmployeeManager_ClerkViewUI): three clerks a page with their posts, the post
//   arrows (L in the name is left, the digit the slot), the page arrows (0 back), the hover panel
//   and the fire menu, whose labels are found by name;
// - the recruitment adverts (EmployeeAdvertmentUI): four advert buttons and the advert's panel
//   with its OK button;
// - the bubble that says why a candidate cannot be hired, quit and help.
// The portrait places (ClerkInfo) say where each clerk model sits.
using UnityEngine;

public static partial class Scenes
{
    static readonly string[] GameClerkLabels = { "姓名", "等级", "智力", "亲和", "速度", "金额" };

    static void BuildEmployeeManagerUI(Transform parent, RuntimeGame game)
    {
        EmployeeManagerUI ui = SceneKit.Make<EmployeeManagerUI>(parent, "EmployeeManagerUI");
        ui.transform.localPosition = new Vector3(0f, 0f, GamePanelZ);
        GameObject root = SceneKit.Make(ui.transform, "Root");
        ui.root = root;
        Transform t = root.transform;
        SceneKit.Sprite(t, "员工_底板", 0f, 0f, 1000f, 500f);

        ui.CLERKINFO_EmployeeView = GameClerkInfo(t, "员工_应征人物");
        ui.CLERKINFO_EmployMenu = GameClerkInfo(t, "员工_聘用人物");
        ui.CLERKINFO_EmployeeViewINFO_1 = GameClerkInfo(t, "员工_应征说明人物");

        ui.SP_Employee_Slot = new UISprite[3];
        ui.TL_EmployeeName = new UITTFLabel[3];
        ui.SP_NoEmployeeLogo = new UISprite[3];
        for (int i = 0; i < 3; i++)
        {
            float x = -360f + i * 160f;
            UISprite slot = SceneKit.Button(t, "员工_应征_" + i, ui, "EmployeeManagerUI_EmployeeIntro_Click", x, 60f, 140f, 200f);
            GameMessage(slot, ui, "EmployeeManagerUI_EmployeeIntro_Over", UIButtonMessage.Trigger.OnMouseOver);
            GameMessage(slot, ui, "EmployeeManagerUI_EmployeeIntro_Out", UIButtonMessage.Trigger.OnMouseOut);
            ui.SP_Employee_Slot[i] = slot;
            ui.TL_EmployeeName[i] = SceneKit.Label(t, "员工_应征名称_" + i, string.Empty, x, -60f);
            ui.SP_NoEmployeeLogo[i] = SceneKit.Sprite(t, "员工_无应征_" + i, x, 60f, 80f, 80f);
        }

        ui.PANEL_EmployeeIntro = SceneKit.Make<UIPanel>(t, "Panel_应征说明");
        ui.PANEL_EmployeeIntro.transform.localPosition = new Vector3(0f, 0f, -10f);
        GameClerkPanelLabels(ui.PANEL_EmployeeIntro.transform, "应征说明_底板");

        ui.PANEL_EmployeeMenu = SceneKit.Make<UIPanel>(t, "Panel_聘用");
        ui.PANEL_EmployeeMenu.transform.localPosition = new Vector3(0f, 0f, -10f);
        Transform menu = ui.PANEL_EmployeeMenu.transform;
        GameClerkPanelLabels(menu, "聘用_底板");
        ui.TL_EmployeeMenu_Status = SceneKit.Label(menu, "职位", "店員", 0f, 30f);
        ui.SP_EmployeeMenu_StatusArrow = new UISprite[]
        {
            SceneKit.Button(menu, "聘用_左箭头", ui, "EmployeeManagerUI_EmployeeMenu_StatusArrow", -80f, 30f, 32f, 32f),
            SceneKit.Button(menu, "聘用_右箭头", ui, "EmployeeManagerUI_EmployeeMenu_StatusArrow", 80f, 30f, 32f, 32f),
        };
        SceneKit.Button(menu, "聘用_勾", ui, "EmployeeManagerUI_EmployeeEmploy_OK", -50f, -20f, 64f, 48f);
        SceneKit.Button(menu, "聘用_叉", ui, "EmployeeManagerUI_EmployeeEmploy_Quit", 50f, -20f, 64f, 48f);

        ui.clerkViewUI = GameClerkViewUI(t, ui);
        ui.employeeAdvertmentUI = GameEmployeeAdvertmentUI(t);

        EmployeeFullMenuHelper full = SceneKit.Make<EmployeeFullMenuHelper>(t, "EmployeeFullMenuHelper");
        Transform bubble = GameHelperRoot(full, "人数已满");
        bubble.localPosition = new Vector3(0f, 0f, -20f);
        SceneKit.Sprite(bubble, "人数已满_底板", 0f, 40f, 260f, 80f);
        full.TL_Message = SceneKit.Label(bubble, "人数已满_文字", string.Empty, 0f, 40f);
        ui.employeeFullHelper = full;

        SceneKit.Button(t, "员工_叉", ui, "EmployeeManagerUI_Menu_QuitButton", 460f, 220f, 64f, 64f);
        SceneKit.Button(t, "员工_帮助", ui, "OnHelperButton", 380f, 220f, 64f, 64f);
        game.employeeManagerUI = ui;
    }

    // A clerk's info panel: its background and the labels named by what they show.
    static void GameClerkPanelLabels(Transform panel, string background)
    {
        SceneKit.Sprite(panel, background, 0f, 60f, 260f, 200f);
        for (int i = 0; i < GameClerkLabels.Length; i++)
        {
            SceneKit.Label(panel, GameClerkLabels[i], string.Empty, 60f, 140f - i * 25f);
        }
    }

    static EmployeeManager_ClerkViewUI GameClerkViewUI(Transform parent, EmployeeManagerUI manager)
    {
        EmployeeManager_ClerkViewUI view = SceneKit.Make<EmployeeManager_ClerkViewUI>(parent, "ClerkViewUI");
        Transform t = view.transform;
        view.manager = manager;
        view.CLERKINFO_ClerkView = GameClerkInfo(t, "员工列表_人物");
        view.CLERKINFO_ClerkViewInfo = GameClerkInfo(t, "员工列表_说明人物");
        view.CLERKINFO_FireMenuView = GameClerkInfo(t, "员工列表_解雇人物");
        view.SP_SlotBG = new UISprite[3];
        view.TL_SlotName = new UITTFLabel[3];
        view.SP_SlotArrow = new UISprite[6];
        for (int i = 0; i < 3; i++)
        {
            float x = 160f + i * 120f;
            UISprite slot = SceneKit.Button(t, "员工列表_栏_" + i, view, "OnStartCleckFireMenu", x, 60f, 110f, 200f);
            GameMessage(slot, view, "OnClerkSlotOver", UIButtonMessage.Trigger.OnMouseOver);
            GameMessage(slot, view, "OnClerkSlotOut", UIButtonMessage.Trigger.OnMouseOut);
            view.SP_SlotBG[i] = slot;
            view.TL_SlotName[i] = SceneKit.Label(t, "员工列表_职位_" + i, string.Empty, x, -60f);
            view.SP_SlotArrow[i] = SceneKit.Button(t, "员工列表_职位箭头_L_" + i, view, "OnStatusArrowClick", x - 45f, -60f, 24f, 24f);
            view.SP_SlotArrow[3 + i] = SceneKit.Button(t, "员工列表_职位箭头_R_" + i, view, "OnStatusArrowClick", x + 45f, -60f, 24f, 24f);
        }
        view.SP_Arrow = new UISprite[]
        {
            SceneKit.Button(t, "员工列表_翻页_左", view, "OnPageArrowClick", 100f, -120f, 48f, 48f),
            SceneKit.Button(t, "员工列表_翻页_右", view, "OnPageArrowClick", 420f, -120f, 48f, 48f),
        };
        view.TL_Page = SceneKit.Label(t, "员工列表_页码", string.Empty, 260f, -120f);

        view.Panel_ClerkSlotMenu = SceneKit.Make<UIPanel>(t, "Panel_员工说明");
        view.Panel_ClerkSlotMenu.transform.localPosition = new Vector3(0f, 0f, -10f);
        Transform info = view.Panel_ClerkSlotMenu.transform;
        SceneKit.Sprite(info, "员工说明_底板", 0f, 60f, 260f, 200f);
        foreach (string name in new string[] { "工资", "姓名", "等级", "智力", "亲和", "速度" })
        {
            SceneKit.Label(info, name, string.Empty, 0f, 0f);
        }

        view.Panel_FireMenu = SceneKit.Make<UIPanel>(t, "Panel_解雇");
        view.Panel_FireMenu.transform.localPosition = new Vector3(0f, 0f, -10f);
        Transform fire = view.Panel_FireMenu.transform;
        SceneKit.Sprite(fire, "解雇_底板", 0f, 60f, 260f, 220f);
        foreach (string name in new string[] { "工资", "姓名", "等级", "职位", "智力", "亲和", "速度" })
        {
            SceneKit.Label(fire, name, string.Empty, 0f, 0f);
        }
        SceneKit.Button(fire, "解雇_勾", view, "OnCleckFire", -50f, -20f, 64f, 48f);
        SceneKit.Button(fire, "解雇_叉", view, "OnCleckCancle", 50f, -20f, 64f, 48f);
        return view;
    }

    // The advert buttons (each a UISimplyButton whose sprites the adverts set) and the advert's
    // panel, which moves to the height of the clicked button.
    static EmployeeAdvertmentUI GameEmployeeAdvertmentUI(Transform parent)
    {
        EmployeeAdvertmentUI ui = SceneKit.Make<EmployeeAdvertmentUI>(parent, "EmployeeAdvertmentUI");
        ui.transform.localPosition = new Vector3(-200f, 0f, -10f);
        ui.uiPanel = ui.gameObject.AddComponent<UIPanel>();
        Transform t = ui.transform;
        SceneKit.Sprite(t, "招聘广告_底板", 0f, 0f, 300f, 200f);
        ui.TL_AdvertName = SceneKit.Label(t, "招聘广告_名称", string.Empty, 0f, 70f);
        ui.TL_AdvertPrice = SceneKit.Label(t, "招聘广告_价格", string.Empty, 0f, 40f);
        ui.TL_AdvertTime = SceneKit.Label(t, "招聘广告_时长", string.Empty, 0f, 10f);
        ui.TL_AdvertComment = SceneKit.Label(t, "招聘广告_说明", string.Empty, 0f, -20f);
        ui.SP_AdvertOKButton = SceneKit.Button(t, "招聘广告_确定", ui, "OnOKButtonClick", 0f, -70f, 120f, 40f);
        ui.SP_AdvertOKButtonName = SceneKit.Label(t, "招聘广告_确定文字", "刊登", 0f, -70f);

        ui.SP_Button = new UISprite[4];
        for (int i = 0; i < 4; i++)
        {
            ui.SP_Button[i] = GameSimplyButton(parent, "招聘广告_按钮_" + i, ui, "OnAdvertButtonClick", -460f, 180f - i * 80f, 64f, 64f);
        }
        return ui;
    }
}
