/// <summary>
/// Shows the current store's clerks three to a page. Each occupied slot gets a ClerkInfoChecker
/// view, a post label and two arrows that step the clerk's post through manager.STATUS_TYPE. Every
/// slot handler takes the slot number from the last character of the clicked object's name and adds
/// (mPage - 1) * 3 to get the index into Clerks. Hovering a slot moves the info panel over it, and
/// leaving moves it off-screen. A click opens the fire panel and sets the shared
/// EmployeeManagerUI.isPanelMenuActived flag; Fire or Cancel clears it, and until then hover and
/// other fire menus are blocked. Init must run before the checker views exist, and before that
/// UpdateView only changes labels and arrows.
/// </summary>
public class EmployeeManager_ClerkViewUI : UnityEngine.MonoBehaviour {
    // Fields
    public EmployeeManagerUI manager;
    /// <summary>
    /// Element 0 is the previous-page arrow; a click on any other arrow pages forward.
    /// </summary>
    public UISprite[] SP_Arrow;
    /// <summary>
    /// Holds two arrows per slot, at slot and 3 + slot, so it needs at least six entries.
    /// </summary>
    public UISprite[] SP_SlotArrow;
    /// <summary>
    /// Per-slot backgrounds whose transforms parent the slot views and place the hover and fire
    /// panels.
    /// </summary>
    public UISprite[] SP_SlotBG;
    public UITTFLabel[] TL_SlotName;
    public UITTFLabel TL_Page;
    /// <summary>
    /// Passed to CreateInfo for the hover panel, the slot views and the fire panel, in that order
    /// of fields.
    /// </summary>
    public ClerkInfo CLERKINFO_ClerkViewInfo;
    public ClerkInfo CLERKINFO_ClerkView;
    public ClerkInfo CLERKINFO_FireMenuView;
    public UIPanel Panel_FireMenu;
    public UIPanel Panel_ClerkSlotMenu;
    /// <summary>
    /// Views for the hover panel, the three visible slots and the fire panel; all are created
    /// together in Init.
    /// </summary>
    private ClerkInfoChecker mClerkInfo_ClerkInfo;
    private ClerkInfoChecker[] mClerkInfo_ClerkView;
    private ClerkInfoChecker mClerkInfo_FireMenu;
    private bool mIsInit;
    /// <summary>
    /// 1-based page number that UpdateView clamps into 1..mTotalPage after each change.
    /// </summary>
    private int mPage;
    private int mTotalPage;
    /// <summary>
    /// Index into Clerks picked when the fire panel opens, and set to -1 on cancel.
    /// </summary>
    private int mFireIndex;
    private bool mIsShowFireMenu;

    // Properties
    private System.Collections.Generic.List<EmployeeManager.Employee> Clerks {
        get {
            // Read anew on each access from the player's current store, so the view keeps no copy
            // of the list.
            return RuntimeGame.inst.player.store.employeeManager.clerks;
        }
    }

    // Methods
    public void Init() {
        // The flag makes repeated calls harmless, so the checkers are created only once.
        if (!mIsInit) {
            mIsInit = true;
            // Panels are made active but parked at y = 10000, off-screen; every hide path in this
            // class moves them back to that spot instead of deactivating them.
            Panel_ClerkSlotMenu.gameObject.SetActive(true);
            Panel_ClerkSlotMenu.cachedTransform.localPosition = new UnityEngine.Vector3(0f, 10000f, Panel_ClerkSlotMenu.cachedTransform.localPosition.z);
            Panel_FireMenu.gameObject.SetActive(true);
            Panel_FireMenu.cachedTransform.localPosition = new UnityEngine.Vector3(0f, 10000f, Panel_FireMenu.cachedTransform.localPosition.z);
            // One checker per visible slot, matching the three-per-page layout.
            mClerkInfo_ClerkView = new ClerkInfoChecker[3];
            for (int i = 0; i < 3; i++) {
                mClerkInfo_ClerkView[i] = new ClerkInfoChecker();
            }
            mClerkInfo_ClerkInfo = new ClerkInfoChecker();
            mClerkInfo_FireMenu = new ClerkInfoChecker();
        }
    }

