using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// J19 the pause menu's settings, J25 the sound effects and the music.
public class SettingsSoundTests
{
    [Fact]
    public void SettingsSwitchMusicAndSoundSetTheVolumeAndQuitToTheMainMenu()
    {
        RuntimeGame game = Play.Game();
        SoundPlayer sound = Singleton<SoundPlayer>.IN;
        Play.Press("系统设定");
        Assert.True(game.gameSettingUI.isActive);
        Assert.True(game.gameSpeedUI.isPaused);

        Play.Press("Button_音乐开关");
        Assert.Equal("音樂開關", Play.Find<UITTFLabel>("系统设定_音量标题").text);
        Play.Press("系统设定_静音开关");
        Assert.False(sound.isMusic);
        Assert.Equal("系统设定_静音开关-灰", game.gameSettingUI.SP_SoundMenuToogle.spriteName);
        Play.Seconds(2);
        AudioSource music = sound.musicList[0].source;
        Assert.True(music.isPlaying);
        Assert.InRange(music.volume, 0f, 0.01f);

        // The bar only drags while the channel is on; dragged to the middle of its track it sets half volume.
        DragVolumeBar(game.gameSettingUI, 501.5f);
        Assert.Equal(1f, sound.musicVolume);
        Play.Press("系统设定_静音开关");
        Assert.True(sound.isMusic);
        DragVolumeBar(game.gameSettingUI, 501.5f);
        Assert.Equal(0.5f, sound.musicVolume, 3);
        Play.Seconds(2);
        Assert.InRange(music.volume, 0.49f, 0.51f);
        Play.Press("系统设定_叉");

        Play.Press("Button_音效开关");
        Assert.Equal("音效開關", Play.Find<UITTFLabel>("系统设定_音量标题").text);
        DragVolumeBar(game.gameSettingUI, 78f + 847f * 0.25f);
        Assert.Equal(0.25f, sound.soundVolume, 3);
        Play.Press("系统设定_静音开关");
        Assert.False(sound.isSound);
        Play.Press("系统设定_叉");

        Play.Press("Button_回到游戏");
        Assert.False(game.gameSettingUI.isActive);
        Assert.False(game.gameSpeedUI.isPaused);

        Play.Press("系统设定");
        Play.Press("Button_结束游戏");
        Play.Seconds(1);
        Assert.Equal(PlayerHost.MainMenuScene, Application.loadedLevelName);
        Assert.True(PlayerHost.FindActive("Panel_主菜单") != null);
    }

    [Fact]
    public void TheFullScreenSwitchGoesBackToTheWindowSizeOrRequestsTheDesktopSize()
    {
        RuntimeGame game = Play.Game();
        UISprite check = game.gameSettingUI.SP_Fullscreen;
        int width = Screen.width;
        int height = Screen.height;
        try
        {
            // A display that really went full screen from a 1024x768 window.
            Screen.SetResolution(1024, 768, false);
            UnityHost.RunFrame();
            Screen.fullScreen = true;
            Screen.SetResolution(1920, 1080, true);
            Play.Press("系统设定");
            Assert.True(check.enabled);
            Play.Press("Button_画质设定");
            Play.Press("系统设定_全屏开关");
            Assert.False(check.enabled);
            Assert.Equal(new[] { 1024, 768 }, new[] { Screen.width, Screen.height });
            Screen.fullScreen = false;

            Play.Press("系统设定_全屏开关");
            Assert.True(check.enabled);
            Assert.Equal(new[] { Screen.currentResolution.width, Screen.currentResolution.height }, new[] { Screen.width, Screen.height });

            // The player stays windowed, so the next opening of the menu shows the check off again.
            Play.Press("系统设定_画质叉");
            Play.Press("Button_回到游戏");
            Play.Press("系统设定");
            Assert.False(check.enabled);
        }
        finally
        {
            Screen.fullScreen = false;
            Screen.SetResolution(width, height, false);
        }
    }

