// The decoration menu (SelectMenuUI, toolbar button 装潢) in the game scene. Its object stays
// active (it handles clicks on the store floor); it shows and hides:
// - the menu panel (panel, with its anchor): the four class tabs, five slots a page (the slot
//   digit ends each slot's name), the page arrows (左 in the name goes back), the page digits, the
//   size badges, quit, and the tooltips and buy request of the slots;
// - the edit tools over a placed item (decorateEditUI.panel: rotate left and right, sell, move,
//   OK, each a UISimplyButton);
// - the load panel over a shelf (decorateEditUI.loadPanel), shown while its goods are edited.
using UnityEngine;

public static partial class Scenes
{
    static void BuildSelectMenuUI(Transform parent, RuntimeGame game)
    {
        SelectMenuUI ui = SceneKit.Make<SelectMenuUI>(parent, "SelectMenuUI");
        Transform root = ui.transform;

        UIPanel panel = SceneKit.Make<UIPanel>(root, "Panel_装潢");
        panel.gameObject.AddComponent<UIAnchor>();
        ui.panel = panel;
        Transform t = panel.transform;

        SceneKit.Button(t, "货架类别_地板_0", ui, "OnDecorateEdit_Class", -420f, -200f, 100f, 50f);
        SceneKit.Button(t, "货架类别_门窗_1", ui, "OnDecorateEdit_Class", -420f, -250f, 100f, 50f);
        SceneKit.Button(t, "货架类别_饰品_2", ui, "OnDecorateEdit_Class", -420f, -300f, 100f, 50f);
        SceneKit.Button(t, "货架类别_货架_3", ui, "OnDecorateEdit_Class", -420f, -350f, 100f, 50f);
        SceneKit.Button(t, "装潢_箭头_左", ui, "OnDecorateEdit_UnitArrow", -340f, -280f, 48f, 80f);
        SceneKit.Button(t, "装潢_箭头_右", ui, "OnDecorateEdit_UnitArrow", 400f, -280f, 48f, 80f);

        SelectMenuUI.DecorateUnitSlotUI slots = ui.decorateSlotUI;
        slots.SP_Block = new UISprite[5];
        slots.SP_SlotTexture = new UISprite[5];
        slots.TL_slotPlacement = new UITTFLabel[5];
        slots.BoxCC = new BoxCollider[5];
        ui.SP_DecorateSize = new UISprite[5];
        for (int i = 0; i < 5; i++)
        {
            float x = -240f + i * 140f;
            UISprite block = SceneKit.Button(t, "装潢_格子_" + i, ui, "OnDecorateEdit_Unit", x, -280f, 130f, 130f);
            GameMessage(block, ui, "OnDecorateEdit_UnitOver", UIButtonMessage.Trigger.OnMouseOver);
            GameMessage(block, ui, "OnDecorateEdit_UnitOut", UIButtonMessage.Trigger.OnMouseOut);
            slots.SP_Block[i] = block;
            slots.BoxCC[i] = block.collider as BoxCollider;
            slots.SP_SlotTexture[i] = SceneKit.Sprite(t, "装潢_图片_" + i, x, -280f, 120f, 120f);
            slots.TL_slotPlacement[i] = SceneKit.Label(t, "装潢_格数_" + i, string.Empty, x + 50f, -330f);
            ui.SP_DecorateSize[i] = SceneKit.Sprite(t, "装潢_大小_" + i, x - 50f, -230f, 32f, 32f);
        }
        // Current page (two digits) and page count (two digits).
        ui.SP_page = GameSprites(t, "装潢_页码_", 4, 300f, -190f, 20f, 0f, 18f, 24f);
        ui.SP_Quit = SceneKit.Button(t, "装潢_叉", ui, "OnQuitButtonClick", 460f, -190f, 64f, 64f);

        ui.shelfCommentHelper = GameShelfCommentHelper(t);
        ui.expansionCommentHelper = GameCommentHelper<ExpansionCommentHelper>(t, "扩建说明");
        ui.decorateCommentHelper = GameCommentHelper<DecorateCommentHelper>(t, "饰品说明");
        ui.expansionRequestHelper = GameExpansionRequestHelper(t);

        // The tools over the item being placed or edited.
        SelectMenuUI.DecorateEditUI edit = ui.decorateEditUI;
        edit.panel = SceneKit.Make<UIPanel>(root, "Panel_装潢编辑");
        Transform e = edit.panel.transform;
        edit.background = SceneKit.Sprite(e, "装潢界面_白条", 0f, 100f, 1000f, 100f);
        edit.leftRotate = GameSimplyButton(e, "装潢_左转", ui, "OnDecorateEdit_EditTool", -400f, 100f, 80f, 80f);
        edit.rightRotate = GameSimplyButton(e, "装潢_右转", ui, "OnDecorateEdit_EditTool", -200f, 100f, 80f, 80f);
        edit.sell = GameSimplyButton(e, "装潢_卖出", ui, "OnDecorateEdit_EditTool", 0f, 100f, 80f, 80f);
        edit.replace = GameSimplyButton(e, "装潢_移动", ui, "OnDecorateEdit_EditTool", 200f, 100f, 80f, 80f);
        edit.OK = GameSimplyButton(e, "装潢_确定", ui, "OnDecorateEdit_EditTool", 400f, 100f, 80f, 80f);

        // Where the goods of a clicked shelf are edited (CargoPlacementUI).
        edit.loadPanel = SceneKit.Make<UIPanel>(root, "Panel_上货");
        SceneKit.Sprite(edit.loadPanel.transform, "上货_标志", 0f, 0f, 64f, 64f);
        edit.loadPanel.gameObject.SetActive(false);

        game.selectMenuUI = ui;
    }