    public void Dispose() {
        // mClerkInfo_ClerkView serves as the sign that Init ran, since the other two checkers are
        // created with it.
        if (mClerkInfo_ClerkView != null) {
            for (int i = 0; i < 3; i++) {
                mClerkInfo_ClerkView[i].Dispose();
            }
            mClerkInfo_ClerkInfo.Dispose();
            mClerkInfo_FireMenu.Dispose();
        }
    }

    public void Update() {
        if (mClerkInfo_ClerkView != null) {
            for (int i = 0; i < 3; i++) {
                mClerkInfo_ClerkView[i].UpdateAnimation(false);
            }
            mClerkInfo_ClerkInfo.UpdateAnimation(false);
            mClerkInfo_FireMenu.UpdateAnimation(false);
        }
    }

    private void OnStatusArrowClick(UnityEngine.GameObject go) {
        // A name ending in '2' gives slot 2; any name containing a capital L anywhere counts as a
        // left arrow.
        int slot = int.Parse(go.name[go.name.Length - 1] + string.Empty);
        bool isLeft = go.name.Contains("L");
        // Page 2, slot 1 gives index 3 + 1 = 4.
        int pageStart = (mPage - 1) * 3;
        int index = pageStart + slot;
        // Position of the current post in STATUS_TYPE, which is then moved one step left or right.
        int postIndex = manager.STATUS_TYPE.IndexOf(Clerks[index].clerk.post);
        if (isLeft) {
            postIndex--;
        } else {
            postIndex++;
        }
        int level = Clerks[index].clerk.data.level;
        // Below level 3 the post cycles over the first three entries: left from 0 wraps to 2, and
        // right from 2 wraps to 0.
        if (level < 3) {
            if (postIndex < 0) {
                postIndex = 2;
            }
            if (postIndex > 2) {
                postIndex = 0;
            }
        } else {
            // From level 3 all five entries are reachable, but posts held by other clerks are
            // skipped; the scan leaves out this clerk so its own post never blocks it.
            bool hasManager = false;
            bool hasViceManager = false;
            for (int i = 0; i < Clerks.Count; i++) {
                if (i != index) {
                    if (Clerks[i].clerk.post == "店長") {
                        hasManager = true;
                    }
                    if (Clerks[i].clerk.post == "副店長") {
                        hasViceManager = true;
                    }
                }
            }
            if (postIndex < 0) {
                postIndex = 4;
            }
            if (postIndex > 4) {
                postIndex = 0;
            }
            // Index 4 is skipped when another clerk holds "店長", and index 3 when another holds
            // "副店長". Left from 0 wraps to 4, then goes 4→3→2 if both are taken. Right from 2 goes
            // 3→4→0 if both are taken.
            if (isLeft) {
                if (postIndex == 4 && hasManager) {
                    postIndex = 3;
                }
                if (postIndex == 3 && hasViceManager) {
                    postIndex = 2;
                }
            } else {
                if (postIndex == 3 && hasViceManager) {
                    postIndex = 4;
                }
                if (postIndex == 4 && hasManager) {
                    postIndex = 0;
                }
            }
        }
        EmployeeManager.Employee employee = Clerks[index];
        Clerk clerk = employee.clerk;
        string post = manager.STATUS_TYPE[postIndex];
        Clerks[index].clerk.post = post;
        // Leaving "副店長"/"店長" turns a status starting with "店长" into "店员", and entering those posts
        // does the reverse. Only then is the clerk toggled through RunInBackground(true) and then
        // (false), and its slot view rebuilt.
        if (post != "副店長" && post != "店長") {
            if (clerk.data.status.StartsWith("店长")) {
                clerk.data.status = clerk.data.status.Replace("店长", "店员");
                clerk.RunInBackground(true);
                clerk.RunInBackground(false);
                // This disposes every view, including the hover and fire views; only this slot is
                // rebuilt here, and UpdateView below rebuilds the other occupied slots.
                DisposeInfoClerk();
                mClerkInfo_ClerkView[slot].CreateInfo(clerk, CLERKINFO_ClerkView, SP_SlotBG[slot].cachedTransform);
            }
        } else if (employee.clerk.data.status.StartsWith("店员")) {
            clerk.data.status = clerk.data.status.Replace("店员", "店长");
            clerk.RunInBackground(true);
            clerk.RunInBackground(false);
            DisposeInfoClerk();
            mClerkInfo_ClerkView[slot].CreateInfo(clerk, CLERKINFO_ClerkView, SP_SlotBG[slot].cachedTransform);
        }
        // The mission system is told about the post on every click, even when the status prefix
        // stayed the same.
        GameMission.OnSetClerkStatus(Clerks[index].clerk);
        UpdateView();
        SoundPlayer.PlaySound(SoundPlayer.SoundType.ProductCountChange_PageChange);
    }

