/*
 * Keeps one persistent root object. On first Awake it sets the cursor, hides the black mask and
 * loading sprite, shows the main menu and starts the menu music, and any later duplicate destroys
 * itself. MaskOn starts a one-second black fade that Update drives: alpha climbs to 1 over the
 * first half, OnMaskOn fires once at the midpoint, and alpha falls back over the second half.
 * After that all mask state is cleared and OnMaskComplete runs. Update also copies the window size
 * while windowed, and OnGUI draws the IME only in fullscreen.
 */
using UnityEngine;
using System;
using Com.UI.MainMenu;

namespace Com.Core
{
    public class GameRootManager : Singleton<GameRootManager>
    {

        public string ROOT_CODE = string.Empty;
        /// <summary>
        /// These follow the window size only while not fullscreen, so in fullscreen they keep the
        /// last windowed size, or 1024 by 768 if the game started fullscreen.
        /// </summary>
        public int screenWidth = 1024;
        public int screenHeight = 768;
        public Texture2D mouse;

        public User user = null;
        public Com.UI.MainMenu.MainMenuUI mainMenuUI;
        public ExplainImageUI explainImageUI;

        public UISprite SP_Blackmask;
        public UISprite SP_Loading;

        public SoundPlayer soundPlayer;

        private float mMaskTime;
        /// <summary>
        /// Length of the running fade in seconds; 0 means no fade, and Update then skips all mask
        /// work.
        /// </summary>
        private float mMaskDuration = 0;
        /// <summary>
        /// Becomes true once OnMaskOn has fired for the current fade, so that callback fires once
        /// per fade.
        /// </summary>
        private bool isMaskOn = false;
        private float mAlpha;

        private System.Action OnMaskOn;
        private System.Action OnMaskComplete;

        public GUISkin imeSkin;

        public void ShowLoading()
        {
            SP_Loading.enabled = true;
        }

        public void Awake()
        {
            // A second instance destroys its own object at once and stops, so only the first one
            // goes on with setup and survives scene loads.
            if (Singleton<GameRootManager>.IN != null && Singleton<GameRootManager>.IN != this)
            {
                DestroyImmediate(gameObject);
                return;
            }

            FontUpdater.Reset();

            mainMenuUI = GameObject.Find("UI Root (2D)/Camera/Panel_主菜单").GetComponent<Com.UI.MainMenu.MainMenuUI>();
            mainMenuUI.InActive();

            // The cursor hotspot sits 9 pixels in from the image's top-left corner, and software
            // mode has Unity draw the cursor image itself.
            Cursor.SetCursor(mouse, new Vector2(9, 9), CursorMode.ForceSoftware);

            SP_Blackmask.gameObject.SetActive(false);
            SP_Blackmask.alpha = 0;
            mMaskTime = 0;
            mMaskDuration = 0;
            isMaskOn = false;
            OnMaskOn = null;
            OnMaskComplete = null;

            SP_Loading.enabled = false;

            DontDestroyOnLoad(gameObject);

            mainMenuUI.Active();


            SoundPlayer.PlayMusic("Main", "ALL");

        }

        public void OnLevelWasLoaded(int level)
        {
            if (level == 1)
            {
                // The menu is looked up again when the reference compares equal to null, as a
                // destroyed Unity object does.
                if (mainMenuUI == null)
                {
                    mainMenuUI = GameObject.Find("UI Root (2D)/Camera/Panel_主菜单").GetComponent<Com.UI.MainMenu.MainMenuUI>();
                }
                // In practice mode the main menu is hidden and the name input panel is shown
                // instead.
                if (RuntimeGame.gameStartParam.isPracticeMode)
                {
                    mainMenuUI.InActive();
                    mainMenuUI.inputNameUI.Active();
                }
                SoundPlayer.PlayMusic("Main", "ALL");
            }
        }
        public void Update()
        {
            if (!Screen.fullScreen)
            {
                screenWidth = Screen.width;
                screenHeight = Screen.height;
            }

            if (mMaskDuration > 0)
            {
                // Uses Unity's Time.deltaTime, not Timer, so the fade still advances while MaskOn
                // holds Timer.timeScale at 0.
                mMaskTime += Time.deltaTime;
                float t = mMaskTime / mMaskDuration;

                // Triangle curve over t. With a 1-second fade, alpha is 0.5 at 0.25 s, peaks at 1
                // at 0.5 s, and is back to 0.5 at 0.75 s.
                if (t < 0.5f)
                {
                    SP_Blackmask.alpha = 1.0f * (t / 0.5F);
                }
                else
                {
                    SP_Blackmask.alpha = 1f - ((t - 0.5F) / 0.5F);
                }
                // The loading sprite fades with the mask only while ShowLoading has enabled it.
                if (SP_Loading.enabled)
                {
                    SP_Loading.alpha = SP_Blackmask.alpha;
                }

                if (!isMaskOn && mMaskTime >= mMaskDuration * 0.5f)
                {
                    isMaskOn = true;
                    if (OnMaskOn != null)
                    {
                        OnMaskOn();
                    }
                }
                // The reset runs before OnMaskComplete, so a MaskOn started inside that callback
                // keeps its fade.
                if (mMaskTime > mMaskDuration)
                {
                    // The callback is held locally because the fields below are cleared before it
                    // runs.
                    System.Action onComplete = OnMaskComplete;
                    mMaskTime = 0;
                    mMaskDuration = 0;
                    isMaskOn = false;
                    OnMaskOn = null;
                    OnMaskComplete = null;
                    SP_Loading.enabled = false;
                    SP_Blackmask.gameObject.SetActive(false);
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                }
            }
        }

        public void MaskOn(System.Action OnMaskOn)
        {
            // Fade with a midpoint callback only and no completion callback.
            MaskOn(OnMaskOn, null);
        }

        public void MaskOn(System.Action OnMaskOn, System.Action OnMaskComplete)
        {
            Timer.timeScale = 0;
            mAlpha = 0;
            SP_Blackmask.gameObject.SetActive(true);
            // mMaskTime is not reset here. Calling MaskOn during a fade replaces the callbacks but
            // keeps the elapsed time, and if that time is already past the midpoint, the new
            // OnMaskOn fires on the next Update.
            mMaskDuration = 1;
            isMaskOn = false;
            this.OnMaskOn = OnMaskOn;
            this.OnMaskComplete = OnMaskComplete;
        }

        void OnGUI()
        {
            if (Screen.fullScreen)
            {
                // Draws the IME window at (16, 10) with styles from imeSkin, which has to be
                // assigned for this to run.
                IMEUtility.DrawIME(16, 10, imeSkin.window, imeSkin.label, imeSkin.box, imeSkin.button);
            }
        }
    }

    /// <summary>
    /// Serializable so Unity can show and store it as a field of a component.
    /// </summary>
    [Serializable]
    public class User
    {
        public string name;
        public string firstStoreName = "住宅區";

    }
}