    [Fact]
    public void EachSoundTypePlaysItsRowOfTheSoundSheetAtTheSoundVolume()
    {
        Play.MainMenu();
        SoundPlayer sound = Singleton<SoundPlayer>.IN;
        Array types = Enum.GetValues(typeof(SoundPlayer.SoundType));
        GlobalData.inst.Goto("声音");
        Assert.Equal(types.Length, GlobalData.inst.unit.rowNum);
        sound.soundVolume = 0.4f;
        foreach (SoundPlayer.SoundType type in types)
        {
            string row = GlobalData.inst.GetValue((int)type, "所用音效名稱");
            SoundPlayer.PlaySound(type);
            AudioSource shot = NewOneShot();
            Assert.True(shot.isPlaying, type.ToString());
            Assert.Equal(row.Replace(".wav", string.Empty), shot.clip.name);
            Assert.Equal(0.4f, shot.volume);
        }

        // With sound off an effect plays silent, and a finished one-shot goes away.
        sound.isSound = false;
        SoundPlayer.PlaySound(SoundPlayer.SoundType.Wrong);
        AudioSource silent = NewOneShot();
        Assert.Equal(0f, silent.volume);
        Play.Seconds(silent.clip.length + 0.2f);
        Assert.True(silent == null);
    }

    [Fact]
    public void MusicFollowsTheSceneTheStoreAndTheOpenMenus()
    {
        Play.MainMenu();
        Assert.Equal("main.wav", Playing());

        RuntimeGame game = Play.Game();
        Play.Seconds(1.5f);
        Assert.Equal("store.wav", Playing());
        SoundPlayer sound = Singleton<SoundPlayer>.IN;
        Assert.Single(sound.musicList);
        Assert.Equal("MAIN", sound.musicList[0].type);
        Assert.Equal("住宅區", sound.musicList[0].scene);

        Play.Press("系统设定");
        Play.Seconds(1.5f);
        Assert.Equal("mission.wav", Playing());
        Assert.Single(sound.musicList);
        Play.Press("Button_回到游戏");

        // Low on money the store plays its warning music.
        game.player.money = 40000;
        Play.Seconds(1.5f);
        Assert.Equal("warn.wav", Playing());

        // A playing track of higher priority keeps a new one from starting.
        sound.musicList[0].prority = 2;
        Play.Press("系统设定");
        Play.Seconds(1.5f);
        Assert.Equal("warn.wav", Playing());
        Assert.Single(sound.musicList);
    }

    [Fact]
    public void StoppedOrFadingMusicMakesWayForTheMusicAskedForNext()
    {
        // Stopped, the main menu music plays again when it is asked for again.
        Play.MainMenu();
        SoundPlayer.StopMusic();
        Play.Seconds(1.5f);
        Assert.Empty(Singleton<SoundPlayer>.IN.musicList);
        SoundPlayer.PlayMusic("Main", "ALL");
        Assert.Equal("main.wav", Playing());

        // Back from the settings menu before the store music has faded out, the store music plays.
        Play.Game();
        Play.Seconds(1.5f);
        Play.Press("系统设定");
        Play.Press("Button_回到游戏");
        Play.Seconds(1.5f);
        Assert.Equal("store.wav", Playing());

        // A stopped track of higher priority, while it fades out, lets the next music start.
        Singleton<SoundPlayer>.IN.musicList[0].prority = 2;
        SoundPlayer.StopMusic();
        Play.Press("系统设定");
        Play.Seconds(1.5f);
        Assert.Equal("mission.wav", Playing());
    }

    // The name of the one track playing, not fading out.
    static string Playing()
    {
        List<SoundPlayer.Music> playing = Singleton<SoundPlayer>.IN.musicList.FindAll(m => m.state == SoundPlayer.MusicState.Playing);
        Assert.Single(playing);
        Assert.True(playing[0].source.isPlaying);
        return playing[0].name;
    }

    static readonly HashSet<AudioSource> seen = new HashSet<AudioSource>();

    static AudioSource NewOneShot()
    {
        AudioSource found = null;
        foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)))
        {
            if (source.gameObject.name == "One shot audio" && seen.Add(source))
            {
                Assert.Null(found);
                found = source;
            }
        }
        Assert.NotNull(found);
        return found;
    }

    // A press on the volume knob (the handler its press reaches), the mouse held and moved to that
    // point of the track, released. The knob and the point are on the screen.
    static void DragVolumeBar(GameSettingUI settings, float x)
    {
        Camera cam = UICamera.mainCamera;
        Transform knob = settings.SP_SoundBar.cachedTransform;
        Assert.InRange(cam.WorldToScreenPoint(knob.position).x, 0f, Screen.width);
        Input.SetMouseButton(0, true);
        knob.gameObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        Vector3 local = knob.localPosition;
        local.x = x;
        Input.mousePosition = cam.WorldToScreenPoint(knob.parent.TransformPoint(local));
        Assert.InRange(Input.mousePosition.x, 0f, Screen.width);
        UnityHost.RunFrame();
        Input.SetMouseButton(0, false);
        UnityHost.RunFrame();
    }
}
