// Stocking a shelf (CargoPlacementUI), opened by a click on a shelf in the store. Its object stays
// active; panel (with its anchor) holds the class tabs 货物类别_1 to 8 (found by these names), five
// storage products a page (the digit ends each name; hover shows the comment), the storage page
// arrows (左 goes back), three shelf slots a page with their counts (three labels a slot), the
// shelf page arrows (下 goes forward) and the tick (勾) and cross tools.
using UnityEngine;

public static partial class Scenes
{
    static void BuildCargoPlacementUI(Transform parent, RuntimeGame game)
    {
        CargoPlacementUI ui = SceneKit.Make<CargoPlacementUI>(parent, "CargoPlacementUI");
        ui.transform.localPosition = new Vector3(0f, 0f, GamePanelZ);
        UIPanel panel = SceneKit.Make<UIPanel>(ui.transform, "Panel_上货");
        panel.gameObject.AddComponent<UIAnchor>();
        ui.panel = panel;
        Transform t = panel.transform;

        SceneKit.Sprite(t, "上货_底板", 0f, -200f, 1000f, 360f);
        for (int i = 1; i <= 8; i++)
        {
            SceneKit.Button(t, "货物类别_" + i, ui, "OnCargoPlacementUI_DepotClass", -420f + (i - 1) * 100f, -40f, 90f, 40f);
        }

        ui.SP_DepotUnitBG = GameSprites(t, "上货_仓库底_", 5, -300f, -120f, 120f, 0f, 110f, 110f);
        ui.SP_DepotUnit = new UISprite[5];
        for (int i = 0; i < 5; i++)
        {
            UISprite unit = SceneKit.Button(t, "上货_仓库_" + i, ui, "OnCargoPlacementUI_OnDepotObjectClick", -300f + i * 120f, -120f, 100f, 100f);
            GameMessage(unit, ui, "OnCargoPlacementUI_OnDepotObjectOver", UIButtonMessage.Trigger.OnMouseOver);
            GameMessage(unit, ui, "OnCargoPlacementUI_OnDepotObjectOut", UIButtonMessage.Trigger.OnMouseOut);
            ui.SP_DepotUnit[i] = GameProductSprite(unit);
        }
        SceneKit.Button(t, "上货_仓库箭头_左", ui, "OnCargoPlacementUI_DepotArrow", -400f, -120f, 48f, 80f);
        SceneKit.Button(t, "上货_仓库箭头_右", ui, "OnCargoPlacementUI_DepotArrow", 340f, -120f, 48f, 80f);
        ui.TL_StorageProductPage = SceneKit.Label(t, "上货_仓库页码", string.Empty, 420f, -120f);
        ui.TL_StorageProductTotalPage = SceneKit.Label(t, "上货_仓库总页数", string.Empty, 450f, -120f);

        ui.SP_ProductSlotBG = GameSprites(t, "上货_货架底_", 3, -200f, -280f, 160f, 0f, 140f, 120f);
        ui.SP_ProductSlot = new UISprite[3];
        ui.SP_ProductCountBG = new UISprite[3];
        ui.TL_ProductCount = new UITTFLabel[9];
        for (int i = 0; i < 3; i++)
        {
            float x = -200f + i * 160f;
            ui.SP_ProductSlot[i] = GameProductSprite(SceneKit.Button(t, "上货_货架_" + i, ui, "OnCargoPlacementUI_OnProductClick", x, -280f, 100f, 100f));
            ui.SP_ProductCountBG[i] = SceneKit.Sprite(t, "上货_数量底_" + i, x, -340f, 120f, 24f);
            // The number on the shelf, the shelf's limit, and the slash between them.
            ui.TL_ProductCount[i * 3] = SceneKit.Label(t, "上货_数量_" + i, string.Empty, x - 30f, -340f);
            ui.TL_ProductCount[i * 3 + 1] = SceneKit.Label(t, "上货_上限_" + i, string.Empty, x + 30f, -340f);
            ui.TL_ProductCount[i * 3 + 2] = SceneKit.Label(t, "上货_斜线_" + i, "/", x, -340f);
        }
        SceneKit.Button(t, "上货_货架箭头_上", ui, "OnCargoPlacementUI_OnProductPageArrow", -300f, -280f, 48f, 80f);
        SceneKit.Button(t, "上货_货架箭头_下", ui, "OnCargoPlacementUI_OnProductPageArrow", 300f, -280f, 48f, 80f);
        ui.TL_ShlefProductClassCount = SceneKit.Label(t, "上货_货架种类", string.Empty, 380f, -240f);
        ui.TL_ProductPageNumber = SceneKit.Label(t, "上货_货架页码", string.Empty, 380f, -320f);
        GameSimplyButton(t, "上货_勾", ui, "OnCargoPlacementUI_OnToolButton", 440f, -40f, 64f, 64f);
        GameSimplyButton(t, "上货_叉", ui, "OnCargoPlacementUI_OnToolButton", 360f, -40f, 64f, 64f);

        // The comment of the storage product under the mouse.
        ui.Panel_Comment = SceneKit.Make<UIPanel>(t, "Panel_货品说明");
        Transform c = ui.Panel_Comment.transform;
        SceneKit.Sprite(c, "货品说明_底板", 0f, 80f, 300f, 160f);
        ui.Label_CommentName = SceneKit.Label(c, "货品说明_名称", string.Empty, 0f, 140f);
        ui.Label_Money = SceneKit.Label(c, "货品说明_价格", string.Empty, 0f, 110f);
        ui.Label_Level = SceneKit.Label(c, "货品说明_等级", string.Empty, 0f, 80f);
        ui.Label_Comment = SceneKit.Label(c, "货品说明_说明", string.Empty, 0f, 50f);
        ui.Label_ShelfComment = SceneKit.Label(c, "货品说明_货架", string.Empty, 0f, 20f);
    }
}
