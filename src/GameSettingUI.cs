/*
 * Runs the in-game settings menu: a top-level button list, a sound sub-panel shared by music and
 * sound effects, a screen-mode sub-panel, and hand-offs to the save/load screen. mFlag records
 * which panel owns input, and each click handler returns early unless mFlag matches its panel, so
 * the top menu ignores clicks while a sub-panel is open. The volume bar works in two parts: a
 * click starts a drag, then Update follows the mouse and turns the bar's local x, between 78 and
 * 925, into a 0..1 volume until the left button is released. Opening the menu pauses the game and
 * closing it resumes.
 */
using UnityEngine;

public class GameSettingUI : Activator
{
    public GameDocumentUI gameDocumentUI;
    public Transform[] rootTransform;	// 0 Menu | 1 SoundMenu | 2 ScreenSetting
    public UITTFLabel TL_SoundMenu;
    public UISprite SP_SoundMenuToogle;
    public UISprite SP_Save;
    public UITTFLabel TL_SaveText;
    public UISprite SP_SoundBar;
    public UISprite SP_SoundBarBG;
    public UISprite SP_Fullscreen;

    /// <summary>
    /// Panel that currently receives input; Menu is the top button list.
    /// </summary>
    private Flag mFlag;
    /// <summary>
    /// Set by a click on the bar and cleared in Update once the left mouse button is up.
    /// </summary>
    private bool mSoundBarDrag;
    private bool mSoundToggle;
    private float mSoundVolume;

    private enum Flag
    {
        Menu = 0,
        SoundMenu = 1,
        MusicMenu = 2,
        ScreenSetting = 3,
        Save = 4,
        Load = 5,
    }

    protected override void Start()
    {
        base.Start();

        // Starts hidden, and hides the save/load screen as well.
        gameObject.SetActive(false);
        gameDocumentUI.InActive();
    }

    public override void Active()
    {
        base.Active();

        // In practice mode the save button is greyed out and its collider disabled.
        if (RuntimeGame.gameStartParam.isPracticeMode)
        {
            SP_Save.color = Color.gray;
            SP_Save.collider.enabled = false;
            TL_SaveText.color = Color.gray;
        }
        else
        {
            SP_Save.color = Color.white;
            SP_Save.collider.enabled = true;
            TL_SaveText.color = new Color32(80, 0, 0, 255);
        }

        transform.localPosition = new Vector3(0.0f, 0.0f, -1000.0f);
        mFlag = Flag.Menu;
        gameObject.SetActive(true);
        // Always reopens on the top menu with the sound panel hidden.
        rootTransform[1].gameObject.SetActive(false);
        RuntimeGame.inst.gameSpeedUI.PauseGame();
        RuntimeGame.inst.menuUI.ShowMenuLogo(this);

        // The fullscreen marker mirrors the current screen mode each time the menu opens.
        if (Screen.fullScreen)
        {
            SP_Fullscreen.enabled = true;
        }
        else
        {
            SP_Fullscreen.enabled = false;
        }
    }

    public override void InActive()
    {
        base.InActive();

        gameObject.SetActive(false);
        RuntimeGame.inst.gameSpeedUI.ResumeGame();
        RuntimeGame.inst.menuUI.HideMenuLogo();
    }

