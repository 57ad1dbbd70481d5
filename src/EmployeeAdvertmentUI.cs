/*
 * Drives the recruiting-advert side panel of the employee screen. Active fills up to four advert
 * buttons. Clicking an unlocked button copies that advert's row from the "招聘" table into the
 * public fields and shows them in a detail panel, and the OK button applies the advert. mSlotIndex
 * records which button opened the details, and the static EmployeeManagerUI.isPanelMenuActived
 * flag is set and cleared here so this panel and the employ menu are not open together.
 * UpdateAdvert must run before any click, because the click handler reads mAdverts.
 */
using UnityEngine;

public class EmployeeAdvertmentUI : MonoBehaviour
{
    public UISprite[] SP_Button;

    public UITTFLabel TL_AdvertName;

    public UITTFLabel TL_AdvertPrice;

    public UITTFLabel TL_AdvertTime;

    public UITTFLabel TL_AdvertComment;

    public UISprite SP_AdvertOKButton;

    public UITTFLabel SP_AdvertOKButtonName;

    public UIPanel uiPanel;
    public bool isActived;

    public string name;
    public string time;
    public int updateInterval;
    public float[] percentEmplyee;
    public float price;
    public string comment;

    /// <summary>
    /// Index of the button whose details are shown, or -1 when the detail panel is closed;
    /// OnOKButtonClick acts only when it is not -1.
    /// </summary>
    int mSlotIndex;
    /// <summary>
    /// Unlocked advert names in button order, set by UpdateAdvert; button a maps to mAdverts[a].
    /// </summary>
    string[] mAdverts;


    void Awake()
    {
        mSlotIndex = -1;
    }

    /// <summary>
    /// Resets the selection and starts with the detail panel disabled. The fourth advert, "網絡獵頭",
    /// unlocks only once the "電視招聘" mission award has been taken.
    /// </summary>
    public void Active()
    {
        mSlotIndex = -1;

        isActived = true;
        gameObject.SetActive(true);
        uiPanel.enabled = false;

        if (!GameMission.IsGetAwardMission("電視招聘"))
        {
            UpdateAdvert(new string[] { "門口海報", "報紙", "電視" });
        }
        else
        {
            UpdateAdvert(new string[] { "門口海報", "報紙", "電視", "網絡獵頭" });
        }
    }

    public void InActive()
    {
        gameObject.SetActive(false);

        isActived = false;
    }

    public void CompleteAllAdvert()
    {
        UpdateAdvert(new string[] { "門口海報", "報紙", "電視", "網絡獵頭" });
    }
    /// <summary>
    /// Always walks four buttons, so SP_Button needs at least four entries, and names past the
    /// fourth are ignored. Each listed button gets NORMAL, OVER and PRESS sprites built from its
    /// advert name. Buttons past the end of the list lose their click component and show the locked
    /// sprite. Example: with three names, button 3 is locked.
    /// </summary>
    public void UpdateAdvert(params string[] advert)
    {
        mAdverts = advert;
        for (int a = 0; a < 4; a++)
        {
            if (a < mAdverts.Length)
            {
                SP_Button[a].spriteName = "员工管理广告_" + mAdverts[a] + "_NORMAL";
                SP_Button[a].MakePixelPerfect();

                SP_Button[a].GetComponent<UISimplyButton>().enabled = true;
                SP_Button[a].GetComponent<UISimplyButton>().normalName = "员工管理广告_" + mAdverts[a] + "_NORMAL";
                SP_Button[a].GetComponent<UISimplyButton>().hoverName = "员工管理广告_" + mAdverts[a] + "_OVER";
                SP_Button[a].GetComponent<UISimplyButton>().clickName = "员工管理广告_" + mAdverts[a] + "_PRESS";

            }
            else
            {
                SP_Button[a].GetComponent<UISimplyButton>().enabled = false;
                SP_Button[a].spriteName = "员工管理广告_未开启";
                SP_Button[a].MakePixelPerfect();
            }
        }


    }

