/*
 * Furnishes a new game, saves it from the pause menu's save screen, and checks the result both in
 * the file and on screen. It then loads the save from the main menu and checks the game it
 * rebuilds. A save lands in Save/saveN.sav under Play.dataPath. Its bytes are decrypted with
 * GameRootManager.IN.ROOT_CODE and deserialized as XML into GameSaveFile, so the tests can compare
 * fields with the live game. Slot files are numbered across pages: slot 1 on page one is save1,
 * and slot 2 on page two is save6.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;
using Com.Core;
using Com.Data;
using UnityEngine;
using Xunit;

// J20 save to a slot from the pause menu, J4 load it from the main menu.
public class SaveTests
{
    [Fact]
    public void SaveToASlotWritesTheEncryptedGameAndShowsItInTheSlot()
    {
        RuntimeGame game = FurnishedGame();
        Player player = game.player;
        PlayerStore store = player.store;

        // Pause menu, then the save screen, then slot 1; an empty slot asks whether to create a
        // new save, and the confirm button writes it.
        Play.Press("系统设定");
        Play.Press("Button_存档");
        Play.Press("存档_栏_1");
        Assert.Equal("是否新建存檔？", Play.Find<UITTFLabel>("存档_询问").text);
        Play.Press("存档_确定");

        string file = Path.Combine(Play.dataPath, "Save", "save1.sav");
        byte[] bytes = File.ReadAllBytes(file);
        // The type name does not appear in the raw bytes, so the file was not written as plain
        // XML.
        Assert.DoesNotContain("GameSaveFile", Encoding.UTF8.GetString(bytes));
        GameSaveFile save = Decrypt(bytes, GameRootManager.IN.ROOT_CODE);
        Assert.Equal(player.money, save.money);
        Assert.Equal("住宅區", save.activeStoteName);
        Assert.True(save.gameMission.missions.Find(m => m.name == "招聘收銀員").isSuccess);
        // Only one store is furnished, so its data is the first saved store.
        SavedStore saved = save.savedStores[0];
        Assert.Equal(store.clientList.Count, saved.clients.Count);
        Assert.Equal(ClerkAI.POST_CASHIER, Assert.Single(saved.clerks).clerkFeature.post);
        // Widgets are saved in the order Place added them: the register (1011) first, then the
        // shelf (1012).
        Assert.Equal(new[] { 1011, 1012 }, saved.widgets.ConvertAll(w => w.decorateProductIdentifier).ToArray());
        Assert.Equal(8, saved.widgets[1].WidgetShelf.data[0].number);
        GameSaveFilePreview header;
        // The preview header is read through its own call, and its name and time must match the
        // full save.
        Assert.True(GameSaver.LoadPreviewFromFile(file, out header));
        Assert.Equal("阿明", header.name);
        Assert.Equal(save.createTime, header.createTime);

        // The slot shows the player's name, the date of the save and the preview shot.
        Assert.Equal("阿明", Play.Find<UITTFLabel>("存档_名称_1").text);
        DateTime t = save.createTime;
        // The save time is local time at the moment of saving, so it lies within a minute of now.
        Assert.InRange((DateTime.Now - t).TotalMinutes, 0, 1);
        // The date label joins the year, month, day and hour without zero padding, so hour 9 shows
        // as 9時.
        Assert.Equal(t.Year + "年" + t.Month + "月" + t.Day + "日" + t.Hour + "時", Play.Find<UITTFLabel>("存档_日期_1").text);
        Texture preview = Play.Find<UITexture>("存档_预览_1").material.mainTexture;
        Assert.Equal(game.previewCamera.targetTexture.width, preview.width);
        // Once confirmed, the question closes with its confirm button.
        Assert.False(PlayerHost.FindActive("存档_确定") != null);
    }

    [Fact]
    public void AnOccupiedSlotAsksToOverwriteAndTheSecondPageSavesToSlotsFourToSeven()
    {
        FurnishedGame();
        Play.Press("系统设定");
        Play.Press("Button_存档");
        // The right arrow turns to page 2. Slot 2 there maps to file index 4 + 2, so the save goes
        // to save6.
        Play.Press("存档_翻页_右");
        Assert.Equal("2", Play.Find<UITTFLabel>("存档_页码").text);
        Play.Press("存档_栏_2");
        Play.Press("存档_确定");
        Assert.True(File.Exists(Path.Combine(Play.dataPath, "Save", "save6.sav")));

        // The slot now holds a save, so the question changes to overwrite; cancel closes it
        // without writing.
        Play.Press("存档_栏_2");
        Assert.Equal("是否覆蓋此存檔？", Play.Find<UITTFLabel>("存档_询问").text);
        Play.Press("存档_取消");
        Assert.True(PlayerHost.FindActive("存档_确定") == null);

        // Leaving the screen shows the pause menu again.
        Play.Press("存档_返回");
        Assert.True(PlayerHost.FindActive("GameDocumentUI") == null);
        Assert.True(PlayerHost.FindActive("Button_存档") != null);
    }

    [Fact]
    public void LoadingTheSaveFromTheMainMenuRestoresTheGame()
    {
        RuntimeGame game = FurnishedGame();
        Player player = game.player;
        // The money and the customer count are taken before saving, for comparison after the
        // reload.
        float money = player.money;
        int clients = player.store.clientList.Count;
        Play.Press("系统设定");
        Play.Press("Button_存档");
        Play.Press("存档_栏_0");
        Play.Press("存档_确定");

        Play.Press("存档_返回");
        // Quitting returns to the main menu; the simulated second lets the scene change finish.
        Play.Press("Button_结束游戏");
        Play.Seconds(1);
        Assert.Equal(PlayerHost.MainMenuScene, Application.loadedLevelName);
        // The main menu's load button opens the same slot screen, where slot 0 shows the saved
        // name.
        Play.Press("主菜单_读取存档");
        Play.Seconds(1);
        Assert.Equal("阿明", Play.Find<UITTFLabel>("存档_名称_0").text);
        // A new run numbers its widgets from 1 again.
        typeof(StoreWidgetManager.Widget).GetField("mInstanceCount", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
        Play.Press("存档_栏_0");
        Play.Press("存档_确定");
        Play.Seconds(1);

        Assert.Equal(PlayerHost.GameScene, Application.loadedLevelName);
        game = RuntimeGame.inst;
        player = game.player;
        PlayerStore store = player.store;
        // Once the load has been used, the start parameter no longer holds the save file.
        Assert.Null(RuntimeGame.gameStartParam.saveFile);
        Assert.Equal(money, player.money);
        Assert.Equal("住宅區", store.name);
        Assert.Equal("阿明", GameRootManager.IN.user.name);
        Assert.True(player.storeMission.missions.Find(m => m.name == "招聘收銀員").isSuccess);
        Assert.Equal(clients, store.clientList.Count);
        // The saved clerk keeps its post in clerkFeature, and the loaded one keeps it on clerk.
        Assert.Equal(ClerkAI.POST_CASHIER, Assert.Single(store.employeeManager.clerks).clerk.post);
        Assert.Equal(2, store.widgetsManager.widgets.Count);
        StoreWidgetManager.Widget shelf = store.widgetsManager.widgets[1];
        Assert.Equal(8, shelf.WidgetShelf.data[0].number);
        // The shelf is back at the cell Place gave it in FurnishedGame.
        Assert.Equal(new[] { 5, 5 }, new[] { shelf.decorateObject.x, shelf.decorateObject.y });

        // The restored game runs on: a frame later the cashier and the store are still in place.
        Play.Seconds(2);
        Assert.Single(store.employeeManager.clerks);

        // A widget bought after the load takes a number none of the loaded ones has.
        Assert.True(Place(store, 1011, 2, 6).UID > shelf.UID);
    }

    [Fact]
    public void ACorruptOrForeignSaveIsRefused()
    {
        Play.MainMenu();
        string folder = Path.Combine(Play.dataPath, "Save");
        Directory.CreateDirectory(folder);
        // The three files are plain unencrypted text, a save encrypted under another key, and
        // non-XML encrypted under the game's key.
        File.WriteAllBytes(Path.Combine(folder, "save0.sav"), Encoding.UTF8.GetBytes("<GameSaveFile>broken"));
        File.WriteAllBytes(Path.Combine(folder, "save1.sav"), AESEncryption.AESEncrypt("<GameSaveFile />", "another key"));
        File.WriteAllBytes(Path.Combine(folder, "save2.sav"), AESEncryption.AESEncrypt("not a save", GameRootManager.IN.ROOT_CODE));

        Play.Press("主菜单_读取存档");
        Play.Seconds(1);
        for (int i = 0; i < 3; i++)
        {
            // Each unreadable slot shows an empty name, and pressing it opens no load question.
            Assert.Equal(string.Empty, Play.Find<UITTFLabel>("存档_名称_" + i).text);
            Play.Press("存档_栏_" + i);
            Assert.True(PlayerHost.FindActive("存档_确定") == null);
        }
        Assert.Equal(PlayerHost.MainMenuScene, Application.loadedLevelName);
    }

    // A new game of the player 阿明 in 住宅區 with a cash register and a stocked shelf bought and
    // placed, a cashier hired, and a customer come in.
    static RuntimeGame FurnishedGame()
    {
        RuntimeGame game = Play.Game();
        GameRootManager.IN.user.name = "阿明";
        PlayerStore store = game.player.store;
        Place(store, 1011, 2, 2);
        StoreWidgetManager.Widget shelf = Place(store, 1012, 5, 5);
        // The first item in common storage supplies the product UID for stocking.
        int uid = game.player.commonStorage.data[0].UID;
        // The store's storage gets 20 units, and 8 of them are then put on the shelf.
        store.data.productStorage.data.Add(new StoreProductStorage.BuyProduct().Init(uid, 20));
        shelf.WidgetShelf.data.Add(new WidgetShelf.ShelfProduct().Init(store, uid));
        shelf.WidgetShelf.data[0].number = 8;
        // The employee list is refreshed first, so candidate 0 exists when it is hired.
        store.UpdateEmployeeListNow();
        store.employeeManager.Employ(0, ClerkAI.POST_CASHIER);
        // Waits at most 60 simulated seconds for the first customer, stopping as soon as one
        // arrives.
        for (int i = 0; i < 60 && store.clientList.Count == 0; i++)
        {
            Play.Seconds(1);
        }
        Assert.NotEmpty(store.clientList);
        return game;
    }

    // As the decorate menu buys and drops a piece on the floor.
    static StoreWidgetManager.Widget Place(PlayerStore store, int uid, int x, int y)
    {
        StoreWidgetManager.Widget widget = new StoreWidgetManager.Widget();
        widget.InitOnCreate(store, uid, DecorateDirection.Front, 0, 1, 0, 0, 1, 0);
        widget.decorateObject.x = x;
        widget.decorateObject.y = y;
        widget.decorateObject.UpdateItemPlacement();
        widget.isPay = true;
        // Deducts the piece's price itself, since no menu purchase takes place.
        RuntimeGame.inst.player.money -= widget.decorateProduct.setting.price;
        store.widgetsManager.widgets.Add(widget);
        store.UpdateAstarMap();
        return widget;
    }

    static GameSaveFile Decrypt(byte[] bytes, string key)
    {
        // Decrypts first, then deserializes the plaintext as GameSaveFile XML.
        using (MemoryStream stream = new MemoryStream(AESEncryption.AESDecrypt(bytes, key)))
        {
            return (GameSaveFile)new XmlSerializer(typeof(GameSaveFile)).Deserialize(stream);
        }
    }
}
