using System.Linq;
using UnityEngine;
using Xunit;

// The staff screens from the toolbar: hiring (EmployeeManagerUI), recruitment adverts
// (EmployeeAdvertmentUI), the staff list (EmployeeManager_ClerkViewUI), the equipment shop (EquipMenuUI).
public class StaffTests
{
    // J13: a candidate hired from the 员工 screen as 收銀員 joins the staff list.
    [Fact]
    public void HiresACandidateAsCashierIntoTheStaffList()
    {
        RuntimeGame game = Play.Game();
        EmployeeManager staff = game.player.store.employeeManager;
        EmployeeManagerUI ui = game.employeeManagerUI;
        float money = game.player.money;
        Play.Press("员工");
        Clerk clerk = staff.candidate[1].clerk;
        Assert.Equal(clerk.data.clerkname, ui.TL_EmployeeName[1].text);
        Assert.All(ui.SP_Employee_Slot, slot => Assert.NotNull(slot.GetComponentInChildren<ClerkInfo>()));

        Play.Press("员工_应征_1");
        Transform menu = ui.PANEL_EmployeeMenu.transform;
        Assert.True(menu.gameObject.activeSelf);
        Assert.Equal(clerk.data.clerkname, menu.Find("姓名").GetComponent<UITTFLabel>().text);
        Assert.Equal(string.Format("{0:#,##0}", clerk.money), menu.Find("金额").GetComponent<UITTFLabel>().text);
        Assert.Equal("店員", ui.TL_EmployeeMenu_Status.text);
        Play.Press("聘用_左箭头");
        Assert.Equal("收銀員", ui.TL_EmployeeMenu_Status.text);
        Play.Press("聘用_勾");

        Assert.Single(staff.clerks);
        Assert.Same(clerk, staff.clerks[0].clerk);
        Assert.Equal("收銀員", clerk.post);
        Assert.Null(staff.candidate[1]);
        Assert.Equal(string.Empty, ui.TL_EmployeeName[1].text);
        Assert.True(ui.SP_NoEmployeeLogo[1].gameObject.activeSelf);
        Assert.Equal("收銀員", ui.clerkViewUI.TL_SlotName[0].text);
        Assert.Equal(money, game.player.money);

        // A clerk the creator builds whole waits off screen until it is placed.
        Clerk spare = CharacterCreator.IN.NewClerk(game.player.store, "店员_0", true);
        Assert.Equal(-1000f, spare.cacheTransform.position.y);
    }

    // J13: an advert is paid for and draws three new candidates.
    [Fact]
    public void RecruitmentAdvertChargesItsFeeAndDrawsNewCandidates()
    {
        RuntimeGame game = Play.Game();
        EmployeeManager staff = game.player.store.employeeManager;
        EmployeeAdvertmentUI advert = game.employeeManagerUI.employeeAdvertmentUI;
        float money = game.player.money;
        Play.Press("员工");
        Clerk[] before = Candidates(staff);

        Play.Press("招聘广告_按钮_1");
        Assert.True(advert.uiPanel.enabled);
        Assert.Equal("報紙", advert.TL_AdvertName.text);
        Assert.Equal("5,000", advert.TL_AdvertPrice.text);
        Play.Press("招聘广告_确定");

        Assert.Equal(money - 5000f, game.player.money);
        Assert.False(advert.uiPanel.enabled);
        Assert.False(EmployeeManagerUI.isPanelMenuActived);
        Clerk[] after = Candidates(staff);
        for (int i = 0; i < 3; i++)
        {
            Assert.NotNull(after[i]);
            Assert.DoesNotContain(after[i], before);
            Assert.Equal(after[i].data.clerkname, game.employeeManagerUI.TL_EmployeeName[i].text);
        }
        // The natural draw (sheet row 0) is back for the next timed refresh.
        Assert.Equal(new float[] { 60f, 30f, 10f, 0f, 0f }, game.player.store.data.employeePriority);

        // The same advert clicked twice closes its panel; OK then charges nothing.
        Play.Press("招聘广告_按钮_2");
        Play.Press("招聘广告_按钮_2");
        Assert.False(advert.uiPanel.enabled);
        Play.Press("招聘广告_确定");
        Assert.Equal(money - 5000f, game.player.money);

        // The advert's settings are found by its name on any row of the sheet.
        EmployeeAdvertisement settings = new EmployeeAdvertisement();
        settings.GetUpdateInfomation("報紙");
        Assert.Equal("報紙", settings.name);
        Assert.Equal(5000f, settings.price);
    }

