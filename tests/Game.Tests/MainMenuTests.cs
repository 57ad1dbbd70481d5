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
        PlayerHost.Boot();
        Assert.Equal(PlayerHost.LogoScene, Application.loadedLevelName);
        Play.Seconds(4);

        Assert.Equal(PlayerHost.MainMenuScene, Application.loadedLevelName);
        Assert.True(PlayerHost.FindActive("Panel_主菜单") != null);
        Assert.True(Object.FindObjectOfType(typeof(CdkeyMenuUI)) != null);

        // The gate takes a click on the menu: nothing opens.
        PlayerHost.Click("主菜单_开始游戏");
        Play.Seconds(1.5f);
        Assert.True(PlayerHost.FindActive("Panel_主菜单") != null);
        Assert.False(GameRootManager.IN.mainMenuUI.selectMapUI.gameObject.activeSelf);
    }

    [Fact]
    public void MaskFadesToBlackRunsItsCallbackAtTheMiddleAndClears()
    {
        Play.MainMenu();
        UISprite mask = GameRootManager.IN.SP_Blackmask;
        Play.Press("主菜单_开始游戏");
        Play.Seconds(0.25f);
        Assert.InRange(mask.alpha, 0.4f, 0.65f);
        Assert.True(PlayerHost.FindActive("Panel_主菜单") != null);

        Play.Seconds(0.35f);
        Assert.True(GameRootManager.IN.mainMenuUI.selectMapUI.gameObject.activeSelf);
        Assert.True(PlayerHost.FindActive("Panel_主菜单") == null);

        Play.Seconds(0.6f);
        Assert.False(mask.gameObject.activeSelf);
    }
}
