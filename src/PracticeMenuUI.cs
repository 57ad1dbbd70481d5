/*
 * Runs the practice-mode panel. It marks practice mode on or off, shows the player's money, and
 * steps the game start parameters back or forward when buttons are clicked.
 */
using UnityEngine;

public class PracticeMenuUI : MonoBehaviour {

    public UISprite SP_Title;
    public UITTFLabel TL_Money;
    public UISprite[] SP_Button;

    public GameObject requestRoot;
    public UISprite[] SP_RequestButton;

    public void Active()
    {
        RuntimeGame.gameStartParam.isPracticeMode = true;
        gameObject.SetActive(true);
    }

    public void InActive()
    {
        RuntimeGame.gameStartParam.isPracticeMode = false;
        gameObject.SetActive(false);
    }


    private void Update()
    {
        // The custom # format groups thousands: 1234567 becomes "1,234,567", but 0 gives an empty
        // string.
        TL_Money.text = string.Format("{0:###,###,###,###}", RuntimeGame.inst.player.money);
    }
    #region 内部按键方法
    public void OnButtonClick(GameObject go)
    {
        // SP_Button[1] steps back, and any other button steps forward.
        if (SP_Button[1].gameObject == go)
        {
            SoundPlayer.PlaySound(SoundPlayer.SoundType.Cancle_Return);
            RuntimeGame.gameStartParam.LastStep();
        }
        else
        {
            SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
            RuntimeGame.gameStartParam.NextStep();
        }
    }

    public void OnRequestButton(GameObject go)
    {
        // SP_RequestButton[0] leaves practice, restores the top menu areas and resumes the game;
        // any other request button steps back.
        if (SP_RequestButton[0].gameObject == go)
        {
            SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
            InActive();
            RuntimeGame.inst.menuUI.ActivePracticeUI(true);
            RuntimeGame.inst.gameSpeedUI.ResumeGame();
            RuntimeGame.gameStartParam.isPracticeMode = false;

            this.requestRoot.gameObject.SetActive(false);
        }
        else
        {
            SoundPlayer.PlaySound(SoundPlayer.SoundType.Cancle_Return);
            RuntimeGame.gameStartParam.LastStep();
        }
    }

    #endregion
}
