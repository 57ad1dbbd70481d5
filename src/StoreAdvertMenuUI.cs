/*
 * Advertisement purchase menu. Awake hides the menu and reads every advert row from the global
 * data sheet into settings. Only one named row starts unlocked; ActiveAdvert unlocks others.
 * Active pauses the game, hides the poster detail and shows page 1. Each page has three slots,
 * with slot i showing row (mPage - 1) * 3 + i, and the redraw, hover and buy handlers all share
 * mPage for that mapping. Buying deducts the price, applies the effect through the store data,
 * reports to missions and redraws the slots.
 */
using System.Collections.Generic;
using System;

using UnityEngine;

public class StoreAdvertMenuUI : Activator
{
    public UISprite SP_AdvertTexture;
    public UITTFLabel TL_AdvertComment;
    public UITTFLabel TL_AdvertTime;
    public UITTFLabel[] TL_AdvertName;
    public UISprite[] SP_AdvertLogo;
    public UITTFLabel[] TL_AdvertPrice;
    public UISprite[] SP_AdvertSlotBG;

    public UITTFLabel[] TL_AdvertButtonName;
    public UISprite[] SP_AdvertButtonBG;

    public UITTFLabel TL_Page;

    /// <summary>
    /// Every advert row in sheet order; slots index straight into it, so this order is the display
    /// order.
    /// </summary>
    List<AdvertSetting> settings;
    int mPage;

    /// <summary>
    /// Last row whose details were shown. Active resets it to -1 so the first hover always plays
    /// the tip sound.
    /// </summary>
    int mCurrentSlotIndex;

    public override void Active()
    {
        base.Active();
        gameObject.SetActive(true);
        SetRootLocal(transform, 0, 0);
        HideAdvertCommentView();
        GotoPage(1);
        RuntimeGame.inst.gameSpeedUI.PauseGame();
        RuntimeGame.inst.menuUI.ShowMenuLogo(this);
        mCurrentSlotIndex = -1;
    }

    public override void InActive()
    {
        base.InActive();
        gameObject.SetActive(false);
        HideRoot(transform);
        RuntimeGame.inst.gameSpeedUI.ResumeGame();
        RuntimeGame.inst.menuUI.HideMenuLogo();
    }

