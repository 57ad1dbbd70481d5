// The missions (StoreMissionMenuUI, toolbar button 任务) in the game scene: four missions a page,
// each with its number, name, scrolling comment (UISimplyScrollView), popularity and money
// rewards, award button and the masks of its states (locked, done, claimed, empty); the page
// buttons (0 back) and number, the award notice that rises on a claim, quit and help.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Fills one mission page: every per-slot array gets four entries, and index i in each array
    /// belongs to the same on-screen slot.
    /// </summary>
    static void BuildStoreMissionMenuUI(Transform parent, RuntimeGame game)
    {
        StoreMissionMenuUI ui = SceneKit.Panel<StoreMissionMenuUI>(parent, "StoreMissionMenuUI", GamePanelZ);
        Transform t = ui.transform;
        SceneKit.Sprite(t, "任务_底板", 0f, 0f, 1000f, 640f);

        ui.SP_SlotBG = new UISprite[4];
        ui.TL_No = new UITTFLabel[4];
        ui.TL_Name = new UITTFLabel[4];
        ui.SV_Comment = new UISimplyScrollView[4];
        ui.TL_Happy = new UITTFLabel[4];
        ui.TL_Money = new UITTFLabel[4];
        ui.SP_Mask = new UISprite[4];
        ui.SP_LockBG = new UISprite[4];
        ui.SP_Complete = new UISprite[4];
        ui.SP_NullState = new UISprite[4];
        ui.SP_AwardButton = new UISprite[4];
        for (int i = 0; i < 4; i++)
        {
            // Slots sit 130 pixels apart with 120-pixel bars, leaving 10-pixel gaps: slot 0 at y
            // 210, slot 3 at y -180.
            float y = 210f - i * 130f;
            ui.SP_SlotBG[i] = SceneKit.Sprite(t, "任务_栏_" + i, 0f, y, 900f, 120f);
            // The number text is fixed here, 1 to 4 for slots 0 to 3.
            ui.TL_No[i] = SceneKit.Label(t, "任务_号码_" + i, (i + 1) + string.Empty, -420f, y);
            ui.TL_Name[i] = SceneKit.Label(t, "任务_名称_" + i, string.Empty, -300f, y);
            ui.SV_Comment[i] = GameScrollView(t, "任务_说明_" + i, -20f, y);
            ui.TL_Happy[i] = SceneKit.Label(t, "任务_人气_" + i, string.Empty, 220f, y + 20f);
            ui.TL_Money[i] = SceneKit.Label(t, "任务_奖金_" + i, string.Empty, 220f, y - 20f);
            ui.SP_AwardButton[i] = SceneKit.Button(t, "任务_领奖_" + i, ui, "OnMissionAward", 380f, y, 120f, 60f);
            // The mask, lock, and empty-state sprites take the bar's position and size, so each
            // one covers the whole slot.
            ui.SP_Mask[i] = SceneKit.Sprite(t, "任务_遮罩_" + i, 0f, y, 900f, 120f);
            ui.SP_LockBG[i] = SceneKit.Sprite(t, "任务_锁_" + i, 0f, y, 900f, 120f);
            ui.SP_Complete[i] = SceneKit.Sprite(t, "任务_完成_" + i, 300f, y, 100f, 100f);
            ui.SP_NullState[i] = SceneKit.Sprite(t, "任务_空_" + i, 0f, y, 900f, 120f);
        }
        // Button 0 is the left arrow, which pages back.
        ui.SP_PageButton = new UISprite[]
        {
            SceneKit.Button(t, "任务_翻页_左", ui, "OnPageClick", -100f, -290f, 48f, 48f),
            SceneKit.Button(t, "任务_翻页_右", ui, "OnPageClick", 100f, -290f, 48f, 48f),
        };
        ui.TL_Page = new UITTFLabel[]
        {
            SceneKit.Label(t, "任务_页码", string.Empty, -15f, -290f),
            SceneKit.Label(t, "任务_总页数", string.Empty, 15f, -290f),
        };

        ui.Panel_Award = SceneKit.Make<UIPanel>(t, "Panel_领奖");
        // The award panel starts at y -550. Its 100-pixel backdrop then spans -600 to -500, below
        // the 640-pixel board's bottom edge at -320. Its z of -300 puts it in front of the slots.
        ui.Panel_Award.transform.localPosition = new Vector3(40f, -550f, -300f);
        ui.SP_AwardBG = SceneKit.Sprite(ui.Panel_Award.transform, "任务_领奖底板", 0f, 0f, 300f, 100f);
        ui.TL_AwardText = SceneKit.Label(ui.Panel_Award.transform, "任务_领奖文字", string.Empty, 0f, 0f);

        SceneKit.Button(t, "任务_叉", ui, "OnQuit", 460f, 290f, 64f, 64f);
        SceneKit.Button(t, "任务_帮助", ui, "OnHelperButton", 380f, 290f, 64f, 64f);
        game.storeMissionUI = ui;
    }

    // A clipped text with a scroll thumb on a bar; the thumb's drag limits are its own heights.
    static UISimplyScrollView GameScrollView(Transform parent, string name, float x, float y)
    {
        // Each comment gets its own panel so its text can be clipped separately.
        UIPanel panel = SceneKit.Make<UIPanel>(parent, name);
        panel.transform.localPosition = new Vector3(x, y, 0f);
        // Clipping is centred on the panel and covers 360 by 100 pixels, so text outside that
        // window is hidden.
        panel.clipRange = new Vector4(0f, 0f, 360f, 100f);
        UISimplyScrollView view = panel.gameObject.AddComponent<UISimplyScrollView>();
        view.root = panel;
        view.label = SceneKit.Label(panel.transform, name + "_文字", string.Empty, 0f, 0f);
        // The bar stands just right of the clip window's 180-pixel half-width and matches its
        // 100-pixel height.
        view.SP_bar = SceneKit.Sprite(panel.transform, name + "_滑槽", 190f, 0f, 12f, 100f);
        view.SP_thumb = SceneKit.Sprite(panel.transform, name + "_滑块", 190f, 40f, 16f, 20f);
        view.SP_thumb.gameObject.AddComponent<BoxCollider>();
        // The limits keep the 20-pixel thumb inside the bar. At -40 its bottom edge is -50, and at
        // 40 its top edge is 50, which is also where it starts.
        view.min = -40f;
        view.max = 40f;
        return view;
    }
}
