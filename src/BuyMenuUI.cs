using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The warehouse (toolbar button 仓库). It lists the products of the player's common storage by
/// class, a page of SP_Product.Length at a time, with how many the current store holds. The chosen
/// product can be bought into the current store's storage, a number at a time, for its bought
/// price at its level (CommonProduct.CalculateBuyMoney), or upgraded one level for money and with
/// enough popularity. The game is paused while the warehouse is open.
/// </summary>
public class BuyMenuUI : Activator
{
    /// <summary>
    /// The class tabs, in the order of PRODUCT_CLASS.
    /// </summary>
    public UISprite[] SP_ProductClass;
    public UISprite[] SP_PageArrow;
    public UITTFLabel TL_Page;

    /// <summary>
    /// One page of products: picture, name and the count in the current store.
    /// </summary>
    public UISprite[] SP_Product;
    public UITTFLabel[] TL_ProductName;
    public UITTFLabel[] TL_ProductCount;

    /// <summary>
    /// The chosen product.
    /// </summary>
    public UITTFLabel TL_Name;
    public UITTFLabel TL_Comment;
    public UITTFLabel TL_Level;
    public UITTFLabel TL_BoughtPrice;
    public UITTFLabel TL_SellingPrice;

    /// <summary>
    /// 0 lowers the number to buy, 1 raises it.
    /// </summary>
    public UISprite[] SP_CountArrow;
    public UITTFLabel TL_BuyCount;
    public UITTFLabel TL_BuyMoney;
    public UISprite SP_BuyButton;

    public UITTFLabel TL_UpgradeMoney;
    public UITTFLabel TL_UpgradeHappy;
    public UISprite SP_UpgradeButton;

    /// <summary>
    /// The number to buy moves by this step, from one step up to maxBuyCount.
    /// </summary>
    public int buyCountStep = 10;
    public int maxBuyCount = 100;

    /// <summary>
    /// The product classes of the tabs, as in CargoPlacementUI (货物类别_1 to 8).
    /// </summary>
    private static readonly string[] PRODUCT_CLASS = { "干貨類", "熟食類", "日用品類", "雜誌類", "冷凍類", "冷藏類", "酒類", "飲品類" };

    private int mClassIndex;
    private int mPage;
    private int mTotalPage;
    private int mBuyCount;
    private List<CommonStorage.CommonProduct> mProducts = new List<CommonStorage.CommonProduct>();
    private CommonStorage.CommonProduct mSelect;

    protected override void Awake()
    {
        base.Awake();
        InActive();
    }

    public override void Active()
    {
        base.Active();
        gameObject.SetActive(true);

        mBuyCount = buyCountStep;
        SelectClass(0);

        RuntimeGame.inst.gameSpeedUI.PauseGame();
        RuntimeGame.inst.menuUI.ShowMenuLogo(this);
    }

    public override void InActive()
    {
        base.InActive();
        gameObject.SetActive(false);
        mSelect = null;

        RuntimeGame.inst.gameSpeedUI.ResumeGame();
        RuntimeGame.inst.menuUI.HideMenuLogo();
    }

    /// <summary>
    /// Lists the class's products from the first page and chooses the first of them.
    /// </summary>
    private void SelectClass(int index)
    {
        mClassIndex = Mathf.Clamp(index, 0, PRODUCT_CLASS.Length - 1);
        string productClass = PRODUCT_CLASS[mClassIndex];
        mProducts = RuntimeGame.inst.player.commonStorage.data.FindAll(o => o.productSetting.productClass == productClass);
        mTotalPage = Mathf.Max(1, Mathf.CeilToInt(mProducts.Count / (float)SP_Product.Length));
        mPage = 1;
        mSelect = mProducts.Count > 0 ? mProducts[0] : null;

        for (int i = 0; i < SP_ProductClass.Length; i++)
        {
            SP_ProductClass[i].spriteName = "货物类别_" + (i + 1) + (i == mClassIndex ? "_Over" : "_Normal");
        }
        UpdateUI();
    }

