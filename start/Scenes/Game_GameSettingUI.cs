// The pause menu (GameSettingUI, the settings button 系统设定) in the game scene. Its three roots:
// the menu (buttons named Button_<what>, as OnButtonClick switches on them), the music or sound
// menu (the switch, the volume bar dragged from a press, the cross 系统设定_叉) and the screen
// setting (full-screen check and its switch), with help. The save and load screen beside it is
// built in Game_GameDocumentUI.cs.
using UnityEngine;

public static partial class Scenes
{
    const float GameSettingZ = -1000f;

    static void BuildGameSettingUI(Transform parent, RuntimeGame game)
    {
        GameSettingUI ui = SceneKit.Panel<GameSettingUI>(parent, "GameSettingUI", GameSettingZ);
        Transform t = ui.transform;

        Transform menu = GameGroup(t, "Menu", 0f, 0f);
        SceneKit.Sprite(menu, "系统设定_底板", 0f, 0f, 400f, 560f);
        string[] buttons = { "回到游戏", "音乐开关", "音效开关", "存档", "读档", "游戏说明", "画质设定", "结束游戏" };
        for (int i = 0; i < buttons.Length; i++)
        {
            UISprite button = SceneKit.Button(menu, "Button_" + buttons[i], ui, "OnButtonClick", 0f, 210f - i * 60f, 300f, 50f);
            if (buttons[i] == "存档")
            {
                ui.SP_Save = button;
                ui.TL_SaveText = SceneKit.Label(menu, "存档文字", "存檔", 0f, button.transform.localPosition.y);
            }
        }
        SceneKit.Button(menu, "系统设定_帮助", ui, "OnHelperButton", 160f, 250f, 48f, 48f);

        Transform sound = GameGroup(t, "SoundMenu", 0f, 0f);
        // Centred on the screen: the volume track runs from x 78 to 925 in this group.
        sound.localPosition = new Vector3(-500f, 0f, -10f);
        SceneKit.Sprite(sound, "系统设定_音量底板", 500f, 0f, 1000f, 200f);
        ui.TL_SoundMenu = SceneKit.Label(sound, "系统设定_音量标题", string.Empty, 500f, 60f);
        ui.SP_SoundMenuToogle = GameSimplyButton(sound, "系统设定_静音开关", ui, "OnSoundToggleClick", 150f, 0f, 64f, 64f);
        ui.SP_SoundBarBG = SceneKit.Sprite(sound, "系统设定_音量条", 500f, -40f, 850f, 16f);
        ui.SP_SoundBar = SceneKit.Sprite(sound, "系统设定_音量滑块", 925f, -40f, 24f, 40f);
        GameMessage(ui.SP_SoundBar, ui, "OnSoundBarClick", UIButtonMessage.Trigger.OnPress);
        SceneKit.Button(sound, "系统设定_叉", ui, "OnSoundMenuClick", 960f, 80f, 48f, 48f);
        sound.gameObject.SetActive(false);

        Transform screen = GameGroup(t, "ScreenSetting", 0f, 0f);
        screen.localPosition = new Vector3(0f, 0f, -10f);
        SceneKit.Sprite(screen, "系统设定_画质底板", 0f, 0f, 400f, 200f);
        SceneKit.Button(screen, "系统设定_全屏开关", ui, "OnScreenSettingToggleButton", -60f, 0f, 64f, 64f);
        ui.SP_Fullscreen = SceneKit.Sprite(screen, "系统设定_全屏勾", -60f, 0f, 48f, 48f);
        SceneKit.Button(screen, "系统设定_画质叉", ui, "OnScreenSettingQuitButton", 170f, 80f, 48f, 48f);
        screen.gameObject.SetActive(false);

        ui.rootTransform = new Transform[] { menu, sound, screen };
        game.gameSettingUI = ui;
        BuildGameDocumentUI(parent, game);
    }
}
