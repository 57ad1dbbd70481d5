/*
 * Mission list menu. Active refreshes mission states, pauses the game, hides the award popup and
 * shows page 1. GotoPage lays out four missions per page and gives each slot one of five looks:
 * locked, in progress, claimable, claimed or empty. The state methods toggle the slot widgets for
 * each look. OnMissionAward grants a claimable award, animates the popup, then refreshes missions
 * and redraws the same page.
 */
using UnityEngine;
using MotionLibrary;
using static MotionLibrary.Ease;

public class StoreMissionMenuUI : Activator
{
    public UISprite[] SP_SlotBG;
    public UITTFLabel[] TL_No;
    public UITTFLabel[] TL_Name;
    public UISimplyScrollView[] SV_Comment;
    public UITTFLabel[] TL_Happy;
    public UITTFLabel[] TL_Money;
    public UISprite[] SP_Mask;
    public UISprite[] SP_LockBG;
    public UISprite[] SP_Complete;

    public UISprite[] SP_PageButton;
    public UITTFLabel[] TL_Page;

    public UISprite[] SP_NullState;
    public UISprite[] SP_AwardButton;

    public UIPanel Panel_Award;
    public UISprite SP_AwardBG;
    public UITTFLabel TL_AwardText;

    /// <summary>
    /// The current page, 1-based. OnPageClick and OnMissionAward both map slots to missions through
    /// it.
    /// </summary>
    int mPage;

    public override void Active()
    {
        base.Active();
        // Missions are refreshed before drawing so that each slot's look matches current progress.
        RuntimeGame.inst.player.storeMission.UpdateMission();
        gameObject.SetActive(true);
        Vector3 localPosition = transform.localPosition;
        localPosition.x = 0;
        localPosition.y = 0;
        transform.localPosition = localPosition;
        RuntimeGame.inst.gameSpeedUI.PauseGame();
        RuntimeGame.inst.menuUI.ShowMenuLogo(this);

        // Zero alpha hides the award background and text until a claim fades them in.
        SP_AwardBG.color = new Color(1f, 1f, 1f, 0);
        TL_AwardText.color = new Color(1f, 1f, 1f, 0);
        GotoPage(1);
    }

    public override void InActive()
    {
        base.InActive();
        gameObject.SetActive(false);
        RuntimeGame.inst.gameSpeedUI.ResumeGame();
        RuntimeGame.inst.menuUI.HideMenuLogo();
    }

    void Awake()
    {
        InActive();
    }

    void GotoPage(int page)
    {
        mPage = page;
        GameMission mission = RuntimeGame.inst.player.storeMission;
        int missionCount = mission.missions.Count;
        // Four slots per page. For example, 9 missions give 3 pages, and slot i shows mission
        // (mPage - 1) * 4 + i. The page number and "/total" go to two separate labels.
        int pageValue = Mathf.CeilToInt(missionCount / 4f);
        mPage = Mathf.Clamp(mPage, 1, pageValue);
        TL_Page[0].text = mPage + "";
        TL_Page[1].text = "/" + pageValue;
        for (int i = 0; i < 4; i++)
        {
            int missionIndex = (mPage - 1) * 4 + i;
            if (missionIndex < missionCount)
            {
                GameMission.Mission missionValue = mission.missions[missionIndex];
                TL_Name[i].text = missionValue.name;
                TL_Happy[i].text = missionValue.happy + "";
                SV_Comment[i].label.text = missionValue.comment + "";
                TL_Money[i].moneyValue = missionValue.money;

                // Inactive missions show as locked. Active ones show as in progress until
                // successful, then as claimable until the award is taken, then as claimed.
                if (missionValue.IsActive())
                {
                    if (missionValue.IsSuccess())
                    {
                        if (!missionValue.IsGetAward())
                        {
                            SucessState(i);
                        }
                        else
                        {
                            GetAwardState(i);
                        }
                    }
                    else
                    {
                        ActiveState(i);
                    }
                }
                else
                {
                    LockState(i);
                }

            }
            else
            {
                NullState(i);
            }
        }
    }

    /// <summary>
    /// Everything but the lock background is hidden, including the comment scroll view.
    /// </summary>
    void LockState(int i)
    {
        SetActive(false, SP_SlotBG[i].gameObject, TL_No[i].gameObject, TL_Name[i].gameObject, TL_Happy[i].gameObject, TL_Money[i].gameObject, SP_AwardButton[i].gameObject, SP_Complete[i].gameObject, SP_Mask[i].gameObject, SP_NullState[i].gameObject);
        SV_Comment[i].InActive();
        SetActive(true, SP_LockBG[i].gameObject);
    }

    void NullState(int i)
    {
        SetActive(false, SP_SlotBG[i].gameObject, TL_No[i].gameObject, TL_Name[i].gameObject, TL_Happy[i].gameObject, TL_Money[i].gameObject, SP_AwardButton[i].gameObject, SP_Complete[i].gameObject, SP_LockBG[i].gameObject, SP_Mask[i].gameObject);
        SP_NullState[i].gameObject.SetActive(true);
        SV_Comment[i].InActive();
    }

    void GetAwardState(int i)
    {
        // A half-transparent black mask and the completion mark cover the slot. The award button
        // stays visible but white and unclickable.
        SP_Mask[i].color = new Color(0, 0, 0, 0.5f);
        SetActive(true, SP_SlotBG[i].gameObject, TL_No[i].gameObject, TL_Name[i].gameObject, TL_Happy[i].gameObject, TL_Money[i].gameObject, SP_AwardButton[i].gameObject, SP_Mask[i].gameObject);
        SV_Comment[i].Active();
        SetActive(true, SP_Complete[i].gameObject);
        SetActive(false, SP_LockBG[i].gameObject, SP_NullState[i].gameObject);
        SP_AwardButton[i].color = Color.white;
        SP_AwardButton[i].collider.enabled = false;
        SV_Comment[i].SP_thumb.collider.enabled = false;
    }

