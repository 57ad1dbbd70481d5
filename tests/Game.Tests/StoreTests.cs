using UnityEngine;
using Xunit;

// The warehouse (J10) and the map with its endings (J18), played from the toolbar.
public class StoreTests
{
    [Fact]
    public void WarehouseBuysIntoTheCurrentStoreAndUpgradesAProduct()
    {
        RuntimeGame game = Play.Game();
        Player player = game.player;
        player.happy = 300;
        Play.Press("仓库");
        Assert.True(game.buyMenuUI.isActive);
        Assert.Equal(0f, Timer.timeScale);

        // The frozen tab (冷凍類) lists the ice cream; ten are bought at its level-0 price.
        Play.Press("入货_货物类别_4");
        Assert.Equal("冰淇淋", Play.Find<UITTFLabel>("入货_名称").text);
        CommonStorage.CommonProduct iceCream = player.commonStorage.data.Find(p => p.productSetting.labelName == "冰淇淋");
        float money = player.money;
        Play.Press("入货_购买");
        StoreProductStorage.BuyProduct bought = player.store.data.productStorage.FindProduct(iceCream.UID);
        Assert.Equal(10, bought.count);
        Assert.Equal(money - iceCream.CalculateBuyMoney(10), player.money);
        Assert.Equal("10", Play.Find<UITTFLabel>("入货_货品数量_0").text);
        Assert.True(player.storeMission.missions.Find(m => m.name == "夏日炎炎").isSuccess);

        // Twenty more: the count rises on the same entry.
        Play.Press("入货_数量_加");
        Play.Press("入货_购买");
        Assert.Equal(30, bought.count);
        Assert.Single(player.store.data.productStorage.data);

        // An upgrade costs the next level's price and asks its popularity.
        money = player.money;
        float price = iceCream.productSetting.productLevel[1].upgradePrice;
        Play.Press("入货_升级");
        Assert.Equal(1, iceCream.level);
        Assert.Equal(money - price, player.money);
        Assert.Equal("2/3", Play.Find<UITTFLabel>("入货_等级").text);
        Assert.True(player.storeMission.missions.Find(m => m.name == "貨品升級").isSuccess);

        Play.Press("入货_叉");
        Assert.False(game.buyMenuUI.isActive);
        Assert.Equal(1f, Timer.timeScale);
    }

    [Fact]
    public void MapBuysAStoreOpenToThePlayerAndSwitchesToIt()
    {
        RuntimeGame game = Play.Game();
        Player player = game.player;
        PlayerStore home = player.store;
        Play.Press("地图");
        Assert.True(game.mapMenuUI.isActive);

        // 學校 is open from the start but not owned: buy it.
        Play.Press("大地图_区域_1");
        PlayerStore school = player.playerStoreData.storeList[1];
        Assert.Equal("學校", school.name);
        float money = player.money;
        Play.Press("大地图_购买门店");
        Assert.True(school.data.isOwn);
        Assert.Equal(money - school.data.price, player.money);
        Assert.Equal(2, player.playerStoreData.GetActiveCount());
        Assert.True(player.storeMission.missions.Find(m => m.name == "開設分店1").isSuccess);
        Assert.Same(home, player.store);

        // Enter it: under the mask it becomes the current store and the old one runs behind.
        Play.Press("大地图_进入门店");
        Play.Seconds(1f);
        Assert.Same(school, player.store);
        Assert.False(school.data.isRunInBackground);
        Assert.True(home.data.isRunInBackground);
        Assert.False(game.mapMenuUI.isActive);

        // The warehouse now fills the new store.
        Play.Press("仓库");
        Play.Press("入货_购买");
        Play.Press("入货_叉");
        int uid = player.commonStorage.data[0].UID;
        Assert.Equal(10, school.data.productStorage.FindProduct(uid).count);
        Assert.Null(home.data.productStorage.FindProduct(uid));
    }

    [Fact]
    public void BuyingAllEightStoresThroughTheMissionUnlocksPlaysTheWinEnding()
    {
        RuntimeGame game = Play.Game();
        Player player = game.player;
        player.money = 6000000f;
        BuyOnMap(1, 2);
        Assert.False(player.playerStoreData.storeList[3].data.isAvailable);
        Play.Press("大地图_叉");
        ClaimMission("開設分店1");
        BuyOnMap(3, 4);
        Play.Press("大地图_叉");
        ClaimMission("開設分店2");
        BuyOnMap(5, 6, 7);
        Assert.Equal(8, player.playerStoreData.GetActiveCount());
        Assert.True(player.storeMission.missions.Find(m => m.name == "開設分店3").isSuccess);
        Assert.True(game.endingUI.isActive);
        Assert.Equal("成功", game.endingUI.sprite.spriteName);
        Play.Seconds(1f);
        Assert.Equal(1f, game.endingUI.sprite.color.a, 2);

        // A click after five seconds fades it out over the map, which closes as usual.
        Play.Seconds(5f);
        Input.SetMouseButton(0, true);
        Play.Seconds(0.1f);
        Input.SetMouseButton(0, false);
        Play.Seconds(1f);
        Assert.False(game.endingUI.isActive);
        Assert.False(game.endingUI.bg.enabled);
        Play.Press("大地图_叉");
        Assert.Equal(1f, Timer.timeScale);
        Assert.True(PlayerHost.FindActive("仓库") != null);
    }

