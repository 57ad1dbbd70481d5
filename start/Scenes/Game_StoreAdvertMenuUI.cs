// The store adverts (StoreAdvertMenuUI, toolbar button 广告) in the game scene: three adverts a
// page (logo with the poster and comment on hover, name, price, slot and the button that places
// it), the page buttons (the mirrored one goes forward), quit and help.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Builds the whole advert panel from scratch and hands it to game only at the end; every
    /// widget is a child of the panel's transform.
    /// </summary>
    static void BuildStoreAdvertMenuUI(Transform parent, RuntimeGame game)
    {
        StoreAdvertMenuUI ui = SceneKit.Panel<StoreAdvertMenuUI>(parent, "StoreAdvertMenuUI", GamePanelZ);
        Transform t = ui.transform;
        SceneKit.Sprite(t, "广告_底板", 0f, 0f, 1000f, 640f);

        ui.SP_AdvertTexture = SceneKit.Sprite(t, "广告_海报", 300f, 100f, 300f, 300f);
        ui.TL_AdvertComment = SceneKit.Label(t, "广告_说明", string.Empty, 300f, -100f);
        ui.TL_AdvertTime = SceneKit.Label(t, "广告_时长", string.Empty, 300f, -140f);

        // All six arrays hold three entries, one per advert slot, and the loop below fills the
        // same index in each.
        ui.SP_AdvertSlotBG = new UISprite[3];
        ui.SP_AdvertLogo = new UISprite[3];
        ui.TL_AdvertName = new UITTFLabel[3];
        ui.TL_AdvertPrice = new UITTFLabel[3];
        ui.SP_AdvertButtonBG = new UISprite[3];
        ui.TL_AdvertButtonName = new UITTFLabel[3];
        for (int i = 0; i < 3; i++)
        {
            // The slots stack downwards 170 pixels apart: i = 0, 1, 2 give y = 180, 10 and -160,
            // and each is 150 high, which leaves a 20-pixel gap.
            float y = 180f - i * 170f;
            ui.SP_AdvertSlotBG[i] = SceneKit.Sprite(t, "广告_选项_" + i, -200f, y, 500f, 150f);
            UISprite logo = SceneKit.Sprite(t, "广告_标志_" + i, -370f, y, 120f, 120f);
            GameMessage(logo, ui, "OnSlotLogoOver", UIButtonMessage.Trigger.OnMouseOver);
            GameMessage(logo, ui, "OnSlotLogoOut", UIButtonMessage.Trigger.OnMouseOut);
            ui.SP_AdvertLogo[i] = logo;
            ui.TL_AdvertName[i] = SceneKit.Label(t, "广告_名称_" + i, string.Empty, -200f, y + 30f);
            ui.TL_AdvertPrice[i] = SceneKit.Label(t, "广告_价格_" + i, string.Empty, -200f, y - 10f);
            // All three place buttons share one handler name, so they differ only by their object
            // and its index suffix.
            ui.SP_AdvertButtonBG[i] = SceneKit.Button(t, "广告_投广告_" + i, ui, "OnOKButtonClick", -20f, y - 40f, 140f, 48f);
            // The caption sits on the button's own position, over its background.
            ui.TL_AdvertButtonName[i] = SceneKit.Label(t, "广告_投广告文字_" + i, "投放", -20f, y - 40f);
        }
        // Both page buttons share one handler and sit 100 pixels on either side of the page label
        // at x = -200.
        SceneKit.Button(t, "广告_翻页", ui, "OnPageButtonClick", -300f, -290f, 48f, 48f);
        SceneKit.Button(t, "广告_翻页Mirror", ui, "OnPageButtonClick", -100f, -290f, 48f, 48f);
        ui.TL_Page = SceneKit.Label(t, "广告_页码", string.Empty, -200f, -290f);

        SceneKit.Button(t, "广告_叉", ui, "OnQuit", 460f, 290f, 64f, 64f);
        SceneKit.Button(t, "广告_帮助", ui, "OnHelperButton", 380f, 290f, 64f, 64f);
        // Assigned last, so game never holds a panel whose slot arrays are still being filled.
        game.storeAdvertMenuUI = ui;
    }
}