    void ActiveState(int i)
    {
        SetActive(true, SP_SlotBG[i].gameObject, TL_No[i].gameObject, TL_Name[i].gameObject, TL_Happy[i].gameObject, TL_Money[i].gameObject, SP_AwardButton[i].gameObject);
        SV_Comment[i].Active();
        SetActive(false, SP_Complete[i].gameObject, SP_LockBG[i].gameObject, SP_Mask[i].gameObject, SP_NullState[i].gameObject);
        // A gray, collider-less button shows that an in-progress mission cannot be claimed yet,
        // while its comment can still be scrolled.
        SP_AwardButton[i].color = Color.gray;
        SP_AwardButton[i].collider.enabled = false;
        SV_Comment[i].SP_thumb.collider.enabled = true;
    }

    void SucessState(int i)
    {
        SetActive(true, SP_SlotBG[i].gameObject, TL_No[i].gameObject, TL_Name[i].gameObject, TL_Happy[i].gameObject, TL_Money[i].gameObject, SP_AwardButton[i].gameObject);
        SV_Comment[i].Active();
        SetActive(false, SP_Complete[i].gameObject, SP_LockBG[i].gameObject, SP_Mask[i].gameObject, SP_NullState[i].gameObject);
        SP_AwardButton[i].color = Color.white;
        // This is the only state in which the award button takes clicks.
        SP_AwardButton[i].collider.enabled = true;
        SV_Comment[i].SP_thumb.collider.enabled = true;
    }

    void OnQuit(GameObject go)
    {
        InActive();
        SoundPlayer.PlaySound(SoundPlayer.SoundType.Cancle_Return);
    }

    void OnPageClick(GameObject go)
    {
        // The first page button goes back and any other goes forward; GotoPage clamps the page.
        if (go == SP_PageButton[0].gameObject)
            GotoPage(mPage - 1);
        else
        {
            GotoPage(mPage + 1);
        }

        SoundPlayer.PlaySound(SoundPlayer.SoundType.ProductCountChange_PageChange);
    }

    void OnMissionAward(GameObject go)
    {
        GameMission mission = RuntimeGame.inst.player.storeMission;
        int missionCount = mission.missions.Count;
        for (int i = 0; i < SP_AwardButton.Length; i++)
        {
            if (go == SP_AwardButton[i].gameObject)
            {
                int missionIndex = (mPage - 1) * 4 + i;
                if (missionIndex < missionCount)
                {
                    GameMission.Mission missionValue = mission.missions[missionIndex];

                    // The re-check means a mission already claimed is never awarded twice.
                    if (!missionValue.IsGetAward())
                    {
                        SoundPlayer.PlaySound(SoundPlayer.SoundType.Upgrade);
                        missionValue.GetAward();
                        // The format groups digits with commas, so 1234567 shows as 1,234,567,
                        // while a money value of 0 leaves that part empty.
                        TL_AwardText.text = "滿意度 增加" + missionValue.happy + "\n" + "金錢  增加" + string.Format("{0:###,###,###,###,###}", missionValue.money);
                        // Each Stop clears motions already running on that target, so a quick
                        // second claim restarts the popup from its start values.
                        EaseMotion.Stop(Panel_Award.cachedTransform);
                        // Over 1 s, the panel rises from local y -550 to y 30.
                        EaseMotion.Start<TransformMotion>(1f)
                            .localPositionMove(Panel_Award.cachedTransform, new Vector3(40, -550, -300), new Vector3(40, 30, -300));


                        EaseMotion.Stop(SP_AwardBG);
                        // Each widget gets a pair of 0.5 s fades, and the second fade passes 0.5
                        // as its third argument, so the popup fades in and then back out.
                        EaseMotion.Start<UIWidgetMotion>(0.5f)
                            .colorMove(SP_AwardBG, new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f));
                        EaseMotion.Start<UIWidgetMotion>(0.5f, null, 0.5f)
                            .colorMove(SP_AwardBG, new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 0f));

                        EaseMotion.Stop(TL_AwardText);
                        EaseMotion.Start<UIWidgetMotion>(0.5f)
                            .colorMove(TL_AwardText, new Color(0.2f, 0f, 0f, 0f), new Color(0.2f, 0f, 0f, 1f));
                        EaseMotion.Start<UIWidgetMotion>(0.5f, null, 0.5f)
                            .colorMove(TL_AwardText, new Color(0.2f, 0f, 0f, 1f), new Color(0.2f, 0f, 0f, 0f));
                        // The refresh and redraw switch the claimed slot to its claimed look.
                        // ShowMenuLogo is then called again with this menu.
                        RuntimeGame.inst.player.storeMission.UpdateMission();
                        GotoPage(mPage);
                        RuntimeGame.inst.menuUI.ShowMenuLogo(this);
                    }
                }
            }
        }
    }

    void OnHelperButton(GameObject go)
    {
        SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
        // Opens explanation image 65 as this menu's help.
        ExplainImageUI.QuickActive(65);
    }

    /// <summary>
    /// Sets the same active flag on every passed object in order; each entry must be non-null.
    /// </summary>
    void SetActive(bool isActive, params GameObject[] go)
    {
        for (int i = 0; i < go.Length; i++)
        {
            go[i].SetActive(isActive);
        }
    }
}