    [Fact]
    public void ANewDayWithNoMoneyUnpaidWagesAndNoStaffLosesTheGame()
    {
        RuntimeGame game = Play.Game();
        Player player = game.player;
        // No money alone is not the end.
        player.money = 0f;
        game.gameTime = 299f;
        Play.Seconds(1.1f);
        Assert.Equal(2, game.gameDay);
        Assert.False(game.endingUI.isActive);

        // What two unpaid days leave once the last clerk has been fired and has gone.
        player.storeMission.isNoPayClerkMoney = true;
        game.gameTime = 599f;
        Play.Seconds(1.1f);
        Assert.True(game.endingUI.isActive);
        Assert.Equal("失败", game.endingUI.sprite.spriteName);
        Assert.Equal(0f, Timer.timeScale);

        // A click once the picture has shown for five seconds goes back to the main menu.
        Play.Seconds(6f);
        Input.SetMouseButton(0, true);
        Play.Seconds(0.1f);
        Input.SetMouseButton(0, false);
        Play.Seconds(1.5f);
        Assert.Equal(PlayerHost.MainMenuScene, Application.loadedLevelName);
    }

    [Fact]
    public void WarehouseRefusesABuyBeyondTheMoneyAndAnUpgradeBeyondPopularityOrTheTopLevel()
    {
        RuntimeGame game = Play.Game();
        Player player = game.player;
        Play.Press("仓库");
        CommonStorage.CommonProduct chips = player.commonStorage.data[0];
        Assert.Equal(chips.productSetting.labelName, Play.Find<UITTFLabel>("入货_名称").text);

        // The number to buy stays within 10 to 100.
        Play.Press("入货_数量_减");
        Assert.Equal("10", Play.Find<UITTFLabel>("入货_数量").text);
        for (int i = 0; i < 10; i++)
        {
            Play.Press("入货_数量_加");
        }
        Assert.Equal("100", Play.Find<UITTFLabel>("入货_数量").text);

        float money = chips.CalculateBuyMoney(100) - 1f;
        player.money = money;
        Play.Press("入货_购买");
        Assert.Null(player.store.data.productStorage.FindProduct(chips.UID));
        Assert.Equal(money, player.money);

        // No popularity: no upgrade.
        player.money = money = 1000000f;
        Play.Press("入货_升级");
        Assert.Equal(0, chips.level);
        Assert.Equal(money, player.money);

        // With the popularity, the reopened warehouse offers the upgrade.
        player.happy = 10000;
        Play.Press("入货_叉");
        Play.Press("仓库");
        Play.Press("入货_升级");
        Play.Press("入货_升级");
        Assert.Equal(2, chips.level);
        Assert.Equal("-", Play.Find<UITTFLabel>("入货_升级费用").text);
        money = player.money;
        Play.Press("入货_升级");
        Assert.Equal(2, chips.level);
        Assert.Equal(money, player.money);
    }

    [Fact]
    public void MapRefusesAStoreNotYetOpenOrBeyondTheMoneyAndEntersOnlyAnOwnedOther()
    {
        RuntimeGame game = Play.Game();
        Player player = game.player;
        PlayerStore home = player.store;
        Play.Press("地图");
        Assert.False(Play.Find<UISprite>("大地图_进入门店").collider.enabled);

        // 夜市 waits for the 開設分店1 reward; 學校 is open but beyond the money.
        player.money = 300000f;
        Play.Press("大地图_区域_3");
        Play.Press("大地图_购买门店");
        Assert.False(player.playerStoreData.storeList[3].data.isOwn);
        player.money = 1000f;
        Play.Press("大地图_区域_1");
        Assert.False(Play.Find<UISprite>("大地图_购买门店").collider.enabled);
        Play.Press("大地图_购买门店");
        Assert.False(player.playerStoreData.storeList[1].data.isOwn);
        Assert.Equal(1000f, player.money);

        // Not owned, it cannot be entered.
        Play.Press("大地图_进入门店");
        Play.Seconds(1f);
        Assert.Same(home, player.store);
        Assert.True(game.mapMenuUI.isActive);
    }

    static void BuyOnMap(params int[] stores)
    {
        Play.Press("地图");
        foreach (int i in stores)
        {
            Play.Press("大地图_区域_" + i);
            Play.Press("大地图_购买门店");
            Assert.True(RuntimeGame.inst.player.playerStoreData.storeList[i].data.isOwn);
        }
    }

    static void ClaimMission(string name)
    {
        Play.Press("任务");
        int index = RuntimeGame.inst.player.storeMission.missions.FindIndex(m => m.name == name);
        for (int page = 0; page < index / 4; page++)
        {
            Play.Press("任务_翻页_右");
        }
        Play.Press("任务_领奖_" + index % 4);
        Assert.True(RuntimeGame.inst.player.storeMission.IsComplete(name));
        Play.Press("任务_叉");
    }
}