    private void OnPageArrowClick(UnityEngine.GameObject go) {
        // With fewer than two pages the arrows do nothing.
        if (mTotalPage < 2) {
            return;
        }
        bool isPrevious = go == SP_Arrow[0].gameObject;
        if (isPrevious) {
            // The page may step past either end here; UpdateView clamps it and does not wrap. With
            // 3 pages, "next" on page 3 gives 4, which is clamped back to 3.
            mPage--;
        } else {
            mPage++;
        }
        UpdateView();
        SoundPlayer.PlaySound(SoundPlayer.SoundType.ProductCountChange_PageChange);
    }

    private void OnCleckFire(UnityEngine.GameObject go) {
        // Fires the clerk at the index saved when the panel opened. UpdateView then recounts pages
        // from the shorter list.
        RuntimeGame.inst.player.store.employeeManager.Fire(mFireIndex);
        Panel_FireMenu.cachedTransform.localPosition = new UnityEngine.Vector3(0f, 10000f, Panel_FireMenu.cachedTransform.localPosition.z);
        UpdateView();
        mIsShowFireMenu = false;
        mClerkInfo_FireMenu.Dispose();
        EmployeeManagerUI.isPanelMenuActived = false;
        SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
    }

    private void OnCleckCancle(UnityEngine.GameObject go) {
        // Clears the chosen index, then follows the same hide steps as firing.
        mFireIndex = -1;
        Panel_FireMenu.cachedTransform.localPosition = new UnityEngine.Vector3(0f, 10000f, Panel_FireMenu.cachedTransform.localPosition.z);
        UpdateView();
        mIsShowFireMenu = false;
        mClerkInfo_FireMenu.Dispose();
        EmployeeManagerUI.isPanelMenuActived = false;
        SoundPlayer.PlaySound(SoundPlayer.SoundType.Cancle_Return);
    }

