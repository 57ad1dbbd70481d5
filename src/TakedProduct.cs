/*
 * Records how many units a client took from one shelf product and what happiness bonuses apply.
 * The products then go either back to store storage or into player money. Init must supply the
 * store first, since the store reference is not serialized.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Xml.Serialization;

[Serializable]
public class TakedProduct
{
    [NonSerialized]
    [XmlIgnore]
    public PlayerStore store;

    public bool isTaked;
    public int productSettingIndex;
    public int takedCount;
    public int widgetUID;
    public int addHappyPerProduct;
    public int addHappyForBuy;

    public TakedProduct()
	{
   
	}

    /// <summary>
    /// Must be called after creation or deserialization; the lookups below read this store.
    /// </summary>
    public void Init(PlayerStore store)
    {
        this.isTaked = false;
        this.takedCount = 0;
        this.store = store;
    }

    /// <summary>
    /// Resets only the taken flag and count; the widget and product indices are left as they are.
    /// </summary>
    public void Dispose()
    {
        this.isTaked = false;
        this.takedCount = 0;
    }

    // 找到对应产品挂件
    public StoreWidgetManager.Widget FindWidget()
    {
        // Matches the stored widget UID against the store's current widgets, or returns null.
        return this.store.widgetsManager.widgets.Find((StoreWidgetManager.Widget o) => { return o.UID == this.widgetUID; });
    }

    // 找到挂件中的产品
    public WidgetShelf.ShelfProduct FindProduct()
    {
        // Returns the shelf entry with the same product setting index, or null if the widget or
        // entry is gone.
        StoreWidgetManager.Widget widget = this.FindWidget();

        if (widget == null)
        {
            return null;
        }

        for (int i = 0; i < widget.WidgetShelf.data.Count; i++)
        {
            WidgetShelf.ShelfProduct product = widget.WidgetShelf.data[i];
            if (product.productSettingIndex == this.productSettingIndex)
            {
                return product;
            }
        }

        return null;
    }

    public bool TakeProduct(StoreWidgetManager.Widget widget, WidgetShelf.ShelfProduct product)
    {
        if (product == null)
        {
            return false;
        }

        if (product.number == 0)
        {
            return false;
        }

        this.isTaked = true;
        // Takes as many units as the widget allows, capped by stock. For example, a shelf with 3
        // units and a per-take number of 5 gives takedCount 3 and leaves the shelf at 0.
        this.takedCount = Mathf.Min(product.number, widget.TakeProductNumber());
        product.number -= this.takedCount;

        this.addHappyPerProduct = widget.AddHapperPerProduct();

        this.addHappyForBuy = widget.AddHapperForBuy();

        return true;
    }

    public int AddHappy()
    {
        // Happiness grows linearly with the count taken.
        return this.takedCount * addHappyPerProduct;
    }

    public void ReturnProductToStore()
    {
        PlayerStore store = this.store;
        // Units go back to storage, not to the shelf they came from. On a match the record is
        // reset; with no match it is logged and left unchanged.
        StoreProductStorage.BuyProduct product = store.data.productStorage.data.Find((StoreProductStorage.BuyProduct o) => { return o.productSettingIndex == this.productSettingIndex; });

        if (product != null)
        {
            product.count += this.takedCount;
            this.Dispose();
        }
        else
        {
            Debug.LogError(string.Format(string.Format("找不到对应的货物{0}", this.productSettingIndex)));
        }
    }

    public void PayForProduct()
    {
        PlayerStore store = this.store;
        StoreProductStorage.BuyProduct product = store.data.productStorage.FindProduct(this.productSettingIndex);

        if (product != null)
        {
            // 得到产品的等级
            int level = product.CommonProduct.level;

            // 这个产品的基础价格
            float price = product.CommonProduct.productSetting.productLevel[level].sellingPrice * this.takedCount;

            // 广告加成
            price *= (1.0f + store.data.advertEffect.effectValue);

            RuntimeGame.inst.player.money += Mathf.RoundToInt(price);
            // The buy bonus is added to money as a flat amount, after rounding.
            RuntimeGame.inst.player.money += this.addHappyForBuy;

            this.Dispose();
        }
        else
        {
            Debug.LogError(string.Format(string.Format("找不到对应的货物{0}", this.productSettingIndex)));
        }
    }
}