    private void UpdateUI()
    {
        UpdateProductList();
        UpdateSelect();
    }

    private void UpdateProductList()
    {
        mPage = Mathf.Clamp(mPage, 1, mTotalPage);
        TL_Page.text = mPage + "/" + mTotalPage;

        StoreProductStorage storage = mStore.data.productStorage;
        int start = (mPage - 1) * SP_Product.Length;
        for (int i = 0; i < SP_Product.Length; i++)
        {
            int index = start + i;
            if (index < mProducts.Count)
            {
                CommonStorage.CommonProduct product = mProducts[index];
                StoreProductStorage.BuyProduct bought = storage.FindProduct(product.UID);
                SP_Product[i].gameObject.SetActive(true);
                product.productSetting.SetUISprite(SP_Product[i], product.level);
                // A locked product is shown grey and cannot be bought.
                SP_Product[i].color = product.isBlock ? Color.gray : Color.white;
                TL_ProductName[i].text = product.productSetting.labelName;
                TL_ProductCount[i].text = (bought != null ? bought.count : 0) + string.Empty;
            }
            else
            {
                SP_Product[i].gameObject.SetActive(false);
                TL_ProductName[i].text = string.Empty;
                TL_ProductCount[i].text = string.Empty;
            }
        }
    }

    private void UpdateSelect()
    {
        mBuyCount = Mathf.Clamp(mBuyCount, buyCountStep, maxBuyCount);
        TL_BuyCount.text = mBuyCount + string.Empty;

        if (mSelect == null)
        {
            TL_Name.text = string.Empty;
            TL_Comment.text = string.Empty;
            TL_Level.text = string.Empty;
            TL_BoughtPrice.text = string.Empty;
            TL_SellingPrice.text = string.Empty;
            TL_BuyMoney.text = string.Empty;
            TL_UpgradeMoney.text = string.Empty;
            TL_UpgradeHappy.text = string.Empty;
            SetButton(SP_BuyButton, false);
            SetButton(SP_UpgradeButton, false);
            return;
        }

        ProductSettingData setting = mSelect.productSetting;
        ProductSettingData.LevelData levelData = setting.productLevel[mSelect.level];
        TL_Name.text = setting.labelName;
        TL_Comment.text = string.Format("<color=#676DBA>{0}</color>\n<color=#FE6766>{1}</color>", DecorateSettingData.GetSuitableShelfString(setting), setting.productComment);
        // level is a zero-based index into productLevel, so it is shown plus one.
        TL_Level.text = (mSelect.level + 1) + "/" + setting.maxLevel;
        TL_BoughtPrice.moneyValue = levelData.boughtPrice;
        TL_SellingPrice.moneyValue = levelData.sellingPrice;
        TL_BuyMoney.moneyValue = mSelect.CalculateBuyMoney(mBuyCount);

        if (IsTopLevel(mSelect))
        {
            TL_UpgradeMoney.text = "-";
            TL_UpgradeHappy.text = "-";
        }
        else
        {
            TL_UpgradeMoney.moneyValue = GetUpgradeMoney(mSelect);
            TL_UpgradeHappy.text = GetUpgradeHappy(mSelect) + string.Empty;
        }

        SetButton(SP_BuyButton, IsCanBuy());
        SetButton(SP_UpgradeButton, IsCanUpgrade());
    }

    private void SetButton(UISprite button, bool isEnable)
    {
        button.color = isEnable ? Color.white : Color.gray;
        button.collider.enabled = isEnable;
    }

    private static bool IsTopLevel(CommonStorage.CommonProduct product)
    {
        return product.level >= product.productSetting.maxLevel - 1;
    }

    /// <summary>
    /// What UpgradeLevel charges for the next level: that level's upgradePrice.
    /// </summary>
    private static float GetUpgradeMoney(CommonStorage.CommonProduct product)
    {
        return product.productSetting.productLevel[product.level + 1].upgradePrice;
    }

