/*
 * Runs the logo and main-menu scenes through PlayerHost and Play. The tests cover boot, the black
 * mask transition, the CD key gate, the store carousel with name entry, the practice request, the
 * help pages, and the quit and web buttons. The first test boots from Play.Setup and
 * PlayerHost.Boot, and the others start from Play.MainMenu(). Play.Seconds advances simulated time
 * so that fades and scene loads finish before the asserts. RuntimeGame.gameStartParam is static
 * and shared between tests, so the practice test restores it in a finally block.
 */
using System.Collections.Generic;
using System.IO;
using Com.Core;
using Com.UI.MainMenu;
using UnityEngine;
using Xunit;

public class MainMenuTests
{
    [Fact]
    public void BootPlaysTheLogoThenShowsTheMainMenuBehindTheCdKeyPanel()
    {
        Play.Setup();
        // Booting opens the logo scene first, and within 4 s the main menu loads.
        PlayerHost.Boot();
        Assert.Equal(PlayerHost.LogoScene, Application.loadedLevelName);
        Play.Seconds(4);

        Assert.Equal(PlayerHost.MainMenuScene, Application.loadedLevelName);
        Assert.True(PlayerHost.FindActive("Panel_主菜单") != null);
        // The CD key panel is present on top of the main menu.
        Assert.True(Object.FindObjectOfType(typeof(CdkeyMenuUI)) != null);

        // The gate takes a click on the menu: nothing opens.
        PlayerHost.Click("主菜单_开始游戏");
        Play.Seconds(1.5f);
        Assert.True(PlayerHost.FindActive("Panel_主菜单") != null);
        // The map selection stays closed because the gate takes the click.
        Assert.False(GameRootManager.IN.mainMenuUI.selectMapUI.gameObject.activeSelf);
    }

    [Fact]
    public void MaskFadesToBlackRunsItsCallbackAtTheMiddleAndClears()
    {
        Play.MainMenu();
        UISprite mask = GameRootManager.IN.SP_Blackmask;
        Play.Press("主菜单_开始游戏");
        // A quarter second in, the mask is partway to black and the main menu is still shown.
        Play.Seconds(0.25f);
        Assert.InRange(mask.alpha, 0.4f, 0.65f);
        Assert.True(PlayerHost.FindActive("Panel_主菜单") != null);

        // At 0.6 s the mid-fade callback has run: map selection is on and the main menu panel is
        // gone.
        Play.Seconds(0.35f);
        Assert.True(GameRootManager.IN.mainMenuUI.selectMapUI.gameObject.activeSelf);
        Assert.True(PlayerHost.FindActive("Panel_主菜单") == null);

        // By 1.2 s the mask has cleared and been deactivated.
        Play.Seconds(0.6f);
        Assert.False(mask.gameObject.activeSelf);
    }

    [Fact]
    public void CdKeyPanelRefusesAWrongKeyThenPromptsAgainAndItsOtherButtonQuits()
    {
        Play.MainMenu();
        CdkeyMenuUI gate = (CdkeyMenuUI)Object.FindObjectOfType(typeof(CdkeyMenuUI));
        PlayerHost.Type("ABCDEFGHJKLMNPQRSTUVWXYZ1");
        // The 25 typed characters are shown in five groups of five, separated by dashes.
        Assert.Equal("ABCDE-FGHJK-LMNPQ-RSTUV-WXYZ1", gate.showLabel.text);

        PlayerHost.Click("CDKEY_确定");
        Assert.Equal("密碼錯誤，重新輸入", gate.title.text);
        Assert.True(gate.gameObject.activeSelf);
        // A refused key stores nothing under the "Store Game CDKEY" preference.
        Assert.Equal(string.Empty, PlayerPrefs.GetString("Store Game CDKEY"));
        // The error title stays for 2.8 s and is replaced by the prompt by 3.1 s.
        Play.Seconds(2.8f);
        Assert.Equal("密碼錯誤，重新輸入", gate.title.text);
        Play.Seconds(0.3f);
        Assert.Equal("請輸入25位序號", gate.title.text);

        PlayerHost.Click("CDKEY_离开");
        Assert.True(UnityHost.quitRequested);
    }

