// The in-game map (MapMenuUI, toolbar button 地图) in the game scene: one button per store, in
// the order InitGame loads them, the chosen district's picture and figures, enter, buy and quit.
using UnityEngine;

public static partial class Scenes
{
    static void BuildMapMenuUI(Transform parent, RuntimeGame game)
    {
        MapMenuUI ui = SceneKit.Panel<MapMenuUI>(parent, "MapMenuUI", GamePanelZ);
        Transform t = ui.transform;
        SceneKit.Sprite(t, "大地图_底板", 0f, 0f, 1000f, 640f);

        // The array length follows Prefabs.StoreNames, so adding a store adds a button. Four
        // buttons fill each row. For example, i = 5 lands at x -400 + 130 = -270 and y 180 - 160 =
        // 20.
        ui.SP_StoreButton = new UISprite[Prefabs.StoreNames.Length];
        for (int i = 0; i < ui.SP_StoreButton.Length; i++)
        {
            float x = -400f + (i % 4) * 130f;
            float y = 180f - (i / 4) * 160f;
            // Every store button sends the same OnMapButtonClick message.
            ui.SP_StoreButton[i] = SceneKit.Button(t, "大地图_区域_" + i, ui, "OnMapButtonClick", x, y, 120f, 140f);
        }
        // The district details stand in a column at x 300. This is clear of the grid, whose fourth
        // column ends near x 50.
        ui.SP_StoreLookTexture = SceneKit.Sprite(t, "大地图_门店放大", 300f, 140f, 300f, 220f);
        ui.TL_StoreName = SceneKit.Label(t, "大地图_门店名称", string.Empty, 300f, 0f);
        ui.TL_StoreBuilding = SceneKit.Label(t, "大地图_地区建筑", string.Empty, 300f, -40f);
        ui.TL_Population = SceneKit.Label(t, "大地图_附近人口", string.Empty, 300f, -70f);
        ui.TL_ConsumptivePower = SceneKit.Label(t, "大地图_消费能力", string.Empty, 300f, -100f);
        ui.TL_Money = SceneKit.Label(t, "大地图_费用", string.Empty, 300f, -130f);
        ui.TL_Condition = SceneKit.Label(t, "大地图_开发条件", string.Empty, 300f, -170f);
        // Enter and buy sit side by side under the details.
        ui.SP_EnterButton = SceneKit.Button(t, "大地图_进入门店", ui, "OnEnterButtonClick", 220f, -250f, 140f, 56f);
        ui.SP_BuyButton = SceneKit.Button(t, "大地图_购买门店", ui, "OnBuyButtonClick", 380f, -250f, 140f, 56f);

        SceneKit.Button(t, "大地图_叉", ui, "OnQuit", 460f, 290f, 64f, 64f);
        game.mapMenuUI = ui;
    }
}