    // Each advert draws with its own sheet row's odds; with the 江南大叔 award the 網絡獵頭 advert
    // uses its own odds (9, 40, 25, 25, 1) instead.
    [Fact]
    public void AdvertsDrawCandidatesWithTheirOdds()
    {
        RuntimeGame game = Play.Game();
        EmployeeManager staff = game.player.store.employeeManager;
        game.player.money = 1e9f;
        Play.Press("员工");
        int[] poster = DrawLevels(game, "招聘广告_按钮_0", 30);
        Assert.Equal(0, poster[3]);

        game.employeeManagerUI.employeeAdvertmentUI.CompleteAllAdvert();
        game.player.storeMission.isPSYForEmployee = true;
        int[] hunter = DrawLevels(game, "招聘广告_按钮_3", 300);
        // Levels 1 and 3 (with PSY): 66 in 100 with the award's odds, 50 with the sheet's.
        float share = (hunter[1] + hunter[3]) / 900f;
        Assert.InRange(share, 0.58f, 0.74f);
    }

    // Hiring is refused, with the bubble over the slot, at the staff limit or with money below zero.
    [Fact]
    public void HiringIsRefusedAtTheStaffLimitOrInDebt()
    {
        RuntimeGame game = Play.Game();
        EmployeeManager staff = game.player.store.employeeManager;
        EmployeeManagerUI ui = game.employeeManagerUI;
        Play.Press("员工");
        for (int i = 0; i < 3; i++)
        {
            Play.Press("员工_应征_" + i);
            Play.Press("聘用_勾");
        }
        Assert.Equal(3, staff.clerks.Count);
        Play.Press("招聘广告_按钮_0");
        Play.Press("招聘广告_确定");

        Play.Press("员工_应征_0");
        Assert.True(ui.employeeFullHelper.isPlaying);
        Assert.True(ui.employeeFullHelper.root.activeSelf);
        Assert.Equal("已到達選定人數的上限，\n     不能再選定。", ui.employeeFullHelper.TL_Message.text);
        Assert.False(ui.PANEL_EmployeeMenu.gameObject.activeSelf);
        Assert.Equal(3, staff.clerks.Count);
        Play.Seconds(2.1f);
        Assert.False(ui.employeeFullHelper.root.activeSelf);

        game.player.storeMission.clerkLimit = 6;
        game.player.money = -1f;
        Play.Press("员工_应征_0");
        Assert.Equal("   資金嚴重虧損，\n沒有員工肯前來工作！", ui.employeeFullHelper.TL_Message.text);
        Assert.False(ui.PANEL_EmployeeMenu.gameObject.activeSelf);
        Assert.Equal(3, staff.clerks.Count);
    }

    // J14: the staff list changes a clerk's post with its arrows and fires one.
    [Fact]
    public void StaffListChangesAPostAndFiresAClerk()
    {
        RuntimeGame game = Play.Game();
        EmployeeManager staff = game.player.store.employeeManager;
        EmployeeManager_ClerkViewUI view = game.employeeManagerUI.clerkViewUI;
        staff.Employ(0, "店員");
        staff.Employ(1, "店員");
        Clerk first = staff.clerks[0].clerk;
        Clerk second = staff.clerks[1].clerk;
        Play.Press("员工");
        Assert.Equal("1/1", view.TL_Page.text);

        Play.Press("员工列表_职位箭头_R_0");
        Assert.Equal("清潔員", first.post);
        Assert.Equal("清潔員", view.TL_SlotName[0].text);
        Play.Press("员工列表_职位箭头_R_0");
        Assert.Equal("收銀員", first.post);

        Play.Press("员工列表_栏_1");
        Transform fire = view.Panel_FireMenu.transform;
        Assert.Equal(second.data.clerkname, fire.Find("姓名").GetComponent<UITTFLabel>().text);
        Assert.True(EmployeeManagerUI.isPanelMenuActived);
        Play.Press("解雇_勾");

        Assert.Single(staff.clerks);
        Assert.Same(first, staff.clerks[0].clerk);
        Assert.Contains(staff.firedClerk, e => e.clerk == second);
        Assert.False(view.TL_SlotName[1].enabled);
        Assert.False(view.SP_SlotArrow[1].gameObject.activeSelf);
        Assert.False(EmployeeManagerUI.isPanelMenuActived);
        Assert.Equal(10000f, fire.localPosition.y);
    }

    // A click on an empty slot opens no fire menu, and the hover info still follows the clerks.
    [Fact]
    public void FireClickOnAnEmptySlotLeavesTheListUsable()
    {
        RuntimeGame game = Play.Game();
        EmployeeManager staff = game.player.store.employeeManager;
        EmployeeManager_ClerkViewUI view = game.employeeManagerUI.clerkViewUI;
        staff.Employ(0, "店員");
        Play.Press("员工");

        Play.Press("员工列表_栏_2");
        Assert.False(EmployeeManagerUI.isPanelMenuActived);

        PlayerHost.FindActive("员工列表_栏_0").SendMessage("OnHover", true);
        Transform info = view.Panel_ClerkSlotMenu.transform;
        Assert.Equal(view.SP_SlotBG[0].transform.localPosition.x, info.localPosition.x);
        Assert.Equal(staff.clerks[0].clerk.data.clerkname, info.Find("姓名").GetComponent<UITTFLabel>().text);
    }

