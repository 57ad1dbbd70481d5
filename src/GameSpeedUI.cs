using UnityEngine;

/// <summary>
/// The game clock's pause and speed buttons, shown with the setting tools (MenuUI). Menus pause
/// the game while they are open and resume it when they close; resuming goes back to the speed
/// chosen here. Both work through Timer.timeScale, so only the game clock stops and the interface
/// keeps running.
/// </summary>
public class GameSpeedUI : MonoBehaviour
{
    /// <summary>
    /// One button per entry of speeds, in the same order.
    /// </summary>
    public UISprite[] SP_SpeedButton;
    public float[] speeds = new float[] { 1f, 2f, 4f };

    private float mSpeed = 1f;
    private bool mIsPaused;

    public float speed
    {
        get { return mSpeed; }
    }

    public bool isPaused
    {
        get { return mIsPaused; }
    }

    private void Start()
    {
        UpdateSpeedButton();
    }

    /// <summary>
    /// Stops the game clock. The chosen speed is kept for ResumeGame.
    /// </summary>
    public void PauseGame()
    {
        mIsPaused = true;
        Timer.timeScale = 0;
    }

    /// <summary>
    /// Runs the game clock again at the chosen speed.
    /// </summary>
    public void ResumeGame()
    {
        mIsPaused = false;
        Timer.timeScale = mSpeed;
    }

    /// <summary>
    /// A speed button chooses speeds[i]. While the game is paused the choice waits for ResumeGame.
    /// </summary>
    private void OnSpeedButtonClick(GameObject go)
    {
        for (int i = 0; i < SP_SpeedButton.Length && i < speeds.Length; i++)
        {
            if (go == SP_SpeedButton[i].gameObject)
            {
                mSpeed = speeds[i];
                if (!mIsPaused)
                {
                    Timer.timeScale = mSpeed;
                }
                UpdateSpeedButton();
                SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
                return;
            }
        }
    }

    /// <summary>
    /// The button of the chosen speed is shown white, the others grey.
    /// </summary>
    private void UpdateSpeedButton()
    {
        for (int i = 0; i < SP_SpeedButton.Length && i < speeds.Length; i++)
        {
            SP_SpeedButton[i].color = speeds[i] == mSpeed ? Color.white : Color.gray;
        }
    }
}