    private void OnStartCleckFireMenu(UnityEngine.GameObject go) {
        // Ignored while any panel menu is open, so only one fire panel exists at a time.
        if (EmployeeManagerUI.isPanelMenuActived) {
            return;
        }
        manager.employeeAdvertmentUI.Hide();
        int slot = int.Parse(go.name[go.name.Length - 1] + string.Empty);
        int pageStart = (mPage - 1) * 3;
        int index = pageStart + slot;
        // Empty slots on the last page fall outside the list and open nothing.
        if (index >= 0 && index < Clerks.Count) {
            mIsShowFireMenu = true;
            mFireIndex = index;
            // Uses the world position, unlike the hover panel, which copies the local one; the
            // panel's own z is kept so its depth does not change.
            UnityEngine.Vector3 position = SP_SlotBG[slot].cachedTransform.position;
            position.z = Panel_FireMenu.cachedTransform.position.z;
            Panel_FireMenu.cachedTransform.position = position;
            Panel_FireMenu.cachedTransform.Find("工资").GetComponent<UITTFLabel>().moneyValue = Clerks[index].clerk.money;
            Panel_FireMenu.cachedTransform.Find("姓名").GetComponent<UITTFLabel>().text = Clerks[index].clerk.data.clerkname + string.Empty;
            Clerk clerk = Clerks[index].clerk;
            UnityEngine.Transform levelLabel = Panel_FireMenu.cachedTransform.Find("等级");
            mClerkInfo_FireMenu.CreateInfo(clerk, CLERKINFO_FireMenuView, Panel_FireMenu.cachedTransform);
            // At level 3 or above the label reads "店長" at scale 45. Otherwise it shows level + 1
            // at scale 110, so level 0 reads "1".
            if (clerk.data.level >= 3) {
                levelLabel.GetComponent<UITTFLabel>().text = "店長";
                levelLabel.localEulerAngles = UnityEngine.Vector3.zero;
                levelLabel.localScale = new UnityEngine.Vector3(45f, 45f, 1f);
            } else {
                levelLabel.GetComponent<UITTFLabel>().text = (clerk.data.level + 1) + string.Empty;
                levelLabel.localEulerAngles = UnityEngine.Vector3.zero;
                levelLabel.localScale = new UnityEngine.Vector3(110f, 110f, 1f);
            }
            Panel_FireMenu.cachedTransform.Find("职位").GetComponent<UITTFLabel>().text = Clerks[index].clerk.post + string.Empty;
            Panel_FireMenu.cachedTransform.Find("智力").GetComponent<UITTFLabel>().text = Clerks[index].clerk.brain + string.Empty;
            Panel_FireMenu.cachedTransform.Find("亲和").GetComponent<UITTFLabel>().text = Clerks[index].clerk.nice + string.Empty;
            Panel_FireMenu.cachedTransform.Find("速度").GetComponent<UITTFLabel>().text = Clerks[index].clerk.speed + string.Empty;
            // Blocks hover and further fire menus until Fire or Cancel clears the flag.
            EmployeeManagerUI.isPanelMenuActived = true;
        }
    }

    public void OnClerkSlotOver(UnityEngine.GameObject go) {
        // Hover is ignored while employeeFullHelper is playing, while any panel menu is open, or
        // while the fire panel is showing.
        if (manager.employeeFullHelper.isPlaying) {
            return;
        }
        if (EmployeeManagerUI.isPanelMenuActived) {
            return;
        }
        if (mIsShowFireMenu) {
            return;
        }
        int slot = int.Parse(go.name[go.name.Length - 1] + string.Empty);
        int pageStart = (mPage - 1) * 3;
        int index = pageStart + slot;
        if (index >= 0 && index < Clerks.Count) {
            UnityEngine.Vector3 position = SP_SlotBG[slot].cachedTransform.localPosition;
            position.z = Panel_ClerkSlotMenu.cachedTransform.localPosition.z;
            Panel_ClerkSlotMenu.cachedTransform.localPosition = position;
            Panel_ClerkSlotMenu.cachedTransform.Find("工资").GetComponent<UITTFLabel>().moneyValue = Clerks[index].clerk.money;
            Panel_ClerkSlotMenu.cachedTransform.Find("姓名").GetComponent<UITTFLabel>().text = Clerks[index].clerk.data.clerkname + string.Empty;
            Clerk clerk = Clerks[index].clerk;
            UnityEngine.Transform levelLabel = Panel_ClerkSlotMenu.cachedTransform.Find("等级");
            // The hover sound plays only when the hover view is not already active.
            if (!mClerkInfo_ClerkInfo.isActive) {
                SoundPlayer.PlaySound(SoundPlayer.SoundType.OverTips);
            }
            mClerkInfo_ClerkInfo.CreateInfo(clerk, CLERKINFO_ClerkViewInfo, Panel_ClerkSlotMenu.cachedTransform);
            if (clerk.data.level >= 3) {
                levelLabel.GetComponent<UITTFLabel>().text = "店長";
                levelLabel.localEulerAngles = UnityEngine.Vector3.zero;
                levelLabel.localScale = new UnityEngine.Vector3(45f, 45f, 1f);
            } else {
                levelLabel.GetComponent<UITTFLabel>().text = (clerk.data.level + 1) + string.Empty;
                levelLabel.localEulerAngles = UnityEngine.Vector3.zero;
                levelLabel.localScale = new UnityEngine.Vector3(110f, 110f, 1f);
            }
            Panel_ClerkSlotMenu.cachedTransform.Find("智力").GetComponent<UITTFLabel>().text = Clerks[index].clerk.brain + string.Empty;
            Panel_ClerkSlotMenu.cachedTransform.Find("亲和").GetComponent<UITTFLabel>().text = Clerks[index].clerk.nice + string.Empty;
            Panel_ClerkSlotMenu.cachedTransform.Find("速度").GetComponent<UITTFLabel>().text = Clerks[index].clerk.speed + string.Empty;
        }
    }