    // J15: an item bought for a clerk is equipped, adds to the stat, and comes off again.
    [Fact]
    public void EquipmentShopBuysEquipsAndRemovesAnItem()
    {
        RuntimeGame game = Play.Game();
        EmployeeManager staff = game.player.store.employeeManager;
        EquipMenuUI ui = game.equipMenuUI;
        staff.Employ(0, "店員");
        Clerk clerk = staff.clerks[0].clerk;
        int brain = clerk.brain;
        float money = game.player.money;
        Play.Press("装备");
        Assert.Equal("棒球帽", ui.TL_ShopEquipName[0].text);
        Assert.Equal(clerk.data.clerkname, Text(ui, "文本Panel/姓名"));

        Play.Press("装备_购买_0");
        Assert.Equal(money - 1000f, game.player.money);
        Assert.Equal(brain + 1, clerk.brain);
        Assert.Equal((brain + 1).ToString(), Text(ui, "文本Panel/智力"));
        Assert.True(ui.SP_EquipSprite[0].gameObject.activeSelf);
        Assert.Equal("1", ui.TL_EquipProperty[0].text);
        Assert.False(ui.SP_ShopEquipBuyButton[0].collider.enabled);
        Assert.True(ui.SP_ShopEquipBuyButton[1].collider.enabled);

        Play.Press("装备_已装备_0");
        Assert.True(ui.TL_UnEquipText.gameObject.activeSelf);
        Play.Press("装备_卸下_勾");
        Assert.Null(clerk.GetEuipItem(0));
        Assert.Equal(brain, clerk.brain);
        Assert.Equal(brain.ToString(), Text(ui, "文本Panel/智力"));
        Assert.False(ui.SP_EquipSprite[0].gameObject.activeSelf);
        Assert.False(ui.TL_UnEquipText.gameObject.activeSelf);
        Assert.True(ui.SP_ShopEquipBuyButton[0].collider.enabled);
        Assert.Equal(money - 1000f, game.player.money);
    }

    // The shop sells to the clerk on show: none without staff, the paged one with two.
    [Fact]
    public void EquipmentGoesToTheClerkOnShow()
    {
        RuntimeGame game = Play.Game();
        EmployeeManager staff = game.player.store.employeeManager;
        EquipMenuUI ui = game.equipMenuUI;
        float money = game.player.money;
        Play.Press("装备");
        Assert.False(ui.SP_ShopEquipBuyButton[2].collider.enabled);
        Play.Press("装备_购买_2");
        Assert.Equal(money, game.player.money);
        Play.Press("装备_叉");

        staff.Employ(0, "店員");
        staff.Employ(1, "店員");
        Play.Press("装备");
        Play.Press("装备_人物切换箭头_右");
        Assert.Equal(staff.clerks[1].clerk.data.clerkname, Text(ui, "文本Panel/姓名"));
        Assert.Equal("2/2", Text(ui, "文本Panel/页码"));
        Play.Press("装备_购买_2");
        Assert.NotNull(staff.clerks[1].clerk.GetEuipItem(2));
        Assert.Null(staff.clerks[0].clerk.GetEuipItem(2));
        Assert.Equal(money - 1000f, game.player.money);

        // Short of the price, the button is off and a click buys nothing.
        Play.Press("装备_叉");
        game.player.money = 999f;
        Play.Press("装备");
        Assert.False(ui.SP_ShopEquipBuyButton[0].collider.enabled);
        Play.Press("装备_购买_0");
        Assert.Equal(999f, game.player.money);
    }

    static Clerk[] Candidates(EmployeeManager staff)
    {
        return staff.candidate.Select(e => e != null ? e.clerk : null).ToArray();
    }

    // Runs that advert the given times and counts the candidates drawn at each level.
    static int[] DrawLevels(RuntimeGame game, string button, int times)
    {
        int[] levels = new int[4];
        for (int n = 0; n < times; n++)
        {
            Play.Press(button);
            Play.Press("招聘广告_确定");
            foreach (Clerk clerk in Candidates(game.player.store.employeeManager))
            {
                levels[clerk.data.level]++;
            }
        }
        return levels;
    }

    static string Text(EquipMenuUI ui, string path)
    {
        return ui.transform.Find(path).GetComponent<UITTFLabel>().text;
    }
}