    [Fact]
    public void NewGameTurnsTheCarouselTakesTheNameAndDeclinedPracticeLoadsTheGame()
    {
        Play.MainMenu();
        Play.Press("主菜单_开始游戏");
        Play.Seconds(2f);
        MapSelectUI map = Play.Find<MapSelectUI>("MapSelectUI");
        List<StoreSettingData.StoreData> stores = map.storeSettingData.allStoreSettings;
        // The carousel opens on store 0.
        Assert.Equal(stores[0].displayName, map.TL_StoreName.text);

        // Left from the first store reaches the last, which is locked; right twice the second.
        Play.Press("大地图_左右旋转箭头_0");
        // Left from index 0 wraps to index 7, the last store, whose enter button takes no clicks.
        Play.Seconds(1.5f);
        Assert.Equal(stores[7].displayName, map.TL_StoreName.text);
        Assert.False(map.SP_StoreEnterButton.collider.enabled);
        // Two presses to the right go from 7 to 0 and then to 1.
        Play.Press("大地图_左右旋转箭头_1");
        Play.Press("大地图_左右旋转箭头_1");
        Play.Seconds(1.5f);
        StoreSettingData.StoreData store = stores[1];
        Assert.Equal(store.displayName, map.TL_StoreName.text);
        // Population and cost use the ### group format inside the label's size and colour markup.
        Assert.Equal(string.Format("附近人口：<size=22><color=#284180>{0:###,###,###,###,###}</color></size>", store.population), map.TL_Population.text);
        Assert.Equal(string.Format("費用：<size=22><color=#284180>${0:###,###,###,###}</color></size>", store.money), map.TL_Money.text);
        // The chosen store is at the front, the lowest point of the ellipse.
        foreach (UISprite other in map.SP_StoreTexture)
        {
            // The 0.0001 tolerance allows for float error when comparing heights.
            Assert.True(map.SP_StoreTexture[1].cachedTransform.position.y <= other.cachedTransform.position.y + 0.0001f);
        }

        Play.Press("大地图_进入门店");
        Play.Seconds(1.1f);
        // Entering stores the chosen store's name as user.firstStoreName.
        Assert.Equal(store.name, GameRootManager.IN.user.firstStoreName);
        Play.Type("初次游戏_输入名称", "小明");
        Play.Press("初次游戏_勾");
        Play.Seconds(1.1f);
        Assert.Equal("小明", GameRootManager.IN.user.name);
        FirstEnterRequestUI request = GameRootManager.IN.mainMenuUI.firstEnterRequestUI;
        Assert.True(request.requestMenuRoot.activeInHierarchy);

        // Declining practice shows the help tips and stays in the main menu scene. The arrow then
        // loads the game, with practice off and the typed name kept.
        Play.Press("初次游戏_叉");
        Play.Seconds(1.1f);
        Assert.True(request.helpTipsRoot.activeInHierarchy);
        Assert.Equal(PlayerHost.MainMenuScene, Application.loadedLevelName);
        Play.Press("初次游戏_继续箭头");
        Play.Seconds(0.6f);
        Assert.Equal(PlayerHost.GameScene, Application.loadedLevelName);
        Assert.False(RuntimeGame.gameStartParam.isPracticeMode);
        Assert.Equal("小明", GameRootManager.IN.user.name);
    }

    [Fact]
    public void AcceptedPracticeLoadsTheGameInPracticeMode()
    {
        Play.MainMenu();
        // A fresh parameter object lets the request panel be activated directly, without going
        // through map selection.
        RuntimeGame.gameStartParam = new Com.UI.GameStartParam();
        GameRootManager.IN.mainMenuUI.firstEnterRequestUI.Active();
        try
        {
            Play.Press("初次游戏_勾");
            Play.Seconds(0.6f);
            Assert.Equal(PlayerHost.GameScene, Application.loadedLevelName);
            Assert.True(RuntimeGame.gameStartParam.isPracticeMode);
        }
        finally
        {
            // The flag is static and would send the next main menu to name entry.
            RuntimeGame.gameStartParam = new Com.UI.GameStartParam();
        }
    }

    [Fact]
    public void HelpPagesTurnForwardAndBackStopAtTheEndsAndQuit()
    {
        Play.MainMenu();
        Play.Press("主菜单_帮助");
        Play.Seconds(1.1f);
        ExplainImageUI help = GameRootManager.IN.explainImageUI;
        Assert.True(help.gameObject.activeSelf);
        // The pager opens on page 1 of 88, with the back arrow switched off and texture "01"
        // shown.
        Assert.Equal("1", help.TL_Page[0].text);
        Assert.Equal("/88", help.TL_Page[1].text);
        Assert.False(help.SP_Arrow[0].collider.enabled);
        Assert.Equal("01", help.texture.material.mainTexture.name);

        // The right arrow turns to page 2 and enables the back arrow. The left arrow returns to
        // page 1.
        Play.Press("装备_人物切换箭头_右");
        Assert.Equal("2", help.TL_Page[0].text);
        Assert.Equal("02", help.texture.material.mainTexture.name);
        Assert.True(help.SP_Arrow[0].collider.enabled);
        Play.Press("装备_人物切换箭头");
        Assert.Equal("1", help.TL_Page[0].text);

        Play.Press("说明_叉");
        Play.Seconds(1.1f);
        Assert.False(help.gameObject.activeSelf);
        Assert.True(PlayerHost.FindActive("Panel_主菜单") != null);
    }

    [Fact]
    public void HelpPagesInARangeStopAtItsEndAndQuitCallsBack()
    {
        Play.MainMenu();
        ExplainImageUI help = GameRootManager.IN.explainImageUI;
        bool quit = false;
        // The help opens on page 62 and is limited to pages 54 to 63, with a callback for when it
        // is closed.
        help.Active(62, new int[] { 54, 63 }, delegate { quit = true; });
        Play.Seconds(0.6f);
        Play.Press("装备_人物切换箭头_右");
        Play.Press("装备_人物切换箭头_右");
        // Two presses to the right still show 63, so paging stops at the upper end of the range.
        Assert.Equal("63", help.TL_Page[0].text);
        Play.Press("说明_叉");
        Play.Seconds(1.1f);
        Assert.True(quit);
        Assert.False(help.gameObject.activeSelf);
    }

    [Fact]
    public void QuitButtonEndsTheGameAndTheWebLinkOpensThePage()
    {
        Play.MainMenu();
        // Console output is captured to read the OpenURL log line. The old writer is restored in
        // the finally block even if the press fails.
        TextWriter console = System.Console.Out;
        StringWriter log = new StringWriter();
        System.Console.SetOut(log);
        try
        {
            Play.Press("主菜单_Facebook");
        }
        finally
        {
            System.Console.SetOut(console);
        }
        Assert.Contains("Application.OpenURL https://www.facebook.com/", log.ToString());
        // The web link does not quit the game. The quit button then sets quitRequested.
        Assert.False(UnityHost.quitRequested);

        Play.Press("主菜单_结束游戏");
        Assert.True(UnityHost.quitRequested);
    }
}