    public void OnClerkSlotOut(UnityEngine.GameObject go) {
        // While the fire panel is open the hover state is left as it is.
        if (mIsShowFireMenu) {
            return;
        }
        int slot = int.Parse(go.name[go.name.Length - 1] + string.Empty);
        int pageStart = (mPage - 1) * 3;
        int index = pageStart + slot;
        // The panel is moved away only for an occupied slot, but the hover view is disposed either
        // way.
        if (index >= 0 && index < Clerks.Count) {
            Panel_ClerkSlotMenu.cachedTransform.localPosition = new UnityEngine.Vector3(0f, 10000f, Panel_ClerkSlotMenu.cachedTransform.localPosition.z);
        }
        mClerkInfo_ClerkInfo.Dispose();
    }

    public void UpdateView() {
        // Seven clerks give CeilToInt(7 / 3f) = 3 pages. Page 3 starts at index 6, so only slot 0
        // is filled and slots 1 and 2 are hidden.
        mTotalPage = UnityEngine.Mathf.CeilToInt(Clerks.Count / 3f);
        mPage = UnityEngine.Mathf.Clamp(mPage, 1, mTotalPage);
        int pageStart = (mPage - 1) * 3;
        if (Clerks.Count > 0) {
            for (int slot = 0; slot < 3; slot++) {
                int index = pageStart + slot;
                if (index < Clerks.Count) {
                    TL_SlotName[slot].enabled = true;
                    TL_SlotName[slot].text = Clerks[index].clerk.post;
                    SP_SlotArrow[slot].gameObject.SetActive(true);
                    SP_SlotArrow[3 + slot].gameObject.SetActive(true);
                    // Before Init the checkers do not exist, so only the labels and arrows change.
                    if (mClerkInfo_ClerkView != null) {
                        mClerkInfo_ClerkView[slot].CreateInfo(Clerks[index].clerk, CLERKINFO_ClerkView, SP_SlotBG[slot].cachedTransform);
                    }
                } else {
                    TL_SlotName[slot].enabled = false;
                    SP_SlotArrow[slot].gameObject.SetActive(false);
                    SP_SlotArrow[3 + slot].gameObject.SetActive(false);
                    if (mClerkInfo_ClerkView != null) {
                        mClerkInfo_ClerkView[slot].Dispose();
                    }
                }
            }
            // Shown as current over total, e.g. "2/3"; the text is cleared when there are no
            // clerks.
            TL_Page.text = mPage + "/" + mTotalPage;
        } else {
            for (int slot = 0; slot < 3; slot++) {
                TL_SlotName[slot].enabled = false;
                SP_SlotArrow[slot].gameObject.SetActive(false);
                SP_SlotArrow[3 + slot].gameObject.SetActive(false);
                if (mClerkInfo_ClerkView != null) {
                    mClerkInfo_ClerkView[slot].Dispose();
                }
            }
            TL_Page.text = string.Empty;
        }
    }

    public void DisposeInfoClerk() {
        // Each null check lets this run before Init; the loop uses the array length, not a fixed
        // 3.
        if (mClerkInfo_ClerkInfo != null) {
            mClerkInfo_ClerkInfo.Dispose();
        }
        if (mClerkInfo_ClerkView != null) {
            for (int i = 0; i < mClerkInfo_ClerkView.Length; i++) {
                mClerkInfo_ClerkView[i].Dispose();
            }
        }
        if (mClerkInfo_FireMenu != null) {
            mClerkInfo_FireMenu.Dispose();
        }
    }
}
