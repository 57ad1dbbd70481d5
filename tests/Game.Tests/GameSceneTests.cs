/*
 * Plays the game scene through the Play, PlayerHost and UnityHost helpers: buttons are pressed by
 * name, keys and the mouse are set on Input, and simulated time is advanced before the HUD labels,
 * player fields and store state are checked. Most tests start from Play.Game(); the tutorial test
 * instead sets the static RuntimeGame.gameStartParam and loads the scene itself. Key and Click
 * hold an input for one frame and release it on the next. Step clicks a tutorial button, waits,
 * closes any help panel and returns the title sprite that names the current step.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The game scene 游戏3.0 as the player plays it: a new game and its clock, the tutorial, the
// toolbar, the floor awards, the game speed, the camera and the stores left in the background.
public class GameSceneTests
{
    [Fact]
    public void NewGameLoadsItsDataRunsTheClockChargesFromDayTwoAndTakesTheCtrlCheats()
    {
        RuntimeGame game = Play.Game();
        Player p = game.player;
        MenuUI hud = game.menuUI;

        // Common storage holds one entry for each product setting that is not high class.
        Assert.Equal(game.gameData.SETTING_Product.FindAll(s => !s.isHighClass).Count, p.commonStorage.data.Count);
        Assert.True(p.decorateStorage.groups.Count == 4 && p.decorateStorage.groups[3].units.Count > 0);
        // The store list follows Prefabs.StoreNames in the same order.
        Assert.Equal(Prefabs.StoreNames, p.playerStoreData.storeList.ConvertAll(s => s.name).ToArray());
        Assert.Equal(game.storeSettingData.allStoreSettings[1].displayName, p.playerStoreData.storeList[1].data.displayName);
        PlayerStore home = p.store;
        Assert.True(home.name == "住宅區" && !home.data.isRunInBackground && home.Obj_Root != null);
        // Only the home store is active at the start.
        Assert.Equal(1, p.playerStoreData.GetActiveCount());
        // Store 2 can be bought from the start but store 3 cannot, so the map offers only part of
        // the list.
        Assert.True(p.playerStoreData.storeList[2].data.isAvailable && !p.playerStoreData.storeList[3].data.isAvailable);
        // Day 1 began on the first frame without a charge.
        Assert.Equal("1|0:00 AM|1,000,000|0", string.Join("|", hud.dayLabel.text, hud.timeLabel.text, hud.moneyLabel.text, hud.happyLabel.text));

        // Three real seconds are a quarter of an hour of the game's day.
        Play.Seconds(3f);
        // The labels fit a day of 300 units of gameTime: 3/300 of 1440 minutes is 14.4, which is
        // shown as 0:14.
        Assert.Equal("0:14 AM", hud.timeLabel.text);

        home.UpdateEmployeeListNow();
        home.employeeManager.Employ(0, "店员");
        int wage = home.employeeManager.clerks[0].clerk.money;
        // At 299 the next 0.5 s gives 299.5/300 × 1440 = 1437.6 minutes, which is 11:57 PM. The
        // following 0.6 s crosses into day 2.
        game.gameTime = 299f;
        Play.Seconds(0.5f);
        Assert.Equal("11:57 PM", hud.timeLabel.text);
        Play.Seconds(0.6f);
        Assert.Equal("2", hud.dayLabel.text);
        // The day-two charge is 1000 plus the wage of the one clerk hired above.
        Assert.Equal(1000000f - 1000 - wage, p.money);

        float money = p.money;
        // Keypad plus without Control leaves the money unchanged.
        Key(KeyCode.KeypadPlus);
        Assert.Equal(money, p.money);
        // Control is never released, so every key after this point is pressed with Control held.
        Input.SetKey(KeyCode.LeftControl, true);
        Key(KeyCode.KeypadPlus);
        Assert.Equal(money + 100000, p.money);
        Key(KeyCode.KeypadMinus);
        Key(KeyCode.KeypadMinus);
        // One press of plus added 100000, and two presses of minus take away 200000, which leaves
        // the money 100000 below its starting value.
        Assert.Equal(money - 100000, p.money);
        Key(KeyCode.Equals);
        // Happiness started at 0, so one press of Equals adds 500.
        Assert.Equal("500", hud.happyLabel.text);
        Key(KeyCode.Minus);
        Key(KeyCode.Minus);
        Assert.Equal(0, p.happy);
    }

    [Fact]
    public void TheTutorialStepsForwardAndBackAndItsRequestEndsIt()
    {
        Play.MainMenu();
        // As the map choice makes the parameters and FirstEnterRequestUI's 初次游戏_勾 starts it.
        RuntimeGame.gameStartParam = new Com.UI.GameStartParam { isPracticeMode = true };
        UnityHost.LoadLevelNow(PlayerHost.GameScene);
        UnityHost.RunFrame();
        RuntimeGame game = RuntimeGame.inst;
        PracticeMenuUI practice = game.practiceMenuUI;
        // In practice mode the tutorial panel is shown and the TopLeft toolbar root is hidden.
        Assert.True(practice.gameObject.activeSelf && PlayerHost.FindActive("TopLeft") == null);

        Assert.Equal("初次游戏_开店第一步", Step(game, null));
        Assert.IsType<SelectMenuUI>(game.activeMenuUI);
        Assert.Equal("初次游戏_开店第二步", Step(game, "初次游戏_下一步"));
        Assert.IsType<BuyMenuUI>(game.activeMenuUI);
        // Trace: step one, forward to step two, then back to step one.
        Assert.Equal("初次游戏_开店第一步", Step(game, "初次游戏_上一步"));
        Assert.IsType<SelectMenuUI>(game.activeMenuUI);
        // Forward again to step two, then step three, and the next press reaches step four.
        Step(game, "初次游戏_下一步");
        Step(game, "初次游戏_下一步");
        Assert.Equal("初次游戏_开店第四步", Step(game, "初次游戏_下一步"));
        Assert.IsType<EmployeeManagerUI>(game.activeMenuUI);

        // The last step asks whether to finish; only the back button is live.
        PlayerHost.Click("初次游戏_下一步");
        Play.Seconds(1.5f);
        Assert.Equal("初次游戏_开店完成", practice.SP_Title.spriteName);
        // While the finish request is shown, no menu is open and SP_Button[0] takes no clicks.
        Assert.True(game.activeMenuUI == null && practice.requestRoot.activeSelf && !practice.SP_Button[0].collider.enabled);
        // The request's cross returns to step four and hides the request. Pressing forward again
        // reopens it.
        Assert.Equal("初次游戏_开店第四步", Step(game, "初次游戏_完成_叉"));
        Assert.False(practice.requestRoot.activeSelf);
        PlayerHost.Click("初次游戏_下一步");
        Play.Seconds(1.5f);

        // The tick clears the static practice flag, hides the tutorial and brings back the
        // toolbar.
        PlayerHost.Click("初次游戏_完成_勾");
        Assert.False(RuntimeGame.gameStartParam.isPracticeMode || practice.gameObject.activeSelf);
        Assert.NotNull(PlayerHost.FindActive("TopLeft"));
    }

    [Fact]
    public void EachToolbarButtonOpensItsPanelAndNoneWhileOneIsOpen()
    {
        RuntimeGame game = Play.Game();
        // Each toolbar button name is paired with the panel that should become game.activeMenuUI
        // when it is pressed.
        var panels = new Dictionary<string, Activator>
        {
            { "广告", game.storeAdvertMenuUI }, { "任务", game.storeMissionUI }, { "地图", game.mapMenuUI },
            { "仓库", game.buyMenuUI }, { "装备", game.equipMenuUI }, { "装潢", game.selectMenuUI },
            { "员工", game.employeeManagerUI }, { "系统设定", game.gameSettingUI },
        };
        foreach (KeyValuePair<string, Activator> panel in panels)
        {
            Play.Press(panel.Key);
            // The key is passed as the failure message, so a failing button is named in the
            // report.
            Assert.True(game.activeMenuUI == panel.Value && panel.Value.isActive, panel.Key);
            // Closing the panel must clear activeMenuUI, otherwise the next press would be
            // ignored.
            panel.Value.InActive();
            Assert.Null(game.activeMenuUI);
        }

        Play.Press("地图");
        // With the map open the toolbar is hidden, and a press on 系统设定 leaves the map as the
        // active menu.
        Assert.Null(PlayerHost.FindActive("仓库"));
        Play.Press("系统设定");
        Assert.True(game.activeMenuUI == game.mapMenuUI && !game.gameSettingUI.isActive);
    }

    [Fact]
    public void FloorAwardsSpawnOnANewDayAndAClickCollectsOne()
    {
        RuntimeGame game = Play.Game();
        Player p = game.player;
        PlayerStore home = p.store;
        Vector3 centre = new Vector3(Screen.width / 2, Screen.height / 2, 0f);
        // The mouse sits at the centre, away from the panning edges, so the camera stays put and
        // the award positions on screen stay fixed.
        Input.mousePosition = centre;
        // From 295, six seconds cross the 300 mark into day 2, which spawns the awards.
        game.gameTime = 295f;
        Play.Seconds(6f);
        Assert.Equal(2, game.gameDay);
        List<StoreAward> awards = home.data.storeAwards;
        Assert.InRange(awards.Count, 2, 9);
        Assert.All(awards, a => Assert.True(a.cacheGameObject.activeSelf && a.data.flag == StoreAward.AwardFlag.Fly));
        // The clicks go to the one nearest the middle, away from the edges where the mouse pans.
        List<StoreAward> flying = new List<StoreAward>(awards);
        // Projects an award to screen space and zeroes z, so that distances are measured in screen
        // pixels only.
        System.Func<StoreAward, Vector3> onScreen = a => Vector3.Scale(game.mainCamera.WorldToScreenPoint(a.cacheTransform.position), new Vector3(1f, 1f, 0f));
        // Sorts the awards by squared distance from the centre, so flying[0] is the one the clicks
        // aim at.
        flying.Sort((a, b) => (onScreen(a) - centre).sqrMagnitude.CompareTo((onScreen(b) - centre).sqrMagnitude));
        Vector3 at = onScreen(flying[0]);

        // A click beside them, or on one while a menu is open, collects nothing.
        Click(new Vector3(60f, 60f, 0f));
        // Opening the mission panel makes a click on an award do nothing.
        Play.Press("任务");
        Click(at);
        Assert.True(awards.TrueForAll(a => a.data.flag == StoreAward.AwardFlag.Fly));
        game.storeMissionUI.InActive();
        // The wait lets the closed panel's transition finish before the next click.
        Play.Seconds(0.5f);

        // Ten more of either kind fills its counter: clean pays 1000, red hearts add popularity.
        float money = p.money;
        // Both counters are set to 90, so one more award of either kind brings its counter to 100.
        p.clean = p.redHeart = 90;
        Click(at);
        // The collected award is marked Destory. Exactly one award may carry that flag.
        StoreAward taken = flying.Find(a => a.data.flag == StoreAward.AwardFlag.Destory);
        Assert.Single(flying, a => a.data.flag == StoreAward.AwardFlag.Destory);
        bool isClean = taken.data.type == StoreAward.StoreAwardType.Clean;
        Assert.Equal(isClean ? money + 1000 : money, p.money);
        // A clean award pays 1000 and leaves happiness at 0. A heart leaves the money as it was
        // and sets happiness to 100.
        Assert.Equal(isClean ? 0 : 100, p.happy);
        Play.Seconds(1.2f);
        // After 1.2 s the collected award has left the store's list.
        Assert.Equal(flying.Count - 1, awards.Count);

        // An award loaded from another's data is built again after a stay in the background.
        StoreAward loaded = new StoreAward();
        loaded.store = home;
        loaded.Config(StoreAward.StoreAwardType.Heart);
        // The award is brought to the foreground before it loads the data, so the background round
        // trip below must rebuild its game object.
        loaded.RunInBackground(false);
        loaded.Load(awards[0].Save());
        loaded.RunInBackground(true);
        loaded.RunInBackground(false);
        Assert.True(loaded.cacheGameObject.activeSelf);
    }

    [Fact]
    public void SpeedButtonsScaleTheGameClockAndAnOpenMenuPausesIt()
    {
        RuntimeGame game = Play.Game();
        // Speed 4 should make one real second advance gameTime by about 4. The range allows for
        // frame steps.
        Play.Press("速度_4");
        Assert.Equal(4f, Timer.timeScale);
        float t = game.gameTime;
        Play.Seconds(1f);
        Assert.InRange(game.gameTime - t, 3.9f, 4.2f);

        Play.Press("地图");
        // An open menu sets timeScale to 0, and gameTime stops with it.
        Assert.Equal(0f, Timer.timeScale);
        t = game.gameTime;
        Play.Seconds(1f);
        Assert.Equal(t, game.gameTime);
        // A speed chosen while paused waits for the game to resume.
        Play.Press("速度_2");
        Assert.Equal(0f, Timer.timeScale);
        Play.Press("大地图_叉");
        // Closing the map applies the speed of 2 that was chosen while the game was paused.
        Assert.Equal(2f, Timer.timeScale);
    }

    [Fact]
    public void TheCameraPansAtTheScreenEdgeWithinTheStoreAndFSnaps()
    {
        RuntimeGame game = Play.Game();
        PanCameraController pan = PanCameraController.IN;
        Transform cam = game.mainCamera.transform;
        Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0f);
        // One second with the mouse centred lets the pan target settle at its rest position.
        Play.Seconds(1f);
        Vector3 rest = pan.localPosition;

        // The rightmost pixel lies in the edge zone, so the pan target moves right.
        Input.mousePosition = new Vector3(Screen.width - 1, Screen.height / 2, 0f);
        Play.Seconds(0.5f);
        // The camera eases after its target.
        Assert.True(rest.x < cam.localPosition.x && cam.localPosition.x < pan.localPosition.x);
        // The view's right side stops at the store's far corner.
        Play.Seconds(20f);
        Bounds store = game.player.store.volumeCollider.bounds;
        // The limit is the store's min corner in the camera parent's space minus half the view
        // width, where half the view width is orthographicSize × aspect.
        float limit = cam.parent.InverseTransformPoint(store.min).x - game.mainCamera.orthographicSize * game.mainCamera.aspect;
        // Compared to 3 decimal places.
        Assert.Equal(limit, pan.localPosition.x, 3);

        Input.mousePosition = new Vector3(Screen.width / 2, 0f, 0f);
        Play.Seconds(0.2f);
        // The mouse at the bottom edge moves the target, and after 0.2 s the camera still lags
        // behind it.
        Assert.NotEqual(pan.localPosition, cam.localPosition);
        Key(KeyCode.F);
        // F moves the camera straight onto its target.
        Assert.Equal(pan.localPosition, cam.localPosition);
    }

    [Fact]
    public void AStoreInTheBackgroundKeepsItsCustomersAndStaffAndComesBack()
    {
        RuntimeGame game = Play.Game();
        Player p = game.player;
        PlayerStore home = p.store;
        home.UpdateEmployeeListNow();
        home.employeeManager.Employ(0, "店员");
        Clerk clerk = home.employeeManager.clerks[0].clerk;
        Assert.NotEmpty(home.clientList);

        Play.Press("地图");
        // Buys store 1 from the map and enters it. The home store then runs in the background.
        Play.Press("大地图_区域_1");
        Play.Press("大地图_购买门店");
        PlayerStore school = p.playerStoreData.storeList[1];
        Play.Press("大地图_进入门店");
        Play.Seconds(1f);
        Assert.True(p.store == school && !school.data.isRunInBackground && school.Obj_Root != null);
        // In the background the home store keeps its data, but its root, its clerk's object and
        // its customers' objects are gone.
        Assert.True(home.data.isRunInBackground && home.Obj_Root == null && clerk.cacheGameObject == null);

        // Out of sight, its first customer leaves and new ones come (pooled objects: known by hash).
        string firstHash = home.clientList[0].data.clientHash;
        HashSet<string> seen = new HashSet<string>();
        // Thirty one-second steps. In each one, every customer of the background store must have
        // no game object.
        for (int i = 0; i < 30; i++)
        {
            Play.Seconds(1f);
            home.clientList.ForEach(c => seen.Add(c.data.clientHash));
            Assert.All(home.clientList, c => Assert.True(c.data.isRunInBackground && c.cacheGameObject == null));
        }
        // Customers are matched by hash because pooled objects can be reused. The first customer
        // is gone, and at least one other hash has been seen.
        Assert.DoesNotContain(home.clientList, c => c.data.clientHash == firstHash);
        Assert.Contains(seen, h => h != firstHash);
        // The hired clerk survives the background stay as the same object.
        Assert.Same(clerk, home.employeeManager.clerks[0].clerk);

        Play.Press("地图");
        Play.Press("大地图_区域_0");
        Play.Press("大地图_进入门店");
        Play.Seconds(1f);
        // Returning rebuilds the home store's objects, while the school stays owned and goes to
        // the background.
        Assert.True(p.store == home && !home.data.isRunInBackground && home.Obj_Root != null);
        Assert.True(school.data.isRunInBackground && school.data.isOwn);
        Assert.True(!clerk.data.isRunInBackground && clerk.cacheGameObject != null);
        Assert.All(home.clientList, c => Assert.True(!c.data.isRunInBackground && c.cacheGameObject != null));

        // Selling the store behind leaves the staff of the one in front.
        float money = p.money;
        school.Sell();
        Play.Seconds(1f);
        Assert.False(school.data.isOwn);
        // Selling pays back school.data.price and clears isOwn.
        Assert.Equal(money + school.data.price, p.money);
        Assert.Same(clerk, home.employeeManager.clerks[0].clerk);
        // The home store's clerk and its candidate list are left as they were.
        Assert.NotNull(home.employeeManager.candidate[1]);
    }

    // A key pressed for one frame.
    static void Key(KeyCode key)
    {
        Input.SetKey(key, true);
        UnityHost.RunFrame();
        Input.SetKey(key, false);
        UnityHost.RunFrame();
    }

    // A left click at that screen point.
    static void Click(Vector3 at)
    {
        Input.mousePosition = at;
        Input.SetMouseButton(0, true);
        UnityHost.RunFrame();
        Input.SetMouseButton(0, false);
        UnityHost.RunFrame();
    }

    // The tutorial's step after a press (none: the one it starts on), once its help is closed.
    static string Step(RuntimeGame game, string button)
    {
        // A null button skips the click, so the step shown on entry can be read.
        if (button != null)
        {
            PlayerHost.Click(button);
        }
        Play.Seconds(1.5f);
        // A help panel can cover the tutorial after a step change. It is closed, and the title is
        // read after its transition.
        if (PlayerHost.FindActive("说明_叉") != null)
        {
            Play.Press("说明_叉");
            Play.Seconds(1.5f);
        }
        return game.practiceMenuUI.SP_Title.spriteName;
    }
}