    private void OnButtonClick(GameObject go)
    {
        // Ignored while a sub-panel is open.
        if (mFlag != Flag.Menu) { return; }

        switch (go.name)
        {
            case "Button_回到游戏":
                InActive();
                break;
            case "Button_音乐开关":
                GotoSoundMenu(Flag.MusicMenu);
                break;
            case "Button_音效开关":
                GotoSoundMenu(Flag.SoundMenu);
                break;
            case "Button_存档":
                // The menu hides while the save screen is up, and the OnQuit callback shows it
                // again; the game stays paused meanwhile because InActive is not called.
                gameObject.SetActive(false);
                gameDocumentUI.ActiveSaveMenu();
                gameDocumentUI.OnQuit = delegate
                {
                    gameObject.SetActive(true);
                };
                break;
            case "Button_读档":
                gameObject.SetActive(false);
                gameDocumentUI.ActiveLoadMenu();
                gameDocumentUI.OnQuit = delegate
                {
                    gameObject.SetActive(true);
                };
                break;
            case "Button_游戏说明":
                // This button and the quit button both defer their work to a callback passed to
                // MaskOn.
                Singleton<Com.Core.GameRootManager>.IN.MaskOn(delegate 
                {
                    ExplainImageUI.QuickActive(1);
                });
                break;
            case "Button_结束游戏":
                {
                    Singleton<Com.Core.GameRootManager>.IN.MaskOn(
                        delegate
                        {
                            Application.LoadLevel("主菜单");
                            // Clears the practice flag after the scene load call.
                            RuntimeGame.gameStartParam.isPracticeMode = false;
                        }); 
                    break;
                }
            case "Button_画质设定":
                GotoScreenSetting();
                break;
        }

        // The confirm sound plays for every click handled in the top menu, including names that
        // match no case.
        SoundPlayer.PlaySound( SoundPlayer.SoundType.Ok );
    }

    private void OnSoundMenuClick(GameObject go)
    {
        if (mFlag != Flag.SoundMenu && mFlag != Flag.MusicMenu) { return; }

        switch (go.name)
        {
            case "系统设定_叉":
                CloseSoundMenu();
                break;
        }

        SoundPlayer.PlaySound( SoundPlayer.SoundType.Ok );
    }

    private void OnSoundBarClick(GameObject go)
    {
        if (mFlag != Flag.SoundMenu && mFlag != Flag.MusicMenu) { return; }

        // Dragging starts only when the channel being edited is switched on.
        switch (mFlag)
        {
            case Flag.MusicMenu:
                if (Singleton<SoundPlayer>.IN.isMusic)
                {
                    mSoundBarDrag = true;
                }
                break;
            case Flag.SoundMenu:
                if (Singleton<SoundPlayer>.IN.isSound)
                {
                    mSoundBarDrag = true;
                }
                break;
        }
    }

    protected override void Update()
    {
        base.Update();

        // Travel of the bar in its parent's local space; GotoSoundMenu uses the same two numbers
        // for the reverse mapping.
        float leftLimit = 78;
        float rightLimit = 925;
        float range = rightLimit - leftLimit;

        if (mSoundBarDrag)
        {
            // Converts the mouse position to world space through the UI camera, then into the
            // bar's parent space, so x can be compared with the limits.
            Vector3 pos = UICamera.mainCamera.ScreenToWorldPoint(Input.mousePosition);
            pos = SP_SoundBar.cachedTransform.parent.InverseTransformPoint(pos);
            Vector3 barPosition = SP_SoundBar.cachedTransform.localPosition;
            barPosition.x = pos.x;
            barPosition.x = Mathf.Clamp(barPosition.x, leftLimit, rightLimit);
            SP_SoundBar.cachedTransform.localPosition = barPosition;

            // Example: x = 501.5 gives (501.5 - 78) / 847 = 0.5.
            float t = (SP_SoundBar.cachedTransform.localPosition.x - leftLimit) / range;

            switch (mFlag)
            {
                case Flag.MusicMenu:
                    Singleton<SoundPlayer>.IN.musicVolume = t;
                    break;
                case Flag.SoundMenu:
                    Singleton<SoundPlayer>.IN.soundVolume = t;
                    break;
            }

            // The volume is written on every frame of the drag, including the frame the button is
            // released.
            if (Input.GetMouseButton(0) == false)
            {
                mSoundBarDrag = false;
            }
        }
    }