    // A tooltip's root under its helper's object, hidden until it plays.
    static Transform GameHelperRoot(UIMono helper, string name)
    {
        GameObject root = SceneKit.Make(helper.transform, name);
        helper.root = root;
        root.SetActive(false);
        return root.transform;
    }

    static ShelfCommentHelper GameShelfCommentHelper(Transform parent)
    {
        ShelfCommentHelper helper = SceneKit.Make<ShelfCommentHelper>(parent, "ShelfCommentHelper");
        Transform r = GameHelperRoot(helper, "货架说明");
        SceneKit.Sprite(r, "货架说明_底板", 0f, 80f, 300f, 160f);
        helper.TL_Name = SceneKit.Label(r, "货架说明_名称", string.Empty, 0f, 140f);
        helper.TL_Price = SceneKit.Label(r, "货架说明_价格", string.Empty, 0f, 110f);
        helper.TL_ProductTypeLimit = SceneKit.Label(r, "货架说明_种类", string.Empty, -60f, 80f);
        helper.TL_LimitOfProduct = SceneKit.Label(r, "货架说明_数量", string.Empty, 60f, 80f);
        helper.TL_Comment = SceneKit.Label(r, "货架说明_说明", string.Empty, 0f, 40f);
        return helper;
    }

    // The tooltip of an expansion, a finish or an ornament: name, price and comment.
    static T GameCommentHelper<T>(Transform parent, string name) where T : DecorateCommentHelper
    {
        T helper = SceneKit.Make<T>(parent, typeof(T).Name);
        Transform r = GameHelperRoot(helper, name);
        SceneKit.Sprite(r, name + "_底板", 0f, 80f, 300f, 120f);
        helper.TL_Name = SceneKit.Label(r, name + "_名称", string.Empty, 0f, 120f);
        helper.TL_Price = SceneKit.Label(r, name + "_价格", string.Empty, 0f, 90f);
        helper.TL_Comment = SceneKit.Label(r, name + "_说明", string.Empty, 0f, 50f);
        return helper;
    }

    // The buy request of expansions and finishes: confirm (0) and cancel (1).
    static ExpansionRequestHelper GameExpansionRequestHelper(Transform parent)
    {
        ExpansionRequestHelper helper = SceneKit.Make<ExpansionRequestHelper>(parent, "ExpansionRequestHelper");
        Transform r = GameHelperRoot(helper, "购买询问");
        SceneKit.Sprite(r, "购买询问_底板", 0f, 100f, 300f, 160f);
        helper.TL_Name = SceneKit.Label(r, "购买询问_名称", string.Empty, 0f, 150f);
        helper.TL_Price = SceneKit.Label(r, "购买询问_价格", string.Empty, 0f, 120f);
        helper.SP_Button = new UISprite[]
        {
            SceneKit.Button(r, "购买询问_勾", helper, "OnRequestButtonClick", -60f, 60f, 64f, 64f),
            SceneKit.Button(r, "购买询问_叉", helper, "OnRequestButtonClick", 60f, 60f, 64f, 64f),
        };
        return helper;
    }
}
