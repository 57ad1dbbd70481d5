// The warehouse (BuyMenuUI, toolbar button 仓库) in the game scene: the eight class tabs, a page
// of six products with name and count, the page arrows (0 back), the chosen product's figures,
// the number to buy with its arrows (0 lowers), buy, upgrade and quit.
using UnityEngine;

public static partial class Scenes
{
    static void BuildBuyMenuUI(Transform parent, RuntimeGame game)
    {
        // The panel sits GamePanelZ (100 pixels) in front of the toolbar; the backing sprite is
        // made first so it lies under the widgets added after it.
        BuyMenuUI ui = SceneKit.Panel<BuyMenuUI>(parent, "BuyMenuUI", GamePanelZ);
        Transform t = ui.transform;
        SceneKit.Sprite(t, "入货_底板", 0f, 0f, 1000f, 640f);

        // Eight tabs in one row from x -420 in steps of 100, each 90 wide, which leaves 10 pixels
        // between neighbours; all of them call the same handler.
        ui.SP_ProductClass = GameButtons(t, "入货_货物类别_", 8, ui, "OnBuyMenu_ProductClass", -420f, 260f, 100f, 0f, 90f, 40f);
        ui.SP_PageArrow = new UISprite[]
        {
            SceneKit.Button(t, "入货_翻页_左", ui, "OnBuyMenu_PageArrow", -440f, 40f, 48f, 80f),
            SceneKit.Button(t, "入货_翻页_右", ui, "OnBuyMenu_PageArrow", 80f, 40f, 48f, 80f),
        };
        ui.TL_Page = SceneKit.Label(t, "入货_页码", string.Empty, -180f, -120f);

        // The three arrays are filled together, so index i of each belongs to the same product
        // cell.
        ui.SP_Product = new UISprite[6];
        ui.TL_ProductName = new UITTFLabel[6];
        ui.TL_ProductCount = new UITTFLabel[6];
        for (int i = 0; i < 6; i++)
        {
            // Two rows of three: i % 3 picks the column and i / 3 the row, so cell 4 sits at x
            // -360 + 140 = -220 and y 140 - 170 = -30.
            float x = -360f + (i % 3) * 140f;
            float y = 140f - (i / 3) * 170f;
            // GameProductSprite gives the button the product atlas, which BuildGame has already
            // built.
            ui.SP_Product[i] = GameProductSprite(SceneKit.Button(t, "入货_货品_" + i, ui, "OnBuyMenu_Product", x, y, 100f, 100f));
            ui.TL_ProductName[i] = SceneKit.Label(t, "入货_货品名称_" + i, string.Empty, x, y - 60f);
            // The count sits at the cell's upper right corner, the name 60 pixels below its
            // centre.
            ui.TL_ProductCount[i] = SceneKit.Label(t, "入货_货品数量_" + i, string.Empty, x + 40f, y + 40f);
        }

        // The chosen product's figures, the buy controls and the upgrade controls share the column
        // at x 300.
        ui.TL_Name = SceneKit.Label(t, "入货_名称", string.Empty, 300f, 220f);
        ui.TL_Comment = SceneKit.Label(t, "入货_说明", string.Empty, 300f, 160f);
        ui.TL_Level = SceneKit.Label(t, "入货_等级", string.Empty, 300f, 100f);
        ui.TL_BoughtPrice = SceneKit.Label(t, "入货_进货价", string.Empty, 300f, 60f);
        ui.TL_SellingPrice = SceneKit.Label(t, "入货_售价", string.Empty, 300f, 20f);

        ui.SP_CountArrow = new UISprite[]
        {
            SceneKit.Button(t, "入货_数量_减", ui, "OnBuyMenu_CountArrow", 220f, -40f, 48f, 48f),
            SceneKit.Button(t, "入货_数量_加", ui, "OnBuyMenu_CountArrow", 380f, -40f, 48f, 48f),
        };
        ui.TL_BuyCount = SceneKit.Label(t, "入货_数量", string.Empty, 300f, -40f);
        ui.TL_BuyMoney = SceneKit.Label(t, "入货_金额", string.Empty, 300f, -90f);
        ui.SP_BuyButton = SceneKit.Button(t, "入货_购买", ui, "OnBuyMenu_Buy", 300f, -140f, 160f, 56f);

        ui.TL_UpgradeMoney = SceneKit.Label(t, "入货_升级费用", string.Empty, 300f, -200f);
        ui.TL_UpgradeHappy = SceneKit.Label(t, "入货_升级人气", string.Empty, 300f, -230f);
        ui.SP_UpgradeButton = SceneKit.Button(t, "入货_升级", ui, "OnBuyMenu_Upgrade", 300f, -280f, 160f, 56f);

        SceneKit.Button(t, "入货_叉", ui, "OnQuit", 460f, 290f, 64f, 64f);
        // Kept on RuntimeGame as buyMenuUI.
        game.buyMenuUI = ui;
    }
}
