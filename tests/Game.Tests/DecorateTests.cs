using SettlersEngine;
using UnityEngine;
using Xunit;

// J12 decorate (SelectMenuUI, opened by the 装潢 toolbar button) and J11 stock a shelf
// (CargoPlacementUI, opened by a click on a placed shelf), played with the mouse on the store.
public class DecorateTests
{
    // A click of that mouse button on a world point, aimed through the game's camera as it stands
    // at the press (it eases while the menu opens), after the menu's 0.2 s input block.
    static void ClickAt(Vector3 world, int button = 0)
    {
        Play.Seconds(0.3f);
        Input.mousePosition = RuntimeGame.inst.mainCamera.WorldToScreenPoint(world);
        Input.SetMouseButton(button, true);
        UnityHost.RunFrame();
        Input.SetMouseButton(button, false);
        UnityHost.RunFrame();
    }

    static void ClickCell(int x, int y, int button = 0)
    {
        ClickAt(RuntimeGame.inst.player.store.insideAstar.LocalToWorld(new Point(x, y)), button);
    }

    // A point above the floor in that slot of the left wall (the floor's max-x edge) or the front
    // wall (its min-z edge, with the door); front slot 11 is the cell at max x.
    static Vector3 WallPoint(bool left, int slot)
    {
        Bounds b = RuntimeGame.inst.player.store.Obj_Floor.renderer.bounds;
        return left ? new Vector3(b.max.x, b.max.y + 1f, b.min.z + slot + 0.5f) : new Vector3(b.max.x - (11 - slot) - 0.5f, b.max.y + 1f, b.min.z);
    }

    static bool Wall(int x, int y)
    {
        return RuntimeGame.inst.player.store.insideAstar.aStar.IsWall(x, y, null);
    }

    // The held shelf dropped on that cell: whether the menu lets it be confirmed there. It is
    // picked up again after, so the next cell can be tried.
    static bool Accepted(int x, int y)
    {
        ClickCell(x, y);
        bool ok = RuntimeGame.inst.selectMenuUI.mMode == SelectMenuUI.DecoratePlaceMode.Edit && RuntimeGame.inst.selectMenuUI.decorateEditUI.OK.GetComponent<UISimplyButton>().enabled;
        Play.Press("装潢_移动");
        return ok;
    }

    // A new game with a 四層貨架 (two cells wide, four kinds of goods) bought in the 装潢 menu and
    // placed at (6,4); the menu holds the next copy. The game runs on the player's screen if asked
    // (Play.Game).
    static StoreWidgetManager.Widget BuyShelf(bool playerScreen = false)
    {
        Play.Game(playerScreen);
        Play.Press("装潢");
        Play.Press("装潢_格子_2");
        ClickCell(6, 4);
        Play.Press("装潢_确定");
        return RuntimeGame.inst.player.store.widgetsManager.widgets[0];
    }

    // That shelf, the menu closed, and 30 of each of those goods in the storage as purchases leave it.
    static StoreWidgetManager.Widget ShelfAndStorage(params int[] uids)
    {
        StoreWidgetManager.Widget shelf = BuyShelf();
        ClickCell(6, 4, 1);
        Play.Press("装潢_叉");
        foreach (int uid in uids)
        {
            shelf.cacheStore.data.productStorage.data.Add(new StoreProductStorage.BuyProduct().Init(uid, 30));
        }
        return shelf;
    }

    // The click on a placed shelf that opens its goods, once the closed menu's block is over. The
    // day's floor awards are cleared first: one under the mouse would take the click.
    static void OpenCargo(StoreWidgetManager.Widget shelf)
    {
        Play.Seconds(0.5f);
        foreach (StoreAward award in RuntimeGame.inst.player.store.data.storeAwards)
        {
            award.GotoFlag(StoreAward.AwardFlag.Destory);
        }
        ClickAt(shelf.decorateObject.cacheBBC.bounds.center);
    }

