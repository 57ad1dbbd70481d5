using System;
using System.IO;
using UnityEngine;
using Xunit;

// Plays the game as the player joins it, from behind the CD-key gate: the scenes are the player's
// own builders, a press is the click a button's UIButtonMessage turns into its handler, and the
// data path is a temporary folder that links the shipped data, so saves stay out of src/.
public static class Play
{
    public static string dataPath;

    // A fresh engine with the player's setup, on a temporary data path.
    public static void Setup()
    {
        dataPath = Path.Combine(Path.GetTempPath(), "store-game-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataPath);
        PlayerHost.Setup(dataPath);
        string src = Path.Combine(PlayerHost.root, "src");
        foreach (string name in new[] { "data.xls", "Data", "Resources" })
        {
            string target = Path.Combine(src, name);
            if (Directory.Exists(target))
            {
                Directory.CreateSymbolicLink(Path.Combine(dataPath, name), target);
            }
            else
            {
                File.CreateSymbolicLink(Path.Combine(dataPath, name), target);
            }
        }
        UnityHost.dataPath = dataPath;
        // Static, so it would carry a tutorial flag from one test into the next.
        RuntimeGame.gameStartParam = new Com.UI.GameStartParam();
    }

    // The main menu scene, behind the CD-key gate.
    public static void MainMenu()
    {
        Setup();
        UnityHost.LoadLevelNow(PlayerHost.MainMenuScene);
        UnityHost.RunFrame();
    }

    // A new game in the game scene, as the main menu starts one (not the tutorial).
    // With playerScreen, at the screen size the logo scene sets for the player (Play skips that
    // scene) and with the mouse resting mid-screen, away from the edges that pan the camera.
    public static RuntimeGame Game(bool playerScreen = false)
    {
        MainMenu();
        if (playerScreen)
        {
            Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
            Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0f);
        }
        UnityHost.LoadLevelNow(PlayerHost.GameScene);
        UnityHost.RunFrames(2);
        return RuntimeGame.inst;
    }

    // The click on the active object of that name, as its UIButtonMessage hands it on; a button
    // whose collider is off takes no click.
    public static GameObject Press(string name)
    {
        GameObject go = PlayerHost.FindActive(name);
        Assert.True(go != null, "no active object named " + name);
        if (go.collider == null || go.collider.enabled)
        {
            go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
        }
        UnityHost.RunFrame();
        return go;
    }

    // Typed text into that input, selected as a click on it would.
    public static void Type(string inputName, string text)
    {
        UICamera.selectedObject = PlayerHost.FindActive(inputName);
        UICamera.Type(text);
        UnityHost.RunFrame();
    }

    public static void Seconds(float seconds)
    {
        UnityHost.RunSeconds(seconds);
    }

    public static T Find<T>(string name) where T : Component
    {
        GameObject go = PlayerHost.FindActive(name);
        Assert.True(go != null, "no active object named " + name);
        return go.GetComponent<T>();
    }
}