    /// <summary>
    /// Scans every row of the "招聘" table for a matching "廣告名" and copies that row into the public
    /// fields; the first match wins. If no row matches, only a log line is written and the fields
    /// keep their earlier values.
    /// </summary>
    public void GetUpdateInfomation(string name)
    {
        GlobalData.inst.Goto("招聘");
        for (int rowCount = GlobalData.inst.unit.rowNum, row = 0; row < rowCount; row++)
        {
            string advertName = GlobalData.inst.GetValue(row, "廣告名");
            if (advertName == name)
            {
                this.name = advertName;
                this.updateInterval = GlobalData.inst.GetIntValue(row, "游戏时间");
                this.time = GlobalData.inst.GetValue(row, "時長");
                this.price = GlobalData.inst.GetIntValue(row, "廣告費");
                this.comment = GlobalData.inst.GetValue(row, "廣告文字說明");

                // With the PSY mission flag set, "網絡獵頭" uses fixed odds (9, 40, 25, 25, 1, summing
                // to 100) instead of the table columns. The five slots follow the column order
                // used in the else branch.
                if (name == "網絡獵頭" && RuntimeGame.inst.player.storeMission.isPSYForEmployee)
                {
                    this.percentEmplyee = new float[5];
                    this.percentEmplyee[0] = 9f;
                    this.percentEmplyee[1] = 40f;
                    this.percentEmplyee[2] = 25f;
                    this.percentEmplyee[3] = 25f;
                    this.percentEmplyee[4] = 1f;
                }
                else
                {
                    this.percentEmplyee = new float[5];
                    this.percentEmplyee[0] = GlobalData.inst.GetFloatValue(row, "等级1几率");
                    this.percentEmplyee[1] = GlobalData.inst.GetFloatValue(row, "等级2几率");
                    this.percentEmplyee[2] = GlobalData.inst.GetFloatValue(row, "等级3几率");
                    this.percentEmplyee[3] = GlobalData.inst.GetFloatValue(row, "店長几率");
                    this.percentEmplyee[4] = GlobalData.inst.GetFloatValue(row, "PSY几率");
                }

                return;
            }
        }
        Debug.Log("无法找到配置 " + name);
    }

    void UpdateUI()
    {
        TL_AdvertName.text = this.name;
        TL_AdvertPrice.moneyValue = this.price;
        TL_AdvertTime.text = this.time;
        TL_AdvertComment.text = this.comment;
    }

    public void Hide()
    {
        uiPanel.enabled = false;
    }

    void OnAdvertButtonClick(GameObject go)
    {
        // Clicks are ignored while the full-staff message is playing.
        if (RuntimeGame.inst.employeeManagerUI.employeeFullHelper.isPlaying)
        {
            return;
        }
        if (isActived)
        {
            // When this panel is closed but another menu holds the shared flag, the click is
            // dropped.
            if (uiPanel.enabled == false && EmployeeManagerUI.isPanelMenuActived)
            {
                return;
            }

            for (int a = 0; a < SP_Button.Length; a++)
            {
                if (a < mAdverts.Length)
                {
                    if (go == SP_Button[a].gameObject)
                    {
                        // Clicking a different button opens or switches the details; clicking the
                        // button that is already open closes them.
                        if (mSlotIndex != a)
                        {
                            if (mAdverts[a] == "門口海報")
                            {
                                SoundPlayer.PlaySound(SoundPlayer.SoundType.Advert_Door);
                            }
                            if (mAdverts[a] == "報紙")
                            {
                                SoundPlayer.PlaySound(SoundPlayer.SoundType.Advert_Paper);
                            }
                            if (mAdverts[a] == "電視")
                            {
                                SoundPlayer.PlaySound(SoundPlayer.SoundType.Advert_TV);
                            }
                            if (mAdverts[a] == "網絡獵頭")
                            {
                                SoundPlayer.PlaySound(SoundPlayer.SoundType.Advert_Block);
                            }

                            EmployeeManagerUI.isPanelMenuActived = true;
                            uiPanel.enabled = true;
                            // Moves the whole panel vertically to line up with the clicked button,
                            // keeping its own x and z.
                            Vector3 fixVect = gameObject.transform.position;
                            fixVect.y = go.transform.position.y;
                            gameObject.transform.position = fixVect;
                            GlobalData.inst.Goto("招聘");
                            // The name is read from table row a + 1, so button a maps to row a + 1
                            // of "招聘". GetUpdateInfomation then searches for that name again.
                            GetUpdateInfomation(GlobalData.inst.GetValue(a + 1, "廣告名"));
                            UpdateUI();
                            mSlotIndex = a;
                            SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
                        }
                        else
                        {
                            mSlotIndex = -1;
                            uiPanel.enabled = false;
                            EmployeeManagerUI.isPanelMenuActived = false;
                            SoundPlayer.PlaySound(SoundPlayer.SoundType.Cancle_Return);
                        }
                    }
                }
            }
        }
    }

    void OnOKButtonClick(GameObject go)
    {
        if (mSlotIndex != -1)
        {
            // Reports the advert to the mission system by name. It then refreshes candidates with
            // this advert's odds, takes the fee, and closes the panel.
            GameMission.OnExecuteEmployAdvert(name);
            // The chosen advert's setting (slot + 1) and its odds are loaded only for the
            // immediate candidate refresh below. Setting 0 is loaded again at the end.
            RuntimeGame.inst.player.store.LoadEmploySetting(mSlotIndex + 1);
            RuntimeGame.inst.player.store.data.employeePriority = percentEmplyee;
            RuntimeGame.inst.player.store.UpdateEmployeeListNow();
            RuntimeGame.inst.player.money -= price;
            mSlotIndex = -1;
            uiPanel.enabled = false;
            EmployeeManagerUI.isPanelMenuActived = false;

            SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
            RuntimeGame.inst.player.store.LoadEmploySetting(0);
        }
    }
}
