// The staff equipment screen (EquipMenuUI, toolbar button 装备) in the game scene: one clerk a
// page (portrait, the labels under 文本Panel, the three equipped items with their values, the
// remove prompt: button 0 confirms), the shop four items a page (picture with its comment on
// hover, name, price, buy button, lock), its page buttons (0 back), the clerk page arrows
// (0 back), the property tooltips, quit and help.
using UnityEngine;

public static partial class Scenes
{
    static void BuildEquipMenuUI(Transform parent, RuntimeGame game)
    {
        // Built at GamePanelZ, the same depth as the staff and map screens, and sized by the 1000
        // by 640 backing below.
        EquipMenuUI ui = SceneKit.Panel<EquipMenuUI>(parent, "EquipMenuUI", GamePanelZ);
        Transform t = ui.transform;
        SceneKit.Sprite(t, "装备_底板", 0f, 0f, 1000f, 640f);

        // The clerk.
        ui.SP_PageArrow = new UISprite[]
        {
            SceneKit.Button(t, "装备_人物切换箭头_左", ui, "OnClerkPageArrow", -460f, 100f, 48f, 80f),
            SceneKit.Button(t, "装备_人物切换箭头_右", ui, "OnClerkPageArrow", -60f, 100f, 48f, 80f),
        };
        ui.SP_Head = SceneKit.Sprite(t, "装备_人物", -260f, 160f, 200f, 240f);
        ui.CLERKINFO_Clerk = GameClerkInfo(t, "装备_人物模型");
        // No field keeps the labels under this group, so their names are the only way to reach
        // them. Each label's place is relative to the group at (-260, -20); for example, 页码 ends
        // up at y -260.
        Transform text = GameGroup(t, "文本Panel", -260f, -20f);
        SceneKit.Label(text, "姓名", string.Empty, 0f, 0f);
        SceneKit.Label(text, "职位", string.Empty, 0f, -30f);
        SceneKit.Label(text, "智力", string.Empty, -80f, -60f);
        SceneKit.Label(text, "亲和", string.Empty, 0f, -60f);
        SceneKit.Label(text, "速度", string.Empty, 80f, -60f);
        SceneKit.Label(text, "页码", string.Empty, 0f, -240f);
        ui.SP_ClerkPropertyTooltip = new UISprite[3];
        // The order here sets each tooltip's index in SP_ClerkPropertyTooltip. The order of the x
        // steps matches the labels above. Tooltip x is -340, -260 and -180 at y -80, which is the
        // group's -260 plus -80, 0 and 80, and -20 plus -60. So each tooltip lies on its own
        // label.
        string[] properties = { "智力", "亲和", "速度" };
        for (int i = 0; i < 3; i++)
        {
            UISprite tooltip = SceneKit.Sprite(t, "装备_属性说明_" + properties[i], -340f + i * 80f, -80f, 60f, 30f);
            // Only hover is wired to the tooltips. They take no clicks.
            GameMessage(tooltip, ui, "OnClerkPropertyTooltipOver", UIButtonMessage.Trigger.OnMouseOver);
            GameMessage(tooltip, ui, "OnClerkPropertyTooltipOut", UIButtonMessage.Trigger.OnMouseOut);
            ui.SP_ClerkPropertyTooltip[i] = tooltip;
        }
        // The item pictures and the value labels on the next line share the same start x and step.
        // So each value sits under its item, 50 lower.
        ui.SP_EquipSprite = GameButtons(t, "装备_已装备_", 3, ui, "OnEquipSpriteClick", -360f, -160f, 100f, 0f, 80f, 80f);
        ui.TL_EquipProperty = GameLabels(t, "装备_已装备属性_", 3, -360f, -210f, 100f, 0f);
        ui.TL_UnEquipText = SceneKit.Label(t, "装备_卸下询问", "是否卸下此裝備？", -260f, -250f);
        // Both buttons send the same message, so their order in the array is what tells them
        // apart. Keep the tick first.
        ui.SP_UnEquipButton = new UISprite[]
        {
            SceneKit.Button(t, "装备_卸下_勾", ui, "OnUnEquipButtonClick", -320f, -290f, 64f, 48f),
            SceneKit.Button(t, "装备_卸下_叉", ui, "OnUnEquipButtonClick", -200f, -290f, 64f, 48f),
        };

        // The shop.
        ui.SP_ShopEquipBG = new UISprite[4];
        ui.SP_ShopEquipSprite = new UISprite[4];
        ui.TL_ShopEquipName = new UITTFLabel[4];
        ui.TL_ShopEquipPrice = new UITTFLabel[4];
        ui.SP_ShopEquipBuyButton = new UISprite[4];
        ui.TL_SP_ShopEquipBuyName = new UITTFLabel[4];
        ui.SP_ShopEquipLockBG = new UISprite[4];
        for (int i = 0; i < 4; i++)
        {
            // Two columns by two rows. For example, i = 0 is at (100, 160), 1 at (300, 160), 2 at
            // (100, -80) and 3 at (300, -80).
            float x = 100f + (i % 2) * 200f;
            float y = 160f - (i / 2) * 240f;
            ui.SP_ShopEquipBG[i] = SceneKit.Sprite(t, "装备_商品底_" + i, x, y, 180f, 220f);
            UISprite picture = SceneKit.Sprite(t, "装备_商品_" + i, x, y + 30f, 100f, 100f);
            // The hover that shows the comment panel is on the picture only, not on the whole
            // slot.
            GameMessage(picture, ui, "OnEquipMenuPageOver", UIButtonMessage.Trigger.OnMouseOver);
            GameMessage(picture, ui, "OnEquipMenuPageOut", UIButtonMessage.Trigger.OnMouseOut);
            ui.SP_ShopEquipSprite[i] = picture;
            ui.TL_ShopEquipName[i] = SceneKit.Label(t, "装备_商品名称_" + i, string.Empty, x, y - 40f);
            ui.TL_ShopEquipPrice[i] = SceneKit.Label(t, "装备_商品价格_" + i, string.Empty, x, y - 65f);
            ui.SP_ShopEquipBuyButton[i] = SceneKit.Button(t, "装备_购买_" + i, ui, "OnShopEquipButtonClick", x, y - 95f, 120f, 40f);
            ui.TL_SP_ShopEquipBuyName[i] = SceneKit.Label(t, "装备_购买文字_" + i, "購買", x, y - 95f);
            // The lock covers the same 180 by 220 area as the slot's background.
            ui.SP_ShopEquipLockBG[i] = SceneKit.Sprite(t, "装备_商品锁_" + i, x, y, 180f, 220f);
        }
        // The page buttons stand at the shop's two column x values. The page label is halfway
        // between them, at 200.
        ui.SP_ShopEquipPage = new UISprite[]
        {
            SceneKit.Button(t, "装备_商品翻页_左", ui, "OnEquipMenuPageClick", 100f, -280f, 48f, 48f),
            SceneKit.Button(t, "装备_商品翻页_右", ui, "OnEquipMenuPageClick", 300f, -280f, 48f, 48f),
        };
        ui.TL_ShopEquipPage = SceneKit.Label(t, "装备_商品页码", string.Empty, 200f, -280f);

        // At z -10 the comment panel sits in front of the rest of the screen.
        ui.PANEL_ShopEquipComment = SceneKit.Make<UIPanel>(t, "Panel_装备说明");
        Transform c = ui.PANEL_ShopEquipComment.transform;
        c.localPosition = new Vector3(0f, 0f, -10f);
        SceneKit.Sprite(c, "装备说明_底板", 0f, 60f, 260f, 140f);
        ui.TL_ShopEquipComment_Name = SceneKit.Label(c, "装备说明_名称", string.Empty, 0f, 110f);
        ui.TL_ShopEquipComment_Price = SceneKit.Label(c, "装备说明_价格", string.Empty, 0f, 80f);
        ui.TL_ShopEquipComment_Level = SceneKit.Label(c, "装备说明_等级", string.Empty, 0f, 50f);
        ui.TL_ShopEquipComment_Comment = SceneKit.Label(c, "装备说明_说明", string.Empty, 0f, 20f);

        // Quit and help sit near the top right, inside the backing's top edge at 320.
        SceneKit.Button(t, "装备_叉", ui, "OnQuit", 460f, 290f, 64f, 64f);
        SceneKit.Button(t, "装备_帮助", ui, "OnHelperButton", 380f, 290f, 64f, 64f);
        game.equipMenuUI = ui;
    }
}