    /// <summary>
    /// The popularity the next level asks for, from the same row as its price.
    /// </summary>
    private static float GetUpgradeHappy(CommonStorage.CommonProduct product)
    {
        return product.productSetting.productLevel[product.level + 1].upgradeHappy;
    }

    private bool IsCanBuy()
    {
        return mSelect != null
            && !mSelect.isBlock
            && RuntimeGame.inst.player.money >= mSelect.CalculateBuyMoney(mBuyCount);
    }

    private bool IsCanUpgrade()
    {
        return mSelect != null
            && !IsTopLevel(mSelect)
            && RuntimeGame.inst.player.money >= GetUpgradeMoney(mSelect)
            && RuntimeGame.inst.player.happy >= GetUpgradeHappy(mSelect);
    }

    private void OnBuyMenu_ProductClass(GameObject go)
    {
        for (int i = 0; i < SP_ProductClass.Length; i++)
        {
            if (go == SP_ProductClass[i].gameObject)
            {
                SelectClass(i);
                SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
                return;
            }
        }
    }

    private void OnBuyMenu_PageArrow(GameObject go)
    {
        // Arrow 0 goes back and any other forward; UpdateProductList clamps the page.
        if (go == SP_PageArrow[0].gameObject)
        {
            mPage--;
        }
        else
        {
            mPage++;
        }
        UpdateProductList();
        SoundPlayer.PlaySound(SoundPlayer.SoundType.ProductCountChange_PageChange);
    }

    private void OnBuyMenu_Product(GameObject go)
    {
        for (int i = 0; i < SP_Product.Length; i++)
        {
            if (go == SP_Product[i].gameObject)
            {
                int index = (mPage - 1) * SP_Product.Length + i;
                if (index < mProducts.Count)
                {
                    mSelect = mProducts[index];
                    UpdateSelect();
                    SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
                }
                return;
            }
        }
    }

    private void OnBuyMenu_CountArrow(GameObject go)
    {
        // Arrow 0 lowers and any other raises; UpdateSelect clamps the number.
        if (go == SP_CountArrow[0].gameObject)
        {
            mBuyCount -= buyCountStep;
        }
        else
        {
            mBuyCount += buyCountStep;
        }
        UpdateSelect();
        SoundPlayer.PlaySound(SoundPlayer.SoundType.ProductCountChange_PageChange);
    }

    /// <summary>
    /// Pays for the number chosen and adds it to the current store's storage, making its entry on
    /// the first purchase.
    /// </summary>
    private void OnBuyMenu_Buy(GameObject go)
    {
        if (!IsCanBuy())
        {
            SoundPlayer.PlaySound(SoundPlayer.SoundType.Wrong);
            return;
        }
        CommonStorage.CommonProduct product = mSelect;
        StoreProductStorage storage = mStore.data.productStorage;
        StoreProductStorage.BuyProduct bought = storage.FindProduct(product.UID);
        if (bought == null)
        {
            bought = new StoreProductStorage.BuyProduct().Init(product.UID, 0);
            storage.data.Add(bought);
        }
        bought.count += mBuyCount;
        RuntimeGame.inst.player.money -= product.CalculateBuyMoney(mBuyCount);
        GameMission.OnBuyProduct(product);

        UpdateUI();
        SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
    }

    /// <summary>
    /// Raises the chosen product one level; UpgradeLevel charges the money. The level is the
    /// player's, so it holds in every store.
    /// </summary>
    private void OnBuyMenu_Upgrade(GameObject go)
    {
        if (!IsCanUpgrade())
        {
            SoundPlayer.PlaySound(SoundPlayer.SoundType.Wrong);
            return;
        }
        mSelect.UpgradeLevel(mSelect.level + 1);
        GameMission.OnUpgradeProduct();

        UpdateUI();
        SoundPlayer.PlaySound(SoundPlayer.SoundType.Upgrade);
    }

    private void OnQuit(GameObject go)
    {
        InActive();
        SoundPlayer.PlaySound(SoundPlayer.SoundType.Cancle_Return);
    }
}
