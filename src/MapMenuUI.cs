using UnityEngine;
using System;

/// <summary>
/// The in-game map of the eight districts (toolbar button 地图). Clicking a district shows its
/// figures; the player can enter a store they own, which brings it to the foreground while the
/// others keep running in the background, or buy a store that has been opened to them (by the
/// start or by mission rewards, PlayerStoreManager.CanBuyStore) for its price. Buying counts for
/// the store missions and, with all eight owned, the win ending (GameMission.OnBuyStore). The game
/// is paused while the map is open.
/// </summary>
public class MapMenuUI : Activator
{
    /// <summary>
    /// One button per store, in the order of the player's store list (the load order in
    /// RuntimeGame.InitGame).
    /// </summary>
    public UISprite[] SP_StoreButton;
    public UISprite SP_StoreLookTexture;

    public UITTFLabel TL_StoreName;
    public UITTFLabel TL_StoreBuilding;
    public UITTFLabel TL_Population;
    public UITTFLabel TL_ConsumptivePower;
    public UITTFLabel TL_Money;
    public UITTFLabel TL_Condition;

    public UISprite SP_EnterButton;
    public UISprite SP_BuyButton;

    /// <summary>
    /// The district whose figures are shown.
    /// </summary>
    private PlayerStore mSelectStore;

    protected override void Awake()
    {
        base.Awake();
        InActive();
    }

    public override void Active()
    {
        base.Active();
        gameObject.SetActive(true);

        InitMapButton();
        UpdateStoreComment(RuntimeGame.inst.player.store);

        RuntimeGame.inst.gameSpeedUI.PauseGame();
        RuntimeGame.inst.menuUI.ShowMenuLogo(this);
    }

    public override void InActive()
    {
        base.InActive();
        gameObject.SetActive(false);

        RuntimeGame.inst.gameSpeedUI.ResumeGame();
        RuntimeGame.inst.menuUI.HideMenuLogo();
    }

    /// <summary>
    /// Each district button shows its picture, the "-无效" one while the store is not open to the
    /// player, and grey unless the player owns it.
    /// </summary>
    public void InitMapButton()
    {
        var stores = RuntimeGame.inst.player.playerStoreData.storeList;
        for (int i = 0; i < SP_StoreButton.Length; i++)
        {
            if (i < stores.Count)
            {
                StoreFeature data = stores[i].data;
                SP_StoreButton[i].gameObject.SetActive(true);
                if (data.isAvailable)
                {
                    SP_StoreButton[i].spriteName = "八大区域_" + data.ID;
                }
                else
                {
                    SP_StoreButton[i].spriteName = "八大区域_" + data.ID + "-无效";
                }
                SP_StoreButton[i].color = data.isOwn ? Color.white : Color.gray;
                SP_StoreButton[i].MakePixelPerfect();
            }
            else
            {
                SP_StoreButton[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Shows the store's figures and sets the two buttons: enter for an owned store other than the
    /// current one, buy for a store open to the player, not owned, and within the player's money.
    /// </summary>
    public void UpdateStoreComment(PlayerStore store)
    {
        mSelectStore = store;
        if (store == null)
        {
            SetButton(SP_EnterButton, false);
            SetButton(SP_BuyButton, false);
            return;
        }

        StoreFeature data = store.data;
        if (data.isAvailable)
        {
            SP_StoreLookTexture.spriteName = "八大区域_" + data.ID + "-白边";
        }
        else
        {
            SP_StoreLookTexture.spriteName = "八大区域_" + data.ID + "-无效";
        }
        SP_StoreLookTexture.MakePixelPerfect();

        TL_StoreName.text = data.displayName;
        TL_StoreBuilding.text = string.Format("地區建築：<size=22><color=#002073>{0}</color></size>", data.building);
        TL_Population.text = String.Format("附近人口：<size=22><color=#284180>{0:#,##0}</color></size>", data.population);
        TL_ConsumptivePower.text = String.Format("消費能力：<size=22><color=#284180>{0:#,##0}</color></size>", data.consumptivePower);
        TL_Money.text = String.Format("費用：<size=22><color=#284180>${0:#,##0}</color></size>", data.price);
        TL_Condition.text = string.Format("開發條件：\n<size=22><color=#284180>{0}</color></size>", data.condition);

        SetButton(SP_EnterButton, IsCanEnter(store));
        SetButton(SP_BuyButton, IsCanBuy(store));
    }

    private bool IsCanEnter(PlayerStore store)
    {
        return store.data.isOwn && store != RuntimeGame.inst.player.store;
    }

    private bool IsCanBuy(PlayerStore store)
    {
        return store.data.isAvailable && !store.data.isOwn && RuntimeGame.inst.player.money >= store.data.price;
    }

    private void SetButton(UISprite button, bool isEnable)
    {
        button.color = isEnable ? Color.white : Color.gray;
        button.collider.enabled = isEnable;
    }

    private void OnMapButtonClick(GameObject go)
    {
        var stores = RuntimeGame.inst.player.playerStoreData.storeList;
        for (int i = 0; i < SP_StoreButton.Length && i < stores.Count; i++)
        {
            if (go == SP_StoreButton[i].gameObject)
            {
                SoundPlayer.PlaySound(SoundPlayer.SoundType.StoreMenuRotate);
                UpdateStoreComment(stores[i]);
                return;
            }
        }
    }

    private void OnBuyButtonClick(GameObject go)
    {
        PlayerStore store = mSelectStore;
        // The button may still be lit from before the money changed, so the rule is checked again.
        if (store == null || !IsCanBuy(store))
        {
            SoundPlayer.PlaySound(SoundPlayer.SoundType.Wrong);
            return;
        }
        SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
        // Buy charges the price and starts the store in the background.
        store.Buy();
        InitMapButton();
        UpdateStoreComment(store);
        GameMission.OnBuyStore(store);
    }

    private void OnEnterButtonClick(GameObject go)
    {
        PlayerStore store = mSelectStore;
        if (store == null || !IsCanEnter(store))
        {
            return;
        }
        SoundPlayer.PlaySound(SoundPlayer.SoundType.StoreManager);
        // No second click while the mask runs.
        SetButton(SP_EnterButton, false);
        // The switch happens under the black mask: the current store goes to the background and
        // the chosen one comes to the foreground, which makes it the current store.
        RuntimeGame.inst.MaskFadeIn(delegate()
        {
            InActive();
            PlayerStore current = RuntimeGame.inst.player.store;
            if (current != null && current != store)
            {
                current.RunInBackground(true);
            }
            store.RunInBackground(false);
        });
    }

    private void OnQuit(GameObject go)
    {
        SoundPlayer.PlaySound(SoundPlayer.SoundType.Cancle_Return);
        InActive();
    }
}