    [Fact]
    public void ShelfIsPlacedRotatedMovedAndSoldWithTheMapFollowing()
    {
        StoreWidgetManager.Widget shelf = BuyShelf(true);
        RuntimeGame game = RuntimeGame.inst;
        // The menu hands a copy to place next; a right click drops it.
        ClickCell(6, 4, 1);
        Assert.Single(shelf.cacheStore.widgetsManager.widgets);
        Assert.Equal("四層貨架", shelf.decorateProduct.setting.decorateName);
        // A new game's 1 000 000 less the shelf's price.
        float money = 1000000f;
        Assert.Equal(money - 5000, game.player.money);
        Assert.True(Wall(6, 4) && Wall(7, 4));

        ClickAt(shelf.decorateObject.cacheBBC.bounds.center);
        Play.Press("装潢_右转");
        Play.Press("装潢_确定");
        Assert.Equal(DecorateDirection.Right, shelf.decorateObject.direction);
        Assert.True(Wall(6, 4) && Wall(6, 3));
        Assert.False(Wall(7, 4));

        ClickAt(shelf.decorateObject.cacheBBC.bounds.center);
        Play.Press("装潢_移动");
        ClickCell(9, 5);
        Play.Press("装潢_确定");
        Assert.Equal(new Point(9, 5), new Point(shelf.decorateObject.x, shelf.decorateObject.y));
        Assert.True(Wall(9, 5) && Wall(9, 4));
        Assert.False(Wall(6, 4) || Wall(6, 3));
        Assert.Equal(money - 5000, game.player.money);

        ClickAt(shelf.decorateObject.cacheBBC.bounds.center);
        Play.Press("装潢_卖出");
        Assert.Empty(shelf.cacheStore.widgetsManager.widgets);
        Assert.Equal(money, game.player.money);
        Assert.False(Wall(9, 5) || Wall(9, 4));

        // While an item is held the menu slides down out of the way, so a near cell of the floor
        // takes the press instead of the slot that stood over it.
        Play.Press("装潢_箭头_右");
        Play.Press("装潢_格子_4");
        Play.Seconds(3f);
        ClickCell(4, 7);
        Play.Press("装潢_确定");
        shelf = Assert.Single(game.player.store.widgetsManager.widgets);
        Assert.Equal("雙邊貨架", shelf.decorateProduct.setting.decorateName);
        Assert.Equal(new Point(4, 7), new Point(shelf.decorateObject.x, shelf.decorateObject.y));
    }

    // A change of group cancels what is held: a paid shelf picked up goes back to its cell, one
    // dropped elsewhere and not confirmed is sold back.
    [Fact]
    public void AGroupChangePutsBackAHeldShelfAndRefundsAnUnconfirmedMove()
    {
        StoreWidgetManager.Widget shelf = BuyShelf();
        RuntimeGame game = RuntimeGame.inst;
        ClickCell(6, 4, 1);
        float money = game.player.money;

        ClickAt(shelf.decorateObject.cacheBBC.bounds.center);
        Play.Press("装潢_移动");
        Assert.Equal(SelectMenuUI.DecoratePlaceMode.Replace, game.selectMenuUI.mMode);
        Play.Press("货架类别_货架_3");
        Assert.Single(shelf.cacheStore.widgetsManager.widgets);
        Assert.Equal(new Point(6, 4), new Point(shelf.decorateObject.x, shelf.decorateObject.y));
        Assert.True(Wall(6, 4) && Wall(7, 4));
        Assert.Equal(money, game.player.money);

        ClickAt(shelf.decorateObject.cacheBBC.bounds.center);
        Play.Press("装潢_移动");
        ClickCell(9, 5);
        Play.Press("货架类别_货架_3");
        Assert.Empty(shelf.cacheStore.widgetsManager.widgets);
        Assert.False(Wall(9, 5));
        Assert.Equal(money + 5000, game.player.money);
    }

