/*
 * Runs the employee-management screen: three candidate slots with animated 3D previews, a hover
 * tooltip with a candidate's stats, an employ menu for choosing a post, and the recruiting-advert
 * panel. ClerkInfoChecker owns one preview model per slot or panel. It builds the model from a
 * template ClerkInfo and advances its animation by hand each frame. EmployeeManagerUI creates the
 * checkers in Active, refreshes the slot previews from mStore.employeeManager.candidate in
 * OnUpdate, and destroys every preview in InActive. The hover, click and arrow handlers use the
 * static isPanelMenuActived flag, which EmployeeAdvertmentUI also sets, to keep one menu open at a
 * time.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Holds at most one preview model for one clerk. Callers pair CreateInfo with a per-frame
/// UpdateAnimation and finish with Dispose.
/// </summary>
public class ClerkInfoChecker
{
    public Clerk clerk;
    public ClerkInfo info;
    /// <summary>
    /// Playback time in seconds of the preview's default clip; reset to zero when a new model is
    /// built.
    /// </summary>
    float mAnimationTime;



    public bool isActive
    {
        get
        {
            return (clerk != null && info != null);
        }
    }

    /// <summary>
    /// Keeps the existing model when asked for the same clerk, destroys and rebuilds it for a
    /// different clerk, and destroys it for a null clerk. The model is left inactive in every case
    /// and appears on the next UpdateAnimation. Because the same clerk keeps its model, a caller
    /// that changed the clerk's look must Dispose first to force a rebuild.
    /// </summary>
    public void CreateInfo(Clerk clerk, ClerkInfo source, Transform root)
    {
        if (clerk != null)
        {
            if (info != null && this.clerk != clerk)
            {
                MonoBehaviour.DestroyImmediate(info.gameObject);
                info = null;
            }

            if (info == null)
            {
                this.clerk = clerk;
                GameObject infoobj = CharacterCreator.IN.CreateInfoClerk(clerk.data.status, clerk.data.isMan, clerk.data.skinType, clerk.data.eyeType, clerk.data.mouthType);
                info = infoobj.GetComponent<ClerkInfo>();
                infoobj.animation.Play(infoobj.animation.clip.name);
                // Copies layout from the template ClerkInfo onto the new model under root.
                source.CopyPropertyTo(info, root);

                mAnimationTime = 0;
            }
            info.gameObject.SetActive(false);
        }
        else
        {
            if (info != null)
            {
                MonoBehaviour.DestroyImmediate(info.gameObject);
                info = null;
            }
        }
    }

    /// <summary>
    /// Plays the clip by hand. Time grows by Timer.appDeltaTime, returns to zero once it passes the
    /// clip length, and Sample poses the model. Example: with a 2 s clip and 0.5 s steps, time runs
    /// 0.5, 1.0, 1.5, 2.0, then 0 (because 2.5 &gt; 2).
    /// </summary>
    public void UpdateAnimation(bool isDebug = false)
    {
        if (info != null)
        {
            if (!info.gameObject.activeSelf)
            {
                info.gameObject.SetActive(true);
            }
            Animation ani = info.animation;
            AnimationState state = ani[ani.clip.name];
            mAnimationTime += Timer.appDeltaTime;
            if (mAnimationTime > state.length)
            {
                mAnimationTime = 0f;
            }
            state.time = mAnimationTime;
            ani.Sample();
        }
    }

    /// <summary>
    /// May be called on an empty checker, in which case it only clears the fields.
    /// </summary>
    public void Dispose()
    {
        clerk = null;
        if (info != null)
        {
            MonoBehaviour.DestroyImmediate(info.gameObject);
        }
        info = null;

    }
}

public class EmployeeManagerUI : Activator
{
    /// <summary>
    /// Shared with EmployeeAdvertmentUI. It is true while either the advert details or the employ
    /// menu is open, and the hover, slot-click and advert handlers check it to keep those menus
    /// exclusive.
    /// </summary>
    public static bool isPanelMenuActived = false;

    /// <summary>
    /// Order matters: the status arrows treat indexes 0-2 as ordinary posts and indexes 3 and 4 as
    /// the deputy and store-manager posts.
    /// </summary>
    public List<string> STATUS_TYPE = new List<string>() { "收銀員", "店員", "清潔員", "副店長", "店長" };

    public GameObject root;

    public ClerkInfo CLERKINFO_EmployeeView;
    public ClerkInfo CLERKINFO_EmployMenu;
    public ClerkInfo CLERKINFO_EmployeeViewINFO_1;
    /// <summary>
    /// One preview checker per candidate slot, created in Active; OnUpdate indexes it by candidate
    /// index.
    /// </summary>
    ClerkInfoChecker[] mClerkInfo_EmployeeViewSlot;
    ClerkInfoChecker mClerkInfo_EmployeeViewInfo;
    ClerkInfoChecker mClerkInfo_EmployMenu;



    /// <summary>
    /// Candidate slot the employ menu was opened for. OK and the status arrows read it.
    /// </summary>
    public int mCurrentEmploySlotIndex = 0;
    public UITTFLabel[] TL_EmployeeName;
    public UITTFLabel[] TL_EmployeePost;
    public UISprite[] SP_Employee_Slot;
    public UIPanel PANEL_EmployeeIntro;
    public UIPanel PANEL_EmployeeMenu;


    public UITTFLabel TL_EmployeeMenu_Status;
    public UISprite[] SP_EmployeeMenu_StatusArrow;
    public UISprite[] SP_NoEmployeeLogo;

    public int mCurrentEmployeeUnitViewIndex;
    public UITTFLabel[] TL_Clerk_Post;
    public UISprite[] SP_Clerk_Slot;
    public EmployeeManager_ClerkViewUI clerkViewUI;

    public UISprite[] SP_Menu_AdvButton;

    public List<GameObject> GO_Test;
    public Dictionary<string, GameObject> GO_Data;

    public EmployeeAdvertmentUI employeeAdvertmentUI;
    public EmployeeFullMenuHelper employeeFullHelper;

    /// <summary>
    /// Starts hidden. The checkers do not exist yet, so InActive and DisposeInfoClerk guard against
    /// null.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        InActive();
    }

    /// <summary>
    /// Pauses the game and builds fresh checkers each time the screen opens, before the first
    /// refresh.
    /// </summary>
    public override void Active()
    {
        base.Active();
        RuntimeGame.inst.gameSpeedUI.PauseGame();
        RuntimeGame.inst.menuUI.ShowMenuLogo(this);
        root.SetActive(true);
        SetRootLocal(root.transform, 0f, -135f);
        PANEL_EmployeeIntro.gameObject.SetActive(false);
        PANEL_EmployeeMenu.gameObject.SetActive(false);

        mClerkInfo_EmployeeViewSlot = new ClerkInfoChecker[3];
        for (int a = 0; a < 3; a++)
        {
            mClerkInfo_EmployeeViewSlot[a] = new ClerkInfoChecker();
        }
        mClerkInfo_EmployeeViewInfo = new ClerkInfoChecker();
        mClerkInfo_EmployMenu = new ClerkInfoChecker();

        UpdateClerkViewUI();
        employeeAdvertmentUI.Active();
    }

    /// <summary>
    /// Clears the shared menu flag, resumes the game, and destroys every preview model, including
    /// those in clerkViewUI.
    /// </summary>
    public override void InActive()
    {
        base.InActive();
        isPanelMenuActived = false;
        root.SetActive(false);
        SetRootLocal(root.transform, 0f, -135f);
        PANEL_EmployeeIntro.gameObject.SetActive(false);
        PANEL_EmployeeMenu.gameObject.SetActive(false);
        employeeAdvertmentUI.InActive();
        RuntimeGame.inst.gameSpeedUI.ResumeGame();
        RuntimeGame.inst.menuUI.HideMenuLogo();

        if (mClerkInfo_EmployeeViewSlot != null)
        {
            for (int a = 0; a < 3; a++)
            {
                mClerkInfo_EmployeeViewSlot[a].Dispose();
            }
            mClerkInfo_EmployeeViewInfo.Dispose();
            mClerkInfo_EmployMenu.Dispose();
        }
        clerkViewUI.Dispose();
    }

    /// <summary>
    /// Each frame, it keeps or builds a preview for every filled candidate slot and disposes empty
    /// ones, toggling the no-employee sprite. It then animates the tooltip and employ-menu previews
    /// and refreshes names and the clerk view.
    /// </summary>
    protected override void OnUpdate()
    {
        base.OnUpdate();

        EmployeeManager manager = mStore.employeeManager;

        if (mClerkInfo_EmployeeViewSlot == null)
        {
            mClerkInfo_EmployeeViewSlot = new ClerkInfoChecker[3];
        }

        // Indexes the three-element checker array by candidate index, so candidate must not be
        // longer than three.
        for (int a = 0; a < manager.candidate.Length; a++)
        {
            EmployeeManager.Employee employee = manager.candidate[a];
            if (employee != null)
            {
                mClerkInfo_EmployeeViewSlot[a].CreateInfo(employee.clerk, CLERKINFO_EmployeeView, SP_Employee_Slot[a].cachedTransform);
                mClerkInfo_EmployeeViewSlot[a].UpdateAnimation(false);
                SP_NoEmployeeLogo[a].gameObject.SetActive(false);
            }
            else
            {
                mClerkInfo_EmployeeViewSlot[a].Dispose();
                SP_NoEmployeeLogo[a].gameObject.SetActive(true);
            }
        }

        mClerkInfo_EmployMenu.UpdateAnimation(false);
        mClerkInfo_EmployeeViewInfo.UpdateAnimation(false);


        UpdateClerkViewUI();
    }

    void EmployeeManagerUI_Menu_QuitButton(GameObject go)
    {
        InActive();
        SoundPlayer.PlaySound(SoundPlayer.SoundType.Cancle_Return);
    }





    /// <summary>
    /// Hover tooltip for a candidate slot. It is skipped while the full-staff message plays, while
    /// any menu holds the shared flag, or while the employ menu is visible.
    /// </summary>
    void EmployeeManagerUI_EmployeeIntro_Over(GameObject go)
    {
        if (employeeFullHelper.isPlaying)
        {
            return;
        }
        if (isPanelMenuActived)
        {
            return;
        }

        if (PANEL_EmployeeMenu.gameObject.activeSelf == false)
        {
            // The slot index comes from the last character of the hovered object's name.
            int index = GetIndexByName(go.name);
            if (mStore.employeeManager.IsEmployable(index))
            {
                PANEL_EmployeeIntro.gameObject.SetActive(true);
                Vector3 pos = go.transform.position;
                // Takes only x and y from the slot and keeps the panel's own depth.
                pos.z = PANEL_EmployeeIntro.cachedTransform.position.z;
                PANEL_EmployeeIntro.cachedTransform.position = pos;




                Clerk clerk = mStore.employeeManager.candidate[index].clerk;

                // The hover sound plays only when no tooltip preview is currently built, so moving
                // between slots without leaving stays silent.
                if (mClerkInfo_EmployeeViewInfo.isActive == false)
                {
                    SoundPlayer.PlaySound(SoundPlayer.SoundType.OverTips);
                }
                mClerkInfo_EmployeeViewInfo.CreateInfo(clerk, CLERKINFO_EmployeeViewINFO_1, PANEL_EmployeeIntro.cachedTransform);

                // Fills child labels by matching substrings of their names, checked in this order.
                // Children whose names match none are left unchanged.
                foreach (Transform obj in PANEL_EmployeeIntro.cachedTransform)
                {
                    if (obj.name.Contains("智力"))
                    {
                        obj.GetComponent<UITTFLabel>().text = clerk.brain + string.Empty;
                    }
                    else if (obj.name.Contains("亲和"))
                    {
                        obj.GetComponent<UITTFLabel>().text = clerk.nice + string.Empty;
                    }
                    else if (obj.name.Contains("速度"))
                    {
                        obj.GetComponent<UITTFLabel>().text = clerk.speed + string.Empty;

                    }
                    else if (obj.name.Contains("等级"))
                    {
                        // Level 3 and above shows "店長" at scale 45. Lower levels show level + 1 at
                        // scale 110, so level 0 shows "1".
                        if (clerk.data.level >= 3)
                        {
                            obj.GetComponent<UITTFLabel>().text = "店長";
                            obj.transform.localEulerAngles = Vector3.zero;
                            obj.transform.localScale = new Vector3(45, 45, 1);
                        }
                        else
                        {
                            obj.GetComponent<UITTFLabel>().text = (clerk.data.level + 1) + string.Empty;
                            obj.transform.localEulerAngles = Vector3.zero;
                            obj.transform.localScale = new Vector3(110, 110, 1);
                        }
                    }
                    else if (obj.name.Contains("金额"))
                    {
                        obj.GetComponent<UITTFLabel>().moneyValue = clerk.money;
                    }
                    else if (obj.name.Contains("姓名"))
                    {
                        obj.GetComponent<UITTFLabel>().text = clerk.data.clerkname + string.Empty;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hides the tooltip and destroys its preview; does nothing when the tooltip is already hidden.
    /// </summary>
    void EmployeeManagerUI_EmployeeIntro_Out()
    {
        if (PANEL_EmployeeIntro.gameObject.activeSelf)
        {
            PANEL_EmployeeIntro.gameObject.SetActive(false);

            mClerkInfo_EmployeeViewInfo.Dispose();
        }
    }

    /// <summary>
    /// Opens the employ menu for a candidate. A negative balance, or a staff count already at the
    /// store mission's clerkLimit, closes the tooltip and plays a message instead.
    /// </summary>
    void EmployeeManagerUI_EmployeeIntro_Click(GameObject go)
    {
        if (isPanelMenuActived)
        {
            return;
        }
        int index = GetIndexByName(go.name);
        if (mStore.employeeManager.IsEmployable(index))
        {
            if (RuntimeGame.inst.player.money < 0f)
            {
                EmployeeManagerUI_EmployeeIntro_Out();
                employeeFullHelper.Play(go.transform.position, "   資金嚴重虧損，\n沒有員工肯前來工作！");
                return;
            }
            if (mStore.employeeManager.clerks.Count >= RuntimeGame.inst.player.storeMission.clerkLimit)
            {
                EmployeeManagerUI_EmployeeIntro_Out();
                employeeFullHelper.Play(go.transform.position, "已到達選定人數的上限，\n     不能再選定。");
                return;
            }

            // Disables the advert details panel before the employ menu opens over the slot.
            employeeAdvertmentUI.Hide();

            mCurrentEmploySlotIndex = index;
            // Closes the tooltip first, so its preview is destroyed before the menu preview is
            // built.
            EmployeeManagerUI_EmployeeIntro_Out();

            PANEL_EmployeeIntro.gameObject.SetActive(false);
            PANEL_EmployeeMenu.gameObject.SetActive(true);
            Vector3 pos = go.transform.position;
            pos.z = PANEL_EmployeeMenu.cachedTransform.position.z;
            PANEL_EmployeeMenu.cachedTransform.position = pos;


            EmployeeManager.Employee employee = mStore.employeeManager.candidate[index];
            Clerk clerk = employee.clerk;
            mClerkInfo_EmployMenu.CreateInfo(clerk, CLERKINFO_EmployMenu, PANEL_EmployeeMenu.cachedTransform);
            foreach (Transform obj in PANEL_EmployeeMenu.cachedTransform)
            {
                if (obj.name.Contains("智力"))
                {
                    obj.GetComponent<UITTFLabel>().text = clerk.brain + string.Empty;
                }
                else if (obj.name.Contains("亲和"))
                {
                    obj.GetComponent<UITTFLabel>().text = clerk.nice + string.Empty;
                }
                else if (obj.name.Contains("速度"))
                {
                    obj.GetComponent<UITTFLabel>().text = clerk.speed + string.Empty;

                }
                else if (obj.name.Contains("等级"))
                {
                    if (clerk.data.level >= 3)
                    {
                        obj.GetComponent<UITTFLabel>().text = "店長";
                        obj.transform.localEulerAngles = Vector3.zero;
                        obj.transform.localScale = new Vector3(45, 45, 1);
                    }
                    else
                    {
                        obj.GetComponent<UITTFLabel>().text = (clerk.data.level + 1) + string.Empty;
                        obj.transform.localEulerAngles = Vector3.zero;
                        obj.transform.localScale = new Vector3(110, 110, 1);
                    }
                }
                else if (obj.name.Contains("金额"))
                {
                    obj.GetComponent<UITTFLabel>().moneyValue = clerk.money;
                }
                else if (obj.name.Contains("姓名"))
                {
                    obj.GetComponent<UITTFLabel>().text = clerk.data.clerkname + string.Empty;
                }
                else if (obj.name.Contains("职位"))
                {
                    obj.GetComponent<UITTFLabel>().text = "店員";
                }
            }

            // Blocks hovers, slot clicks and advert clicks until OK or Quit clears the flag.
            isPanelMenuActived = true;

            SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
        }
    }

    /// <summary>
    /// Hires the clerk in mCurrentEmploySlotIndex into the post currently shown in
    /// TL_EmployeeMenu_Status, using its STATUS_TYPE entry.
    /// </summary>
    void EmployeeManagerUI_EmployeeEmploy_OK(GameObject go)
    {
        int index = STATUS_TYPE.IndexOf(TL_EmployeeMenu_Status.text);
        mStore.employeeManager.Employ(mCurrentEmploySlotIndex, STATUS_TYPE[index]);



        PANEL_EmployeeMenu.gameObject.SetActive(false);

        mClerkInfo_EmployMenu.Dispose();

        // Slots that are no longer employable get an empty name and the no-employee sprite.
        for (int a = 0; a < 3; a++)
        {
            if (mStore.employeeManager.IsEmployable(a))
            {
                SP_NoEmployeeLogo[a].gameObject.SetActive(false);
            }
            else
            {
                TL_EmployeeName[a].text = string.Empty;
                SP_NoEmployeeLogo[a].gameObject.SetActive(true);
            }
        }
        UpdateClerkViewUI();
        isPanelMenuActived = false;

        SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
    }
    /// <summary>
    /// Closes the employ menu without hiring and releases the shared flag.
    /// </summary>
    void EmployeeManagerUI_EmployeeEmploy_Quit(GameObject go)
    {
        PANEL_EmployeeMenu.gameObject.SetActive(false);
        mClerkInfo_EmployMenu.Dispose();
        isPanelMenuActived = false;
        SoundPlayer.PlaySound(SoundPlayer.SoundType.Cancle_Return);
    }

    /// <summary>
    /// Steps the shown post left or right through STATUS_TYPE, wrapping at the ends. When the post
    /// crosses between ordinary and manager posts, it also swaps the menu preview between the
    /// clerk's two status looks.
    /// </summary>
    void EmployeeManagerUI_EmployeeMenu_StatusArrow(GameObject go)
    {
        int index = STATUS_TYPE.IndexOf(TL_EmployeeMenu_Status.text);
        bool isLeft = false;
        if (go == SP_EmployeeMenu_StatusArrow[0].gameObject)
        {
            isLeft = true;
            index--;
        }
        else
        {
            isLeft = false;
            index++;
        }

        EmployeeManager.Employee employee = mStore.employeeManager.candidate[mCurrentEmploySlotIndex];
        int level = employee.clerk.data.level;
        // Clerks below level 3 cycle only through indexes 0-2. Example: right from index 2 gives
        // 3, which wraps to 0.
        if (level < 3)
        {
            //没有店长职位
            if (index < 0)
            {
                index = 2;
            }
            if (index > 2)
            {
                index = 0;
            }
        }
        else
        {
            //有店长职位
            List<EmployeeManager.Employee> list = mStore.employeeManager.clerks;
            bool isAssistentManagerActived = false;
            bool isManagerActived = false;
            // Records whether any hired clerk already holds "店長" or "副店長", so those posts can be
            // skipped.
            for (int a = 0; a < list.Count; a++)
            {
                if (list[a].clerk.post == "店長")
                {
                    isManagerActived = true;
                }
                if (list[a].clerk.post == "副店長")
                {
                    isAssistentManagerActived = true;
                }
            }

            //[0][1][2][3(副店長)][4(店長)]


            if (index < 0)
            {
                index = 4;
            }
            if (index > 4)
            {
                index = 0;
            }

            // Moving left, a held manager post drops to 3 and a held deputy post then drops to 2.
            // Moving right, a held deputy post jumps to 4 and a held manager post then to 0.
            // Example with both held: right from 2 gives 3, then 4, then 0; left from 0 gives -1,
            // wrapped to 4, then 3, then 2.
            if (isLeft)
            {
                if (index == 4 && isManagerActived)
                {
                    index = 3;
                }
                if (index == 3 && isAssistentManagerActived)
                {
                    index = 2;
                }
            }
            else
            {
                if (index == 3 && isAssistentManagerActived)
                {
                    index = 4;
                }
                if (index == 4 && isManagerActived)
                {
                    index = 0;
                }
            }

            if (index < 0)
            {
                index = 4;
            }
            if (index > 4)
            {
                index = 0;
            }
        }



        string post = STATUS_TYPE[index];
        TL_EmployeeMenu_Status.text = post;


        // The status prefixes "店长" and "店员" are separate strings from the post names in
        // STATUS_TYPE. DisposeInfoClerk runs first because CreateInfo keeps the existing model for
        // the same clerk; disposing forces the preview to rebuild with the edited status. It also
        // disposes the slot previews, which OnUpdate rebuilds on the next frame.
        if (!(post == "副店長" || post == "店長"))
        {
            if (employee.clerk.data.status.StartsWith("店长"))
            {
                // Edits the status on the ClerkFeature that Save returns for this slot.
                ClerkFeature feature = employee.clerk.Save(mCurrentEmploySlotIndex);
                feature.status = feature.status.Replace("店长", "店员");
                DisposeInfoClerk();
                mClerkInfo_EmployMenu.CreateInfo(employee.clerk, CLERKINFO_EmployMenu, PANEL_EmployeeMenu.cachedTransform);
                clerkViewUI.UpdateView();
            }
        }
        else
        {
            if (employee.clerk.data.status.StartsWith("店员"))
            {
                ClerkFeature feature = employee.clerk.Save(mCurrentEmploySlotIndex);
                feature.status = feature.status.Replace("店员", "店长");
                DisposeInfoClerk();
                mClerkInfo_EmployMenu.CreateInfo(employee.clerk, CLERKINFO_EmployMenu, PANEL_EmployeeMenu.cachedTransform);
                clerkViewUI.UpdateView();
            }
        }


        SoundPlayer.PlaySound(SoundPlayer.SoundType.ProductCountChange_PageChange);
    }

    void OnHelperButton(GameObject go)
    {
        SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
        ExplainImageUI.QuickActive(36);
    }

    /// <summary>
    /// Closes an open tooltip, then refreshes the candidate names and the clerk view.
    /// </summary>
    public void ResetEmployeeUI()
    {
        if (PANEL_EmployeeIntro.gameObject.activeSelf)
        {
            EmployeeManagerUI_EmployeeIntro_Out();
        }

        UpdateClerkViewUI();
    }

    /// <summary>
    /// Does nothing before a store is assigned. Otherwise it re-initialises the clerk view, then
    /// writes each candidate's name, or an empty string when the slot or its clerk is missing.
    /// </summary>
    public void UpdateClerkViewUI()
    {
        if (mStore == null)
        {
            return;
        }
        clerkViewUI.Init();
        clerkViewUI.UpdateView();


        for (int a = 0; a < mStore.employeeManager.candidate.Length; a++)
        {
            EmployeeManager.Employee employee = mStore.employeeManager.candidate[a];
            if (employee != null && employee.clerk != null)
            {
                TL_EmployeeName[a].text = mStore.employeeManager.candidate[a].clerk.data.clerkname;
            }
            else
            {
                TL_EmployeeName[a].text = string.Empty;
            }

        }
    }

    /// <summary>
    /// Parses only the final character as a digit, so "Slot2" gives 2 and "Slot12" also gives 2. A
    /// non-digit final character or an empty name logs an error and returns 0.
    /// </summary>
    int GetIndexByName(string name)
    {
        int result = 0;
        try
        {
            result = int.Parse(name[name.Length - 1] + string.Empty);
        }
        catch (Exception)
        {
            Debug.LogError("GetIndexByName Error:" + name);
        }
        return result;
    }

    /// <summary>
    /// Destroys every preview model held by this screen and by clerkViewUI. Each checker is
    /// null-checked because this can run before Active creates them.
    /// </summary>
    public void DisposeInfoClerk()
    {
        if (mClerkInfo_EmployeeViewSlot != null)
        {
            for (int a = 0; a < mClerkInfo_EmployeeViewSlot.Length; a++)
            {
                mClerkInfo_EmployeeViewSlot[a].Dispose();
            }
        }
        if (mClerkInfo_EmployeeViewInfo != null)
        {
            mClerkInfo_EmployeeViewInfo.Dispose();
        }
        if (mClerkInfo_EmployMenu != null)
        {
            mClerkInfo_EmployMenu.Dispose();
        }

        clerkViewUI.DisposeInfoClerk();
    }
}