    /// <summary>
    /// Unlocks every row with exactly this name, so duplicates all unlock and an unknown name
    /// changes nothing. The slots are not redrawn here; the change shows at the next
    /// UpdateAdvertView.
    /// </summary>
    public void ActiveAdvert(string name)
    {
        for (int i = 0; i < settings.Count; i++)
        {
            if (settings[i].name == name)
            {
                settings[i].isActive = true;
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // InActive runs before the sheet loads, so the menu starts hidden and RuntimeGame.inst's
        // speed and menu UIs must already exist at Awake.
        InActive();
        LoadSetting();
    }

    void LoadSetting()
    {
        settings = new List<AdvertSetting>();
        // Goto selects the sheet that the following row reads use, and rowNum gives how many rows
        // it has.
        GlobalData.inst.Goto("广告");
        for (int i = 0, length = GlobalData.inst.unit.rowNum; i < length; i++)
        {
            AdvertSetting advert = new AdvertSetting();
            settings.Add(advert);

            advert.name = GlobalData.inst.GetValue(i, "廣告名");
            advert.price = GlobalData.inst.GetIntValue(i, "廣告費");
            advert.effect = GlobalData.inst.GetFloatValue(i, "EFFECT");
            advert.comment = GlobalData.inst.GetValue(i, "廣告文字說明");
            advert.timeString = GlobalData.inst.GetValue(i, "時長");
            advert.time = GlobalData.inst.GetIntValue(i, "TIME");

            // Only the row with exactly this name starts unlocked; every other row waits for
            // ActiveAdvert.
            if (advert.name == "門口 DM")
            {
                advert.isActive = true;
            }
        }
    }

    void UpdateAdvertCommentView(string name, string comment, string time)
    {
        SP_AdvertTexture.gameObject.SetActive(true);
        TL_AdvertComment.gameObject.SetActive(true);
        TL_AdvertTime.gameObject.SetActive(true);

        // The poster sprite is looked up by the advert name after a fixed prefix, so each advert
        // needs a matching atlas sprite.
        SP_AdvertTexture.spriteName = "广告_海报_" + name;
        SP_AdvertTexture.MakePixelPerfect();

        TL_AdvertComment.text = "    " + comment;
        TL_AdvertTime.text = time;
    }
    void HideAdvertCommentView()
    {
        SP_AdvertTexture.gameObject.SetActive(false);
        TL_AdvertComment.gameObject.SetActive(false);
        TL_AdvertTime.gameObject.SetActive(false);
    }

    void GotoPage(int page)
    {
        mPage = page;
        UpdateAdvertView();
    }

    void UpdateAdvertView()
    {
        // Three slots per page. For example, 7 adverts give CeilToInt(2.33) = 3 pages, and page 3
        // shows row 6 plus two empty slots. The clamp keeps page buttons inside 1..pageValue.
        int pageValue = Mathf.CeilToInt(settings.Count / 3f);
        mPage = Mathf.Clamp(mPage, 1, pageValue);
        TL_Page.text = mPage + "/" + pageValue;
        for (int i = 0; i < 3; i++)
        {
            int slotIndex = (mPage - 1) * 3 + i;
            if (slotIndex < settings.Count)
            {
                AdvertSetting advert = settings[slotIndex];
                // Locked rows and slots past the end get the same look: a question mark, no logo
                // or price, and a disabled buy collider, so that button takes no clicks.
                if (advert.isActive)
                {
                    TL_AdvertName[i].color = new Color(0.9f, 0.8f, 0.0f);
                    SP_AdvertLogo[i].gameObject.SetActive(true);
                    TL_AdvertPrice[i].gameObject.SetActive(true);
                    SP_AdvertSlotBG[i].spriteName = "广告_广告选项";
                    SP_AdvertButtonBG[i].spriteName = "广告_投广告按钮";
                    TL_AdvertButtonName[i].gameObject.SetActive(true);

                    TL_AdvertName[i].text = advert.name;
                    SP_AdvertLogo[i].spriteName = "广告_海报_" + advert.name;
                    // The price label shows the value through its moneyValue setter rather than
                    // through text.
                    TL_AdvertPrice[i].moneyValue = advert.price;

                    SP_AdvertButtonBG[i].collider.enabled = true;
                }
                else
                {
                    TL_AdvertName[i].color = Color.white;
                    TL_AdvertName[i].text = "？";
                    SP_AdvertLogo[i].gameObject.SetActive(false);
                    TL_AdvertPrice[i].gameObject.SetActive(false);
                    SP_AdvertSlotBG[i].spriteName = "广告_广告选项-无效";
                    SP_AdvertButtonBG[i].spriteName = "广告_投广告按钮-无效";
                    TL_AdvertButtonName[i].gameObject.SetActive(false);

                    SP_AdvertButtonBG[i].collider.enabled = false;
                }
            }
            else
            {
                TL_AdvertName[i].color = Color.white;
                TL_AdvertName[i].text = "？";
                SP_AdvertLogo[i].gameObject.SetActive(false);
                TL_AdvertPrice[i].gameObject.SetActive(false);
                SP_AdvertSlotBG[i].spriteName = "广告_广告选项-无效";
                SP_AdvertButtonBG[i].spriteName = "广告_投广告按钮-无效";
                TL_AdvertButtonName[i].gameObject.SetActive(false);

                SP_AdvertButtonBG[i].collider.enabled = false;
            }
        }
    }

    void OnQuit(GameObject go)
    {
        InActive();
        SoundPlayer.PlaySound(SoundPlayer.SoundType.Cancle_Return);
    }

    void OnPageButtonClick(GameObject go)
    {
        // A button whose name contains Mirror pages forward and any other pages back.
        // UpdateAdvertView clamps the result, so the first and last pages simply redraw.
        if (go.name.Contains("Mirror"))
            GotoPage(mPage + 1);
        else
            GotoPage(mPage - 1);

        SoundPlayer.PlaySound(SoundPlayer.SoundType.ProductCountChange_PageChange);
    }

    void OnSlotLogoOver(GameObject go)
    {
        for (int i = 0; i < SP_AdvertLogo.Length; i++)
        {
            if (go == SP_AdvertLogo[i].gameObject)
            {
                // Uses the same slot-to-row mapping as UpdateAdvertView. The sound plays only when
                // the hovered row changes, but the details are rewritten on every call.
                int slotIndex = (mPage - 1) * 3 + i;
                if (slotIndex < settings.Count)
                {
                    if (slotIndex != mCurrentSlotIndex)
                    {
                        SoundPlayer.PlaySound(SoundPlayer.SoundType.OverTips);
                    }
                    mCurrentSlotIndex = slotIndex;
                    AdvertSetting advert = settings[slotIndex];
                    UpdateAdvertCommentView(advert.name, advert.comment, advert.timeString);
                }
            }
        }
    }

    void OnSlotLogoOut(GameObject go)
    {
    }

    /// <summary>
    /// Buying, when the player has the price, applies the effect for its duration, deducts the
    /// price, reports the advert to missions, then redraws the slots.
    /// </summary>
    void OnOKButtonClick(GameObject go)
    {
        for (int i = 0; i < SP_AdvertButtonBG.Length; i++)
        {
            if (go == SP_AdvertButtonBG[i].gameObject)
            {
                int slotIndex = (mPage - 1) * 3 + i;
                // Because the check is >=, money can be spent down to exactly zero. For example,
                // money 500 buys an advert priced 500.
                if (slotIndex < settings.Count && RuntimeGame.inst.player.money >= settings[slotIndex].price)
                {
                    AdvertSetting advert = settings[slotIndex];
                    mStore.data.advertEffect.SetEffect(advert.name, advert.effect, advert.time);
                    RuntimeGame.inst.player.money -= advert.price;
                    GameMission.OnExecuteStoreAdvert(advert.name);
                    // Redrawing keeps the current page, since mPage is unchanged.
                    UpdateAdvertView();
                    SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
                }
            }
        }
    }

    void OnHelperButton(GameObject go)
    {
        SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
        // Opens explanation image 47 as this menu's help.
        ExplainImageUI.QuickActive(47);
    }

    /// <summary>
    /// One sheet row. timeString is the duration as shown to the player, and time is the number
    /// passed to SetEffect.
    /// </summary>
    class AdvertSetting
    {
        public bool isActive;
        public string name;
        public int price;
        public string comment;
        public float effect;
        public string timeString;
        public int time;
    }
}