    private void OnSoundToggleClick(GameObject go)
    {
        if (mFlag != Flag.SoundMenu && mFlag != Flag.MusicMenu) { return; }

        switch (mFlag)
        {
            case Flag.MusicMenu:
                // Flips the channel on or off; when it is off, the switch sprite turns grey and
                // its button script is disabled.
                Singleton<SoundPlayer>.IN.isMusic = !Singleton<SoundPlayer>.IN.isMusic;

                if (Singleton<SoundPlayer>.IN.isMusic)
                {
                    SP_SoundMenuToogle.spriteName = "系统设定_静音开关";
                    SP_SoundMenuToogle.GetComponent<UISimplyButton>().enabled = true;
                }
                else
                {
                    SP_SoundMenuToogle.spriteName = "系统设定_静音开关-灰";
                    SP_SoundMenuToogle.GetComponent<UISimplyButton>().enabled = false;
                }
                break;
            case Flag.SoundMenu:
                Singleton<SoundPlayer>.IN.isSound = !Singleton<SoundPlayer>.IN.isSound;

                if (Singleton<SoundPlayer>.IN.isSound)
                {
                    SP_SoundMenuToogle.spriteName = "系统设定_静音开关";
                    SP_SoundMenuToogle.GetComponent<UISimplyButton>().enabled = true;
                }
                else
                {
                    SP_SoundMenuToogle.spriteName = "系统设定_静音开关-灰";
                    SP_SoundMenuToogle.GetComponent<UISimplyButton>().enabled = false;
                }
                break;
        }

        SoundPlayer.PlaySound( SoundPlayer.SoundType.Ok );
    }

    private void OnScreenSettingQuitButton(GameObject go)
    {
        CloseScreenSetting();
    }

    private void OnScreenSettingToggleButton(GameObject go)
    {
        if (Screen.fullScreen)
        {
            // Leaving fullscreen uses the window size held by the root manager; entering
            // fullscreen uses the display's current resolution.
            Screen.SetResolution(Singleton<Com.Core.GameRootManager>.IN.screenWidth, Singleton<Com.Core.GameRootManager>.IN.screenHeight, false);
            SP_Fullscreen.enabled = false;
        }
        else

        {
            Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
            SP_Fullscreen.enabled = true;
        }
    }

    private void GotoSoundMenu(Flag flag)
    {
        float leftLimit = 78;
        float rightLimit = 925;
        float range = rightLimit - leftLimit;
        Vector3 pos = SP_SoundBar.cachedTransform.localPosition;

        switch (flag)
        {
            case Flag.MusicMenu:
                mFlag = flag;
                rootTransform[1].gameObject.SetActive(true);
                TL_SoundMenu.text = "音樂開關";
                mSoundToggle = Singleton<SoundPlayer>.IN.isMusic;
                mSoundVolume = Singleton<SoundPlayer>.IN.musicVolume;

                if (Singleton<SoundPlayer>.IN.isMusic)
                {
                    SP_SoundMenuToogle.spriteName = "系统设定_静音开关";
                }
                else
                {
                    SP_SoundMenuToogle.spriteName = "系统设定_静音开关-灰";
                }

                // Inverse of the drag mapping: volume 0.5 puts the bar at 78 + 847 * 0.5 = 501.5.
                pos.x = leftLimit + range * Singleton<SoundPlayer>.IN.musicVolume;
                SP_SoundBar.cachedTransform.localPosition = pos;
                break;
            case Flag.SoundMenu:
                mFlag = flag;
                rootTransform[1].gameObject.SetActive(true);
                TL_SoundMenu.text = "音效開關";
                mSoundToggle = Singleton<SoundPlayer>.IN.isSound;
                mSoundVolume = Singleton<SoundPlayer>.IN.soundVolume;

                if (Singleton<SoundPlayer>.IN.isSound)
                {
                    SP_SoundMenuToogle.spriteName = "系统设定_静音开关";
                }
                else
                {
                    SP_SoundMenuToogle.spriteName = "系统设定_静音开关-灰";
                }

                pos.x = leftLimit + range * Singleton<SoundPlayer>.IN.soundVolume;
                SP_SoundBar.cachedTransform.localPosition = pos;
                break;
        }
    }

    private void CloseSoundMenu()
    {
        // Closing a sub-panel hands input back to the top menu.
        mFlag = Flag.Menu;
        rootTransform[1].gameObject.SetActive(false);
    }

    private void GotoScreenSetting()
    {
        mFlag = Flag.ScreenSetting;
        rootTransform[2].gameObject.SetActive(true);
    }

    private void CloseScreenSetting()
    {
        mFlag = Flag.Menu;
        rootTransform[2].gameObject.SetActive(false);
    }

    private void OnHelperButton(GameObject go)
    {
        SoundPlayer.PlaySound( SoundPlayer.SoundType.Ok );
        ExplainImageUI.QuickActive(76);
    }
}
