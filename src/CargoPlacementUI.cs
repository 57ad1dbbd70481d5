/*
 * Runs the modal screen for stocking one shelf. The upper row pages through the current store's
 * storage, filtered by product class, five per page. The lower row pages through the shelf's
 * product-type slots, three per page. Active pauses the game, snapshots the shelf's entries and
 * their numbers, and fills both rows; clicks then move products between storage and the shelf,
 * keeping each product's storage count and the shelf entry's number in step. The confirm button
 * keeps the edits, while the other tool button returns everything to storage and rebuilds the
 * snapshot. OnUpdate redraws the shelf row every frame, which also recomputes the shelf's
 * Empty/Half/Full state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class CargoPlacementUI : Activator
{
    /// <summary>
    /// Set by the constructor, so IN returns the most recently constructed instance; the getter
    /// does no lookup of its own.
    /// </summary>
    private static CargoPlacementUI mIn;
    public bool isActive = false;
    public UIPanel panel;
    [NonSerialized]
    public StoreWidgetManager.Widget targetWidget;
    /// <summary>
    /// Invoked by InActive after the target and snapshot are released and before the game resumes.
    /// </summary>
    public Action onInActive;

    /// <summary>
    /// Slot i of the storage row shows mStorageProducts[(page-1)*5+i], for i from 0 to 4.
    /// </summary>
    public UISprite[] SP_DepotUnit;
    public UISprite[] SP_DepotUnitBG;
    public UITTFLabel TL_StorageProductPage;
    public UITTFLabel TL_StorageProductTotalPage;
    /// <summary>
    /// One-based page of the storage row, clamped in UpdateStorageProductUI; the total is
    /// ceil(count/5), set in GetAllProduct.
    /// </summary>
    int mStorageProductPage = 0;
    int mStorageProductTotalPage = 0;
    public UISprite[] SP_ProductSlot;
    public UISprite[] SP_ProductSlotBG;
    /// <summary>
    /// Three labels per shelf slot: for slot i, index i*3 holds the placed number, i*3+1 the
    /// per-type limit, and i*3+2 is only shown or hidden together with them.
    /// </summary>
    public UITTFLabel[] TL_ProductCount;
    public UISprite[] SP_ProductCountBG;
    public UITTFLabel TL_ShlefProductClassCount;
    public UITTFLabel TL_ProductPageNumber;
    /// <summary>
    /// One-based page of the shelf row; its total is ceil(productTypeLimit/3), recomputed on every
    /// redraw.
    /// </summary>
    int mProductPage = 0;
    int mProductTotalPage = 0;

    public UIPanel Panel_Comment;
    public UITTFLabel Label_ShelfComment;
    public UITTFLabel Label_CommentName;
    public UITTFLabel Label_Money;
    public UITTFLabel Label_Level;
    public UITTFLabel Label_Comment;
    /// <summary>
    /// Stays true from a hover until OnCargoPlacementUI_OnDepotObjectOut, so the hover sound plays
    /// only when a hover starts after an out.
    /// </summary>
    bool mIsShowComment = false;
    /// <summary>
    /// 保存的数据
    /// </summary>
    ProductSaveData mSaveData = null;
    /// <summary>
    /// Snapshot for the cancel path. The entries are the same objects that stay on the shelf, so
    /// their numbers are kept in a separate list, index for index.
    /// </summary>
    private class ProductSaveData {
        public List<int> number;
        public List<WidgetShelf.ShelfProduct> units;
    }

    /// <summary>
    /// Storage products of the selected class, in storage order; rebuilt by GetAllProduct and
    /// indexed by page offset plus slot.
    /// </summary>
    List<StoreProductStorage.BuyProduct> mStorageProducts = new List<StoreProductStorage.BuyProduct>();

    public CargoPlacementUI()
    {
        mIn = this;
    }

    public static CargoPlacementUI IN
    {
        get
        { 
            return mIn;
        }
    }

    /// <summary>
    /// Starts hidden; targetWidget and mSaveData are still null here, so InActive skips both the
    /// tint reset and the snapshot clear.
    /// </summary>
    protected override void Awake()
    {
        InActive();
    }

    public override void Active()
    {
        base.Active();
        // Pauses the game while the screen is open; InActive resumes it.
        RuntimeGame.inst.gameSpeedUI.PauseGame();
        RuntimeGame.inst.menuUI.ShowMenuLogo(this);
        isActive = true;
        panel.gameObject.SetActive(true);
        panel.GetComponent<UIAnchor>().enabled = true;

        // 保存数据
        mSaveData = new ProductSaveData ();
        mSaveData.number = new List<int> ();
        mSaveData.units = new List<WidgetShelf.ShelfProduct> ();
        WidgetShelf widgetShelf = targetWidget.WidgetShelf;

        // Each number is copied now, because on cancel ClearShelf zeroes the numbers of these same
        // entry objects.
        for (int i = 0; i < widgetShelf.data.Count; i++) {
            mSaveData.number.Add (widgetShelf.data[i].number);

            // 浅复制
            mSaveData.units.Add( widgetShelf.data[i]);
        }

        mIsShowComment = false;
        Panel_Comment.enabled = false;

        // 初始化展示第一页
        mProductPage = 1;
        // Opens on the default class, the same one that index 1 (or any unmatched index) selects
        // in OnCargoPlacementUI_DepotClass, and highlights category button 1 to match.
        GetAllProduct ("干貨類");
        UpdateStorageProductUI ();

        int currentclassIndex = 1;

        for (int i = 1; i <= 8; i++)
        {
            if (currentclassIndex == i)
            {
                GameObject.Find("货物类别_" + i).GetComponent<UISprite>().spriteName = "货物类别_" + i + "_Over";
            }
            else
            {
                GameObject.Find("货物类别_" + i).GetComponent<UISprite>().spriteName = "货物类别_" + i + "_Normal";
            }
        }
        // Tints the shelf while it is being edited; InActive sets it back to white with the second
        // triple zeroed.
        targetWidget.decorateObject.SetColor(new float[6] { 0.2549019607843137f, 0.7176470588235294f, 1f, 0.2549019607843137f, 0.7176470588235294f, 1f });
        Debug.Log(string.Format("选择货架[{0}]", targetWidget.decorateProduct.setting.decorateName));

    }

    public override void InActive()
    {
        base.InActive();
        RuntimeGame.inst.selectMenuUI.decorateEditUI.HideLoadPanel();
        isActive = false;
        panel.gameObject.SetActive(false);
        panel.GetComponent<UIAnchor>().enabled = false;
        // Besides deactivating the panel, parks it far off-screen.
        panel.cachedTransform.localPosition = new Vector3(10000f, 0, 0);
        if (targetWidget != null) {
            targetWidget.decorateObject.SetColor(new float[6] { 1f, 1f, 1f, 0f, 0f, 0f });
        }
        targetWidget = null;
        // Only the snapshot lists are emptied; the entries they referenced stay on the shelf.
        if (mSaveData != null) {
            mSaveData.number.Clear ();
            mSaveData.units.Clear ();
        }
        mSaveData = null;
        if (onInActive != null) {
            onInActive ();
        }
        RuntimeGame.inst.gameSpeedUI.ResumeGame();
        RuntimeGame.inst.menuUI.HideMenuLogo();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        // Redraws the shelf row every frame. A right click closes through InActive, which does not
        // restore the snapshot, so the edits are kept just as with confirm.
        UpdateProductViewUI ();

        if (Input.GetMouseButtonDown (1)) {
            InActive ();
        }
    }

    void OnCargoPlacementUI_DepotClass(GameObject go)
    {
        var name = go.name;
        // Reads the category from the last character of the button name; for example, a name
        // ending in 3 gives index 3. An ending that is not a digit makes int.Parse throw.
        var index = int.Parse (name[name.Length - 1] + string.Empty);
        var productClass = "";

        // 判断傻逼策划用的什么后缀
        if (index == 8)
        {
            productClass = "飲品類";
        }
        else if (index == 7)
        {
            productClass = "酒類";
        }
        else if (index == 6)
        {
            productClass = "冷藏類";
        }
        else if (index == 5)
        {
            productClass = "冷凍類";
        }
        else if (index == 4)
        {
            productClass = "雜誌類";
        }
        else if (index == 3)
        {
            productClass = "日用品類";
        }
        else if (index == 2)
        {
            productClass = "熟食類";
        }
        else
        {
            productClass = "干貨類";
        }

        // Highlights only the chosen button by switching every category sprite between its Over
        // and Normal names.
        for (int i = 1; i <= 8; i++)
        {
            if (index == i)
            {
                GameObject.Find("货物类别_" + i).GetComponent<UISprite>().spriteName = "货物类别_" + i + "_Over";
            }
            else
            {
                GameObject.Find("货物类别_" + i).GetComponent<UISprite>().spriteName = "货物类别_" + i + "_Normal";
            }
        }
        // Refiltering resets the storage row to page 1.
        GetAllProduct(productClass);
        UpdateStorageProductUI();
        SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
    }

    void OnCargoPlacementUI_DepotArrow(GameObject go)
    {
        // Names containing the left-arrow text go back a page and any other name goes forward;
        // UpdateStorageProductUI clamps, so paging past either end stays put.
        if (go.name.Contains("左"))
        {
            mStorageProductPage--;
            UpdateStorageProductUI();
        }
        else
        {
            mStorageProductPage++;
            UpdateStorageProductUI();
        }

        SoundPlayer.PlaySound(SoundPlayer.SoundType.ProductCountChange_PageChange);
    }

    void OnCargoPlacementUI_OnToolButton(GameObject go) {
        // Resets the button's visual state first.
        go.GetComponent<UISimplyButton>().Default();

        WidgetShelf widgetShelf = targetWidget.WidgetShelf;

        // The confirm button only redraws and closes, leaving the shelf as edited.
        if (go.name.Contains ("勾")) {
            UpdateProductViewUI ();
            InActive ();
            SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
            return;
        }

        // 取消的不需要清除引用，因为是进入的时候建立的引用（直接操作引用）
        ClearShelf (targetWidget.WidgetShelf, true);
        
        // 叉
        for (int i = 0; i < mSaveData.units.Count; i++) {
            // Restores the snapshot. ClearShelf has returned every current number to storage and
            // emptied the list, so each saved entry lands back at index i and takes its saved
            // number out of storage again. For example, an entry saved at 4 with count 6 and then
            // removed by a click has count 10; on cancel it is re-added at 4, leaving count 6.
            widgetShelf.data.Add (mSaveData.units [i]);
            widgetShelf.data [i].number = mSaveData.number [i];
            widgetShelf.data[i].Product.count -= widgetShelf.data[i].number;
        }
        UpdateProductViewUI ();
        InActive ();
        SoundPlayer.PlaySound(SoundPlayer.SoundType.Cancle_Return);
    }

    /// <summary>
    /// 下面展示商品的刷新.
    /// </summary>
    /// <param name="go">Go.</param>
    void OnCargoPlacementUI_OnProductPageArrow(GameObject go)
    {
        if (go.name.Contains ("下")) {
            mProductPage++;
            // Names containing the down text page forward; clamping happens in
            // UpdateProductViewUI.
            UpdateProductViewUI ();
        } else {
            mProductPage--;
            UpdateProductViewUI ();
        }
        SoundPlayer.PlaySound(SoundPlayer.SoundType.ProductCountChange_PageChange);
    }

    /// <summary>
    /// 已经放在货架上的点击
    /// </summary>
    /// <param name="go">Go.</param>
    void OnCargoPlacementUI_OnProductClick(GameObject go) {
        
        var widgetShelf = targetWidget.WidgetShelf;
        var go_index = int.Parse(go.name[go.name.Length - 1] + string.Empty);
        // Adds the page offset to the slot digit; for example, slot 2 on page 3 is entry (3-1)*3+2
        // = 8. Empty or locked slots past the list do nothing.
        var p_index = (mProductPage - 1) * 3 + go_index;

        if (p_index < widgetShelf.data.Count) {

            // Returns the whole placed number to storage before removing the entry; later entries
            // shift down one slot.
            widgetShelf.data[p_index].Product.count += widgetShelf.data[p_index].number;
            widgetShelf.data.RemoveAt (p_index);
            UpdateStorageProductUI ();
            UpdateProductViewUI ();
            SoundPlayer.PlaySound(SoundPlayer.SoundType.Ok);
        }

    }

    /// <summary>
    /// 上面的物品放到下面
    /// </summary>
    /// <param name="go">Go.</param>
    void OnCargoPlacementUI_OnDepotObjectClick(GameObject go)
    {
        // With nothing listed the page can be 0, so return before computing an index.
        if (mStorageProducts.Count == 0)
        {
            return;
        }

        var go_index = int.Parse(go.name[go.name.Length -1] + string.Empty);
        var widgetShelf = targetWidget.WidgetShelf;

        // Five products per page; for example, slot 4 on page 2 is product 9.
        int p_index = (mStorageProductPage - 1) * 5 + go_index;

        if (p_index >= mStorageProducts.Count) {
            return;
        }

        StoreProductStorage.BuyProduct product = mStorageProducts [p_index];

        // Only products with stock left, and that the shelf's setting and level accept, can be
        // placed.
        if (product.count > 0
         && DecorateSettingData.IsProductCanSetOnShelf(targetWidget.decorateProduct.setting, targetWidget.decorateProduct.level, product.CommonProduct.productSetting))
        {
            // 防止重复
            var p = widgetShelf.data.Find(o => o.productSettingIndex == product.productSettingIndex);
            // Adds a new entry only if this product is not on the shelf yet and a type slot is
            // free; with a limit of 3, a fourth type is refused.
            if (p == null && widgetShelf.data.Count + 1 <= targetWidget.decorateProduct.setting.productTypeLimit) {
                widgetShelf.data.Add( new WidgetShelf.ShelfProduct().Init(mStore, product.productSettingIndex));
                mProductTotalPage = Mathf.CeilToInt(targetWidget.decorateProduct.setting.productTypeLimit / 3f);
                UpdateStorageProductUI();
                UpdateProductViewUI();

                SoundPlayer.PlaySound(SoundPlayer.SoundType.PlaceProduct);
            }
        }
    }

    void OnCargoPlacementUI_OnDepotObjectOver(GameObject go) {
        var go_index = int.Parse(go.name[go.name.Length -1] + string.Empty);

        int p_index = (mStorageProductPage - 1) * 5 + go_index;
        
        if (mStorageProducts.Count == 0)
        {
            return;
        }

        if (p_index < mStorageProducts.Count) {

            StoreProductStorage.BuyProduct product = mStorageProducts [p_index];

            // The sound plays only when the flag was false, that is, on the first hover after an
            // out.
            if (!mIsShowComment)
            {
                SoundPlayer.PlaySound(SoundPlayer.SoundType.OverTips);
            }

            mIsShowComment = true;

            // 设置评论的位置
            Vector3 pos = go.transform.position;
            // Keeps the panel's own depth, so only x and y follow the hovered slot.
            pos.z = Panel_Comment.cachedTransform.position.z;
                
            Panel_Comment.cachedTransform.position = pos;
            Panel_Comment.enabled = true;
            Label_ShelfComment.text = string.Format("<color=#676DBA>{0}</color>\n<color=#FE6766>{1}</color>"
                , DecorateSettingData.GetSuitableShelfString(product.CommonProduct.productSetting)
                , product.CommonProduct.productSetting.productComment);
            Label_CommentName.text = product.CommonProduct.productSetting.labelName;
            // Price is read from the setting's entry for the product's current level.
            Label_Money.moneyValue = product.CommonProduct.productSetting.productLevel[product.CommonProduct.level].sellingPrice;
            // Levels are stored zero-based and shown one-based, so level 0 displays as 1.
            Label_Level.text = (product.CommonProduct.level + 1) + string.Empty;
        }
    }

    void OnCargoPlacementUI_OnDepotObjectOut(GameObject go) {
        mIsShowComment = false;
        Panel_Comment.enabled = false;

        Vector3 pos = Panel_Comment.cachedTransform.position;
        // Besides disabling the panel, parks it off-screen on x.
        pos.x = 10000f;
            
        Panel_Comment.cachedTransform.position = pos;
    }

    /// <summary>
    /// 清空货架，并且把商品放回仓库
    /// </summary>
    /// <param name="_shelf">Shelf.</param>
    public static void ClearShelf(WidgetShelf _shelf, bool isClearProductType) {
    
        for (int i = 0; i < _shelf.data.Count; i++) {
            _shelf.data[i].Product.count += _shelf.data[i].number;
            _shelf.data[i].number = 0;
        }
        if (isClearProductType) {
            _shelf.data.Clear ();
        }
    }

    /// <summary>
    /// 搜索某类品类的商品，不管数量多少
    /// </summary>
    /// <param name="productClass">Product class.</param>
    void GetAllProduct(string productClass) {
        
        // Matches by substring of the product's class string, so any class containing the searched
        // text is included.
        mStorageProducts = RuntimeGame.inst.player.playerStoreData.curStore.data.productStorage.data.FindAll (
            o=>o.CommonProduct.productSetting.productClass.Contains(productClass));
        mStorageProductPage = 1;
        // For example, 12 products give 3 pages and no products give 0.
        mStorageProductTotalPage = Mathf.CeilToInt (mStorageProducts.Count / 5f);
    }

    /// <summary>
    /// 更新上面的物品
    /// </summary>
    void UpdateStorageProductUI() {
        // With a total of 0 the clamp ends at 0, not 1. The labels are then overwritten below, and
        // the negative start index is skipped by the index >= 0 check.
        mStorageProductPage = Mathf.Clamp (mStorageProductPage, 1, mStorageProductTotalPage);
        TL_StorageProductPage.text = mStorageProductPage + string.Empty;
        TL_StorageProductTotalPage.text = "/" + mStorageProductTotalPage;

        if (mStorageProducts.Count == 0)
        {
            TL_StorageProductPage.text = "1";
            TL_StorageProductTotalPage.text = "/1";
        }

        int allindex = (mStorageProductPage - 1) * 5;

        for (int i = 0; i < 5; i++) {
            int index = allindex + i;
            if (index >= 0 && index < mStorageProducts.Count) {

                StoreProductStorage.BuyProduct product = mStorageProducts[index];
                product.CommonProduct.productSetting.SetUISprite (SP_DepotUnit [i], product.CommonProduct.level);
                SP_DepotUnitBG [i].color = Color.white;

                // Out-of-stock products stay listed but are greyed along with their background.
                if (mStorageProducts [index].count > 0) {
                    SP_DepotUnit [i].color = Color.white;
                } else {
                    SP_DepotUnitBG[i].color = Color.gray;
                    SP_DepotUnit [i].color = Color.gray;
                }

                SP_DepotUnit [i].enabled = true;
                SP_DepotUnit [i].MakePixelPerfect ();
            } else {
                // Slots past the list show a placeholder sprite; their background keeps whatever
                // color it last had.
                SP_DepotUnit [i].enabled = true;
                SP_DepotUnit [i].spriteName = "员工招聘_六logo";
                SP_DepotUnit [i].MakePixelPerfect ();
            }
        }

        // Also redraws the shelf row, so both rows stay in step.
        UpdateProductViewUI ();
    }

    /// <summary>
    /// 更新下面的物品
    /// </summary>
    void UpdateProductViewUI() {
        
        WidgetShelf widgetShelf = targetWidget.WidgetShelf;
        TL_ShlefProductClassCount.text = targetWidget.decorateProduct.setting.productTypeLimit + string.Empty;
        // For example, a limit of 5 gives 2 pages; on page 2, indices 3 and 4 are open and index 5
        // is drawn locked.
        mProductTotalPage = Mathf.CeilToInt (targetWidget.decorateProduct.setting.productTypeLimit / 3f);
        mProductPage = Mathf.Clamp (mProductPage, 1, mProductTotalPage);
        TL_ProductPageNumber.text = mProductPage + "/" + mProductTotalPage;

        int allindex = (mProductPage - 1) * 3;

        for (int i = 0; i < 3; i++) {
            int index = allindex + i;
            // Slots below the type limit are open, either filled or empty; slots beyond it are
            // locked.
            if (index < targetWidget.decorateProduct.setting.productTypeLimit) {
                // 已放置
                if (index < widgetShelf.data.Count) {
                    WidgetShelf.ShelfProduct shelfProduct = widgetShelf.data[index]; 
                    SP_ProductSlot[i].enabled = true;
                    SP_ProductSlot [i].color = Color.white;
                    shelfProduct.Product.CommonProduct.productSetting.SetUISprite (SP_ProductSlot [i], shelfProduct.Product.CommonProduct.level);
                    SP_ProductSlot [i].MakePixelPerfect ();

                    SP_ProductSlotBG[i].color = Color.white;
                    SP_ProductSlotBG[i].spriteName = "界面UI_选择框_03";

                    TL_ProductCount[i*3].enabled = true;
                    TL_ProductCount[i*3 + 1].enabled = true;
                    TL_ProductCount [i*3].text = shelfProduct.number + string.Empty;
                    TL_ProductCount [i*3 + 1].text = targetWidget.decorateProduct.setting.limitOfProduct + string.Empty;
                    TL_ProductCount[i*3 + 2].enabled = true;
                    SP_ProductCountBG[i].enabled = true;
                }
                // 未放置
                else {
                    SP_ProductSlot [i].enabled = true;
                    SP_ProductSlot [i].spriteName = "员工招聘_六logo";
                    SP_ProductSlot [i].MakePixelPerfect ();

                    SP_ProductSlotBG[i].color = Color.gray;
                    SP_ProductSlotBG[i].spriteName = "界面UI_选择框_03";

                    TL_ProductCount[i*3].enabled = false;
                    TL_ProductCount[i*3 + 1].enabled = false;
                    TL_ProductCount[i*3 + 2].enabled = false;
                    SP_ProductCountBG[i].enabled = false;
                }
            }
            // 锁住
            else {
                SP_ProductSlot [i].enabled = false;
                SP_ProductSlotBG[i].color = Color.white;
                SP_ProductSlotBG[i].spriteName = "界面UI_上架锁图";

                TL_ProductCount[i*3].enabled = false;
                TL_ProductCount[i*3 + 1].enabled = false;
                TL_ProductCount[i*3 + 2].enabled = false;
                SP_ProductCountBG[i].enabled = false;
            }
        }
        // Derives the shelf state. It is Empty with no entries, and Full only when every type slot
        // is used and each entry's number equals limitOfProduct; otherwise it is Half. For
        // example, 3 types with a limit of 10 and numbers 10, 10, 9 give Half.
        if (widgetShelf.data.Count == 0) {
            targetWidget.shelfDec.state = DecorateState.Empty;
        } else {
            bool isFull = true;
            if (widgetShelf.data.Count == targetWidget.decorateProduct.setting.productTypeLimit) {
                for (int i = 0; i < widgetShelf.data.Count; i++) {
                    if (widgetShelf.data [i].number != targetWidget.decorateProduct.setting.limitOfProduct) {
                        isFull = false;
                        break;
                    }
                }
            } else {
                isFull = false;
            }

            if (isFull) {
                targetWidget.shelfDec.state = DecorateState.Full;
            } else {
                targetWidget.shelfDec.state = DecorateState.Half;
            }
        }

        // Lets the shelf object lay out its items for the new contents.
        targetWidget.decorateObject.UpdateItemPlacement ();
    }
}