    [Fact]
    public void ShelfIsRefusedOverAnotherOffTheFloorAndOnTheDoor()
    {
        BuyShelf();
        RuntimeGame game = RuntimeGame.inst;
        float money = game.player.money;

        // Over the placed shelf: dropped but OK does nothing.
        ClickCell(7, 4);
        Play.Press("装潢_确定");
        Assert.Equal(SelectMenuUI.DecoratePlaceMode.Edit, game.selectMenuUI.mMode);
        Assert.Equal(money, game.player.money);
        Play.Press("装潢_移动");

        // Off the 8x8 floor of level 0 (x <= 3 or y >= 8) the shelf hides and a click is ignored.
        ClickCell(3, 4);
        Assert.Equal(SelectMenuUI.DecoratePlaceMode.Place, game.selectMenuUI.mMode);
        Assert.False(game.selectMenuUI.mDragWidget.decorateObject.cacheGameObject.activeSelf);
        // Its second cell past the grid's edge, the door's cells (x 8-9 of rows 0-1).
        Assert.False(Accepted(11, 4));
        Assert.False(Accepted(8, 0));
        Assert.False(Accepted(7, 1));
        Assert.True(Accepted(6, 1));

        // Turned so its second cell leaves the floor at the back.
        ClickCell(6, 7);
        Play.Press("装潢_左转");
        Assert.False(game.selectMenuUI.decorateEditUI.OK.GetComponent<UISimplyButton>().enabled);
        Play.Press("装潢_右转");
        Assert.True(game.selectMenuUI.decorateEditUI.OK.GetComponent<UISimplyButton>().enabled);
    }

    [Fact]
    public void WallPieceHangsOnTheWallsButNotOnTheDoorOrAnotherPiece()
    {
        RuntimeGame game = Play.Game();
        PlayerStore store = game.player.store;
        float money = game.player.money;
        Play.Press("装潢");
        Play.Press("货架类别_饰品_2");
        Play.Press("装潢_格子_2");
        ClickAt(WallPoint(true, 3));
        Play.Press("装潢_确定");
        StoreWidgetManager.Widget clock = Assert.Single(store.widgetsManager.widgets);
        Assert.Equal(new Vector3(12f, 0f, 3f), clock.decorateObject.cacheGameObject.transform.position);
        Assert.Equal(money - 1500, game.player.money);

        // The same slot, the front wall left of the level-0 store, and the door are refused.
        ClickAt(WallPoint(true, 3));
        ClickAt(WallPoint(false, 3));
        ClickAt(WallPoint(false, 8));
        ClickAt(WallPoint(false, 9));
        Assert.Equal(SelectMenuUI.DecoratePlaceMode.Place, game.selectMenuUI.mMode);
        Assert.Single(store.widgetsManager.widgets);

        ClickAt(WallPoint(false, 5));
        Play.Press("装潢_确定");
        ClickAt(WallPoint(false, 5), 1);
        Assert.Equal(2, store.widgetsManager.widgets.Count);
        Assert.Equal(new Vector3(5f, 0f, 0f), store.widgetsManager.widgets[1].decorateObject.cacheGameObject.transform.position);
        Assert.Equal(money - 3000, game.player.money);
    }

    [Fact]
    public void ExpansionAndFloorWallpaperAreBoughtThroughTheRequest()
    {
        RuntimeGame game = Play.Game();
        PlayerStore store = game.player.store;
        float money = game.player.money;
        SelectMenuUI.DecorateUnitSlotUI slots = game.selectMenuUI.decorateSlotUI;
        Play.Press("装潢");
        Play.Press("货架类别_地板_0");
        Assert.Equal("地板_10x10", slots.SP_SlotTexture[0].spriteName);
        // Slots past the end of the group show a half-transparent placeholder.
        Assert.Equal(new Color(1f, 1f, 1f, 0.5f), slots.SP_SlotTexture[3].color);

        Play.Press("装潢_格子_0");
        Play.Press("购买询问_叉");
        Assert.Equal(0, store.data.level);
        Assert.Equal(money, game.player.money);

        Play.Press("装潢_格子_0");
        Play.Press("购买询问_勾");
        Play.Seconds(1.5f);
        Assert.Equal(1, store.data.level);
        Assert.Equal(money - 10000, game.player.money);
        Assert.False(Wall(2, 9));
        Assert.True(Wall(1, 9) && Wall(2, 10));
        Assert.Equal("地板_12x12", slots.SP_SlotTexture[0].spriteName);

        Play.Press("装潢_格子_1");
        Play.Press("购买询问_勾");
        Assert.Equal("木紋", store.data.floorDecorateName);
        Assert.Equal("木紋", store.Obj_Floor.renderer.material.mainTexture.name);
        Assert.Equal(money - 30000, game.player.money);
        Assert.Equal("饰品_地板_三色窗", slots.SP_SlotTexture[1].spriteName);

        // The bigger floor takes a shelf where level 0 had none.
        Play.Press("货架类别_货架_3");
        Play.Press("装潢_格子_2");
        Assert.True(Accepted(2, 9));
    }

