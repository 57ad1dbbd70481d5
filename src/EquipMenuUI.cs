/*
 * Drives a paused equipment screen where the player pages through employed clerks one at a time,
 * sees the three equipment slots of the shown clerk, and buys items from a shop list shown four
 * per page to fill those slots. Active resets the unequip state, redraws the clerk view, opens
 * shop page 1 and pauses the game; InActive resumes the game and disposes the clerk info view.
 * mPage (1-based clerk page) and mShopEquipPage (1-based shop page) are shared by every redraw.
 * Each buy or unequip calls both UpdateEquipmentUI and UpdateClerkViewUI, so button states and
 * slot sprites match the new equipment. Unequipping is a two-step confirm tracked by mUnEquipSlot,
 * where -1 means no slot is pending.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipMenuUI : Activator
{
    public UISprite[] SP_PageArrow;
    public UISprite SP_Head;
    public UISprite[] SP_EquipSprite;
    public UITTFLabel[] TL_EquipProperty;
    public UITTFLabel TL_UnEquipText;
    public UISprite[] SP_UnEquipButton;
    public UISprite[] SP_ClerkPropertyTooltip;
    public UITTFLabel[] TL_ShopEquipName;
    public UISprite[] SP_ShopEquipSprite;
    public UITTFLabel[] TL_ShopEquipPrice;
    public UISprite[] SP_ShopEquipPage;
    public UISprite[] SP_ShopEquipBG;
    public UISprite[] SP_ShopEquipBuyButton;
    public UITTFLabel[] TL_SP_ShopEquipBuyName;
    public UISprite[] SP_ShopEquipLockBG;
    public UITTFLabel TL_ShopEquipPage;
    public UIPanel PANEL_ShopEquipComment;
    public UITTFLabel TL_ShopEquipComment_Name;
    public UITTFLabel TL_ShopEquipComment_Price;
    public UITTFLabel TL_ShopEquipComment_Level;
    public UITTFLabel TL_ShopEquipComment_Comment;
    public ClerkInfo CLERKINFO_Clerk;

    /// <summary>
    /// Created on the first Active and reused afterwards; InActive and an empty clerk list dispose
    /// it rather than drop it, and OnUpdate animates it on every update.
    /// </summary>
    private ClerkInfoChecker	mClerkInfo_ClerkInfo;
    /// <summary>
    /// 1-based index of the shown clerk; UpdateClerkViewUI clamps it into 1..mTotalPage, so the
    /// arrow handlers may step past either end.
    /// </summary>
    private int				mPage;
    /// <summary>
    /// Equals the clerk count, so with no clerks the clamp in UpdateClerkViewUI yields 0, which the
    /// later bounds checks on mPage reject.
    /// </summary>
    private int				mTotalPage { get { return mStore.employeeManager.clerks.Count; } }
    private List<EmployeeManager.Employee> Clerks { get { return mStore.employeeManager.clerks; } }
    /// <summary>
    /// 1-based shop page; UpdateEquipmentUI clamps it to the page count at four items per page.
    /// </summary>
    private int				mShopEquipPage;
    /// <summary>
    /// Slot 0..2 awaiting unequip confirmation, or -1 when none is pending; while it is set, clicks
    /// on the slot sprites are ignored.
    /// </summary>
    private int				mUnEquipSlot;

    protected override void Awake()
    {
        base.Awake();

        // Starts on the first clerk page, then hides the screen by running the same teardown as a
        // close.
        mPage = 1;
        InActive();
    }

    public override void Active()
    {
        base.Active();

        if (mClerkInfo_ClerkInfo == null)
        {
            mClerkInfo_ClerkInfo = new ClerkInfoChecker();
        }

        // Clears any pending unequip before redrawing; StopUnEquipMenu below resets it again and
        // strips the highlight suffix from the slot sprites.
        mUnEquipSlot = -1;
        gameObject.SetActive(true);
        gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, -200.0f);
        UpdateClerkViewUI();
        // The shop list always reopens at its first page, while the clerk page kept in mPage
        // carries over between openings.
        GotoShopEquipPage(1);
        StopUnEquipMenu();

        for (int i = 0; i < SP_ClerkPropertyTooltip.Length; i++)
        {
            SP_ClerkPropertyTooltip[i].enabled = false;
        }

        // The game stays paused until InActive resumes it.
        RuntimeGame.inst.gameSpeedUI.PauseGame();
        RuntimeGame.inst.menuUI.ShowMenuLogo(this);
    }

    public override void InActive()
    {
        base.InActive();

        PANEL_ShopEquipComment.gameObject.SetActive(false);
        gameObject.SetActive(false);

        for (int i = 0; i < SP_ClerkPropertyTooltip.Length; i++)
        {
            SP_ClerkPropertyTooltip[i].enabled = false;
        }

        RuntimeGame.inst.gameSpeedUI.ResumeGame();
        RuntimeGame.inst.menuUI.HideMenuLogo();

        // The instance is only disposed, not dropped, so the next Active reuses it.
        if (mClerkInfo_ClerkInfo != null) { mClerkInfo_ClerkInfo.Dispose(); }
    }

    private void OnClerkPageArrow(GameObject go)
    {
        // Changing clerk cancels a pending unequip, because mUnEquipSlot refers to the shown
        // clerk's slots.
        if (mUnEquipSlot != -1)
        {
            StopUnEquipMenu();
        }

        // Arrow 0 steps back and any other arrow steps forward; there is no bounds check here
        // because UpdateClerkViewUI clamps mPage.
        if (go == SP_PageArrow[0].gameObject)
        {
            mPage--;
        }
        else
        {
            mPage++;
        }

        UpdateClerkViewUI();
        // The shop is redrawn too, because each buy button's state depends on the shown clerk's
        // empty slots.
        UpdateEquipmentUI();

        SoundPlayer.PlaySound( SoundPlayer.SoundType.SwapClerkPage );
    }

    private void OnQuit(GameObject go)
    {
        InActive();

        SoundPlayer.PlaySound( SoundPlayer.SoundType.Cancle_Return );
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        mClerkInfo_ClerkInfo.UpdateAnimation(false);
    }

    private	void UpdateClerkViewUI()
    {
        // Example: with 3 clerks, stepping forward from page 3 gives 4, which is clamped back to
        // 3; with no clerks it becomes 0, because Mathf.Clamp tests the minimum first.
        mPage = Mathf.Clamp(mPage, 1, mTotalPage);

        if (Clerks.Count > 0)
        {
            EmployeeManager.Employee employee = Clerks[mPage - 1];

            // Rebuilds the clerk's display under the head sprite's transform.
            mClerkInfo_ClerkInfo.CreateInfo( employee.clerk, CLERKINFO_Clerk, SP_Head.cachedTransform);
            transform.Find("文本Panel/姓名").GetComponent<UITTFLabel>().text = employee.clerk.data.clerkname;
            transform.Find("文本Panel/职位").GetComponent<UITTFLabel>().text = employee.clerk.post;
            transform.Find("文本Panel/智力").GetComponent<UITTFLabel>().text = employee.clerk.brain + string.Empty;
            transform.Find("文本Panel/亲和").GetComponent<UITTFLabel>().text = employee.clerk.nice + string.Empty;
            transform.Find("文本Panel/速度").GetComponent<UITTFLabel>().text = employee.clerk.speed + string.Empty;
            transform.Find("文本Panel/页码").GetComponent<UITTFLabel>().text = mPage + "/" + mTotalPage;
           
            // Slots 0..2 are fixed; an empty slot hides both its sprite and its value label.
            for (int i = 0; i < 3; i++)
            {
                ShopEquipment shopEquipment = employee.clerk.GetEuipItem(i);

                if (shopEquipment != null)
                {
                    SP_EquipSprite[i].gameObject.SetActive(true);
                    TL_EquipProperty[i].gameObject.SetActive(true);
                    SP_EquipSprite[i].spriteName = shopEquipment.setting.equipFileName;
                    SP_EquipSprite[i].MakePixelPerfect();
                    TL_EquipProperty[i].text = shopEquipment.setting.equipPropertyValue + string.Empty;
                }
                else
                {
                    SP_EquipSprite[i].gameObject.SetActive(false);
                    TL_EquipProperty[i].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // With no clerks the display is disposed and every label is cleared, so nothing from a
            // previously shown clerk remains.
            mClerkInfo_ClerkInfo.Dispose();
            for (int i = 0; i < 3; i++)
            {
                SP_EquipSprite[i].gameObject.SetActive(false);
                TL_EquipProperty[i].gameObject.SetActive(false);
            }

            transform.Find("文本Panel/姓名").GetComponent<UITTFLabel>().text = string.Empty;
            transform.Find("文本Panel/职位").GetComponent<UITTFLabel>().text = string.Empty;
            transform.Find("文本Panel/智力").GetComponent<UITTFLabel>().text = string.Empty;
            transform.Find("文本Panel/亲和").GetComponent<UITTFLabel>().text = string.Empty;
            transform.Find("文本Panel/速度").GetComponent<UITTFLabel>().text = string.Empty;
            transform.Find("文本Panel/页码").GetComponent<UITTFLabel>().text = string.Empty;
        }
    }

    private void GotoShopEquipPage(int page)
    {
        mShopEquipPage = page;
        UpdateEquipmentUI();
    }

    private void UpdateEquipmentUI()
    {
        // Page count is the item count divided by four and rounded up: 9 items give 3 pages, and
        // page 3 holds only index 8.
        List<ShopEquipment> equipments = RuntimeGame.inst.player.equipShop.data;
        int count = equipments.Count;
        int totalPage = Mathf.CeilToInt((float)count / 4);
        // With an empty list totalPage is 0, so the clamp sets mShopEquipPage to 0; the count
        // check below then hides all four cells.
        mShopEquipPage = Mathf.Clamp(mShopEquipPage, 1, totalPage);
        float money = RuntimeGame.inst.player.money;

        if (count > 0)
        {
            TL_ShopEquipPage.text = mShopEquipPage + "/" + totalPage;

            for (int i = 0; i < 4; i++)
            {
                // Maps cell i on the current page to a list index: page 2, cell 3 gives 7.
                int index = ((mShopEquipPage - 1) * 4) + i;

                if (index < count)
                {
                    TL_ShopEquipName[i].gameObject.SetActive(true);
                    SP_ShopEquipSprite[i].gameObject.SetActive(true);
                    SP_ShopEquipBG[i].gameObject.SetActive(true);
                    TL_ShopEquipPrice[i].gameObject.SetActive(true);
                    SP_ShopEquipBuyButton[i].gameObject.SetActive(true);
                    TL_SP_ShopEquipBuyName[i].gameObject.SetActive(true);
                    // The lock backdrop is shown only when the shop list is empty.
                    SP_ShopEquipLockBG[i].gameObject.SetActive(false);

                    ShopEquipment equipmentItem = equipments[index];
                    TL_ShopEquipName[i].text = equipmentItem.setting.equipName;
                    SP_ShopEquipSprite[i].spriteName = equipmentItem.setting.equipFileName;
                    SP_ShopEquipSprite[i].MakePixelPerfect();
                    TL_ShopEquipPrice[i].moneyValue = equipmentItem.setting.price;

                    // The item's property type picks the clerk slot it fills, 0, 1 or 2 for the
                    // three types; any other type leaves -1.
                    int slot = -1;
                    if (equipmentItem.setting.equipPropertyType == "智力") { slot = 0; }
                    else if (equipmentItem.setting.equipPropertyType == "親和力") { slot = 1; }
                    else if (equipmentItem.setting.equipPropertyType == "速度") { slot = 2; }

                    bool buttonEable = false;
                    // The buy button is enabled only when a clerk is shown, that clerk's slot
                    // for this item is still empty, and the player has the price.
                    if (Clerks.Count > 0 && mPage - 1 >= 0 && mPage - 1 < Clerks.Count)
                    {
                        Clerk currentClerk = Clerks[mPage - 1].clerk;

                        if (currentClerk.GetEuipItem(slot) == null && money >= equipmentItem.setting.price)
                        {
                            buttonEable = true;
                        }
                    }

                    if (buttonEable == false)
                    {
                        // Disabling the collider is what stops clicks; the gray tint only signals
                        // it.
                        SP_ShopEquipBuyButton[i].collider.enabled = false;
                        SP_ShopEquipBuyButton[i].color = Color.gray;
                        TL_SP_ShopEquipBuyName[i].color = Color.gray;
                    }
                    else
                    {
                        SP_ShopEquipBuyButton[i].collider.enabled = true;
                        SP_ShopEquipBuyButton[i].color = Color.white;
                        TL_SP_ShopEquipBuyName[i].color = Color.white;
                    }
                }
                else
                {
                    TL_ShopEquipName[i].gameObject.SetActive(false);
                    SP_ShopEquipSprite[i].gameObject.SetActive(false);
                    SP_ShopEquipBG[i].gameObject.SetActive(false);
                    TL_ShopEquipPrice[i].gameObject.SetActive(false);
                    SP_ShopEquipBuyButton[i].gameObject.SetActive(false);
                    TL_SP_ShopEquipBuyName[i].gameObject.SetActive(false);
                    SP_ShopEquipLockBG[i].gameObject.SetActive(false);
                    // Hidden cells still move their lock backdrop onto the cell's background
                    // position.
                    SP_ShopEquipLockBG[i].cachedTransform.position = SP_ShopEquipBG[i].cachedTransform.position;
                }
            }
        }
        else
        {
            TL_ShopEquipPage.text = string.Empty;

            for (int i = 0; i < 4; i++)
            {
                TL_ShopEquipName[i].gameObject.SetActive(false);
                SP_ShopEquipSprite[i].gameObject.SetActive(false);
                SP_ShopEquipBG[i].gameObject.SetActive(false);
                TL_ShopEquipPrice[i].gameObject.SetActive(false);
                SP_ShopEquipBuyButton[i].gameObject.SetActive(false);
                TL_SP_ShopEquipBuyName[i].gameObject.SetActive(false);
                SP_ShopEquipLockBG[i].gameObject.SetActive(true);
                SP_ShopEquipLockBG[i].cachedTransform.position = SP_ShopEquipBG[i].cachedTransform.position;
            }
        }
    }

    private void UnEquip(int slot)
    {
        // Only one slot can be pending; a call made while one is already set does nothing.
        if (mUnEquipSlot == -1)
        {
            TL_UnEquipText.gameObject.SetActive(true);
            SP_UnEquipButton[0].gameObject.SetActive(true);
            SP_UnEquipButton[1].gameObject.SetActive(true);
            // Appends a suffix to the sprite name to show the highlighted variant; StopUnEquipMenu
            // removes that suffix again.
            SP_EquipSprite[slot].spriteName = SP_EquipSprite[slot].spriteName + "勾边";
            SP_EquipSprite[slot].MakePixelPerfect();
            mUnEquipSlot = slot;
        }
    }

    private void StopUnEquipMenu()
    {
        TL_UnEquipText.gameObject.SetActive(false);
        SP_UnEquipButton[0].gameObject.SetActive(false);
        SP_UnEquipButton[1].gameObject.SetActive(false);
        // Strips the suffix from all three slots, not only the pending one, so calling it with
        // nothing pending leaves the names unchanged.
        for (int i = 0; i < 3; i++)
        {
            string fileName = SP_EquipSprite[i].spriteName;
            fileName = fileName.Replace("勾边", string.Empty);
            SP_EquipSprite[i].spriteName = fileName;
            SP_EquipSprite[i].MakePixelPerfect();
        }

        mUnEquipSlot = -1;

    }

    private void OnEquipMenuPageClick(GameObject go)
    {
        if (go == SP_ShopEquipPage[0].gameObject)
        {
            // The target may be 0 or past the last page; UpdateEquipmentUI clamps it.
            GotoShopEquipPage(mShopEquipPage - 1);
        }
        else
        {
            GotoShopEquipPage(mShopEquipPage + 1);
        }

        SoundPlayer.PlaySound( SoundPlayer.SoundType.ProductCountChange_PageChange );
    }

    private void OnEquipMenuPageOver(GameObject go)
    {
        for (int i = 0; i < SP_ShopEquipSprite.Length; i++)
        {
            UISprite item = SP_ShopEquipSprite[i];

            if (go == item.gameObject)
            {
                // Uses the same cell-to-index mapping as UpdateEquipmentUI, so the tooltip
                // describes the item in the hovered cell.
                int index = ((mShopEquipPage - 1) * 4) + i;
                List<ShopEquipment> equipments = RuntimeGame.inst.player.equipShop.data;

                if (equipments.Count > 0 && index < equipments.Count)
                {
                    // The hover sound plays only when the tooltip opens, not when it moves from
                    // one cell to another.
                    if (PANEL_ShopEquipComment.gameObject.activeSelf == false)
                    {
                        SoundPlayer.PlaySound( SoundPlayer.SoundType.OverTips );
                    }

                    PANEL_ShopEquipComment.gameObject.SetActive(true);
                    Vector3 Position = go.transform.position;
                    // Keeps the panel's own depth while taking the cell's x and y.
                    Position.z = PANEL_ShopEquipComment.cachedTransform.position.z;
                    PANEL_ShopEquipComment.cachedTransform.position = Position;

                    TL_ShopEquipComment_Name.text = equipments[index].setting.equipName;
                    TL_ShopEquipComment_Level.text = equipments[index].setting.equipLevel;
                    TL_ShopEquipComment_Price.moneyValue = equipments[index].setting.price;
                    // The body shows the item's comment, then on a new line its property type
                    // followed by a plus sign and the bonus value.
                    TL_ShopEquipComment_Comment.text = equipments[index].setting.equipComment + "\n" + equipments[index].setting.equipPropertyType + "+" + equipments[index].setting.equipPropertyValue;
                }
            }
        }
    }

    private void OnEquipMenuPageOut(GameObject go)
    {
        PANEL_ShopEquipComment.gameObject.SetActive(false);
    }

    private void OnShopEquipButtonClick(GameObject go)
    {
        int index = -1;

        // Finds which of the four cells was clicked; a click from any other object leaves -1 and
        // returns.
        for (int i = 0; i < SP_ShopEquipBuyButton.Length; i++)
        {
            if (go == SP_ShopEquipBuyButton[i].gameObject)
            {
                index = i;
            }
        }

        if (index == -1) { return; }

        // The clerk page is rechecked because it is 0 when there are no clerks.
        if (mPage >= 1 && mPage <= Clerks.Count)
        {
            EmployeeManager.Employee employee = Clerks[mPage - 1];
            int equipIndex = ((mShopEquipPage - 1) * 4) + index;
            List<ShopEquipment> equipments = RuntimeGame.inst.player.equipShop.data;

            if (equipIndex >= 0 && equipIndex < equipments.Count)
            {
                ShopEquipment equipment = equipments[equipIndex];

                int slot = -1;
                if (equipment.setting.equipPropertyType == "智力") { slot = 0; }
                else if (equipment.setting.equipPropertyType == "親和力") { slot = 1; }
                else if (equipment.setting.equipPropertyType == "速度") { slot = 2; }

                // Repeats the slot and money checks from UpdateEquipmentUI, so a filled slot is
                // never overwritten and an item is never bought short of its price.
                if (employee.clerk.GetEuipItem(slot) == null && RuntimeGame.inst.player.money >= equipment.setting.price)
                {
                    // Money is deducted and the item equipped only when both checks above pass.
                    RuntimeGame.inst.player.money -= equipment.setting.price;
                    employee.clerk.Equip(slot, equipment);
                    // Both views are redrawn: the shop for the lower money and the filled slot,
                    // the clerk view for the new slot sprite.
                    UpdateEquipmentUI();
                    UpdateClerkViewUI();
                    GameMission.OnBuyEquipment(equipment);

                    SoundPlayer.PlaySound( SoundPlayer.SoundType.BuyEquipment );
                }
				else
				{
					Debug.Log(string.Format("Slot {1} 已经装备了同类装备[{0}]", equipment.setting.equipName, slot));
				}
            }
        }
		else
		{
			Debug.Log(string.Format("没有可装备的人员"));
		}
    }

    private void OnEquipSpriteClick(GameObject go)
    {
        // Ignored while a slot is pending, so a confirm always applies to the slot chosen first.
        if (mUnEquipSlot == -1)
        {
            for (int i = 0; i < SP_EquipSprite.Length; i++)
            {
                if (go == SP_EquipSprite[i].gameObject)
                {
                    UnEquip(i);

                    SoundPlayer.PlaySound( SoundPlayer.SoundType.Ok );
                }
            }
        }
    }

    private void OnUnEquipButtonClick(GameObject go)
    {
        // Button 0 confirms the unequip; the other button cancels it.
        if (go == SP_UnEquipButton[0].gameObject)
        {
            if (mPage >= 1 && mPage <= Clerks.Count)
            {
                EmployeeManager.Employee employee = Clerks[mPage - 1];

                // Acts on mUnEquipSlot, which was set when the slot sprite was clicked.
                employee.clerk.UnEquip(mUnEquipSlot);
                UpdateEquipmentUI();
                UpdateClerkViewUI();
                // Runs after the redraw, so it strips the suffix and clears mUnEquipSlot last.
                StopUnEquipMenu();

                SoundPlayer.PlaySound( SoundPlayer.SoundType.Ok );
            }
        }
        else
        {
            StopUnEquipMenu();

            SoundPlayer.PlaySound( SoundPlayer.SoundType.Cancle_Return );
        }
    }

    private void OnClerkPropertyTooltipOver(GameObject go)
    {
        // The tooltip sprite's enabled flag doubles as its shown state, so the sound plays only on
        // the first hover.
        if (go.GetComponent<UISprite>().enabled == false)
        {
            SoundPlayer.PlaySound( SoundPlayer.SoundType.OverTips );
        }

        go.GetComponent<UISprite>().enabled = true;
    }

    private void OnClerkPropertyTooltipOut(GameObject go)
    {
        go.GetComponent<UISprite>().enabled = false;
    }

    private void OnHelperButton(GameObject go)
    {
        SoundPlayer.PlaySound( SoundPlayer.SoundType.Ok );

        ExplainImageUI.QuickActive(28);
    }
}