    [Fact]
    public void ShelfIsStockedFromTheStorageByClassAndPage()
    {
        // Three kinds of 干貨類, two of 日用品類, one of 雜誌類.
        StoreWidgetManager.Widget shelf = ShelfAndStorage(0, 1, 2, 4, 5, 13);
        CargoPlacementUI ui = CargoPlacementUI.IN;
        OpenCargo(shelf);
        Assert.True(ui.isActive);

        Play.Press("上货_仓库_0");
        Play.Press("上货_仓库_1");
        Play.Press("上货_仓库_2");
        // Magazines do not go on this shelf.
        Play.Press("货物类别_4");
        Play.Press("上货_仓库_0");
        Play.Press("货物类别_3");
        Assert.Equal("衛生紙_1", ui.SP_DepotUnit[0].spriteName);
        Play.Press("上货_仓库_0");
        // A fifth kind is over the shelf's four.
        Play.Press("上货_仓库_1");
        Play.Press("上货_货架箭头_下");
        Assert.Equal("2/2", ui.TL_ProductPageNumber.text);
        Assert.Equal("衛生紙_1", ui.SP_ProductSlot[0].spriteName);
        Play.Press("上货_勾");
        Assert.Equal(new[] { 0, 1, 2, 4 }, shelf.WidgetShelf.data.ConvertAll(o => o.productSettingIndex).ToArray());

        // A clerk's restock moves the goods from the storage onto the shelf.
        int power;
        shelf.SupplyGoods(1000, out power);
        foreach (WidgetShelf.ShelfProduct product in shelf.WidgetShelf.data)
        {
            Assert.Equal(24, product.number);
            Assert.Equal(6, product.Product.count);
        }
    }

    [Fact]
    public void RemovedGoodsGoBackToStorageAndCancelRestoresTheShelf()
    {
        StoreWidgetManager.Widget shelf = ShelfAndStorage(0, 1, 2);
        CargoPlacementUI ui = CargoPlacementUI.IN;
        OpenCargo(shelf);
        Play.Press("上货_仓库_0");
        Play.Press("上货_仓库_1");
        Play.Press("上货_仓库_2");
        Play.Press("上货_勾");
        int power;
        shelf.SupplyGoods(1000, out power);
        StoreProductStorage.BuyProduct biscuits = shelf.cacheStore.data.productStorage.FindProduct(1);

        // Customers may take goods while the store runs between the clicks, so the counts are
        // read when the panel opens: the shelf's and the storage's add up through each step.
        OpenCargo(shelf);
        WidgetShelf.ShelfProduct onShelf = shelf.WidgetShelf.data[1];
        int number = onShelf.number;
        int count = biscuits.count;
        Assert.True(number > 0);
        Assert.Equal(number + string.Empty, ui.TL_ProductCount[3].text);
        Assert.True(ui.SP_ProductCountBG[1].enabled);
        Play.Press("上货_货架_1");
        Assert.Equal(count + number, biscuits.count);
        Play.Press("上货_叉");
        Assert.Equal(3, shelf.WidgetShelf.data.Count);
        Assert.Equal(number, shelf.WidgetShelf.data[1].number);
        Assert.Equal(count, biscuits.count);
    }
}
