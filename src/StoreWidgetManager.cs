/*
 * Keeps a store's placed widgets, each linking a unique ID and a decoration product ID to a
 * DecorateObject and the stock on its shelf. A widget is set up either by InitOnCreate for a new
 * placement or by InitOnLoad from a saved WidgetFeature. Both choose WallDecorate when the
 * product's decorateType equals a fixed string, and ShelfDecorate otherwise. Product data comes
 * through decorateProduct from the player's decoration storage, and the effect methods parse an
 * integer bonus out of the product's effectParseData. SupplyGoods moves goods from the store's
 * reserves onto shelf slots and charges power for it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;


/// <summary>
/// 商店经营与扩建
/// </summary>
[Serializable]
public class StoreWidgetManager : object {


    public List<Widget> widgets = new List<Widget>();

    [Serializable]
    public class Widget {
        [NonSerialized]
        [XmlIgnore]
        public PlayerStore cacheStore;
        [NonSerialized]
        [XmlIgnore]
        DecorateStorage cacheDecorateStorage;

        public bool isPay;
        public int UID;
        public int decorateUID;
        public DecorateObject decorateObject;
        /// <summary>
        /// Stock slots on this shelf; each slot needs its store set through ShelfProduct.Init
        /// before its Product is read.
        /// </summary>
        public WidgetShelf WidgetShelf = new WidgetShelf();

        static int mInstanceCount = 0;
        /// <summary>
        /// colorArr must hold six values. x and y are not set here and stay at 0. RunInBackground
        /// runs before the colors are set, so a rebuilt object is first colored with the zero
        /// arrays from Init and then with colorArr.
        /// </summary>
        public void InitOnCreate(PlayerStore store, int decorateSettingUID, DecorateDirection direction, params float[] colorArr) {
            isPay = false;
            // The counter is static and not saved: it restarts each run, is shared by every widget
            // created with this method, and InitOnLoad moves it past the loaded UIDs.
            UID = ++mInstanceCount;
            cacheStore = store;
            decorateUID = decorateSettingUID;
            DecorateStorage.DecorateProduct product = decorateProduct;
            if (decorateProduct.setting.decorateType == "墙壁") {
                decorateObject = new WallDecorate().Init(product.modelName, store);
            } else {
                decorateObject = new ShelfDecorate().Init(product.modelName, store);
            }
            decorateObject.RunInBackground(store.data.isRunInBackground);
            decorateObject.direction = direction;
            decorateObject.SetColor(colorArr);
            decorateObject.UpdateItemPlacement();
        }
        public void InitOnLoad(PlayerStore store, WidgetFeature feature, DecorateDirection direction, float[] colorArr) {
            cacheStore = store;
            isPay = feature.isPay;
            UID = feature.UID;
            // Keeps the shared counter at or above every loaded UID, so later InitOnCreate calls
            // hand out higher numbers; loading a widget with UID 7 makes the next new widget 8 or
            // more.
            mInstanceCount = Mathf.Max(mInstanceCount, UID);
            decorateUID = feature.decorateProductIdentifier;
            WidgetShelf = feature.WidgetShelf;
            // The store reference on each saved slot is not serialized, so every slot is rebound
            // here before it is used.
            if (WidgetShelf.data.Count > 0) {
                for (int i = 0; i < WidgetShelf.data.Count; ++i) {
                    WidgetShelf.ShelfProduct sp = WidgetShelf.data[i];
                    sp.Init(store, sp.productSettingIndex);
                }
            }
            DecorateStorage.DecorateProduct product = decorateProduct;
            if (decorateProduct.setting.decorateType == "墙壁") {
                decorateObject = new WallDecorate().Init(product.modelName, store);
            } else {
                decorateObject = new ShelfDecorate().Init(product.modelName, store);
            }
            decorateObject.name = feature.name;
            decorateObject.isRunInBackground = feature.isRunInBackground;
            decorateObject.type = feature.type;
            decorateObject.direction = feature.direction;
            decorateObject.x = feature.x;
            decorateObject.y = feature.y;
            // The saved color arrays are taken by reference, so the SetColor call below, which
            // applies the colors passed in, also writes into the feature's arrays. The direction
            // passed in likewise replaces the saved one.
            decorateObject.mainColor = feature.mainColor;
            decorateObject.lineColor = feature.lineColor;
            decorateObject.RunInBackground(store.data.isRunInBackground);
            decorateObject.direction = direction;
            decorateObject.SetColor(colorArr);
            decorateObject.UpdateItemPlacement();

            if (decorateObject is ShelfDecorate) {
                ShelfDecorate shelf = decorateObject as ShelfDecorate;
                shelf.state = feature.state;
                shelf.isCalControl = feature.isCalControl;
                shelf.controlUIDiretion = feature.controlUIDiretion;
                shelf.controlUIMinXIndex = feature.controlUIMinXIndex;
                shelf.controlUIMinYIndex = feature.controlUIMinYIndex;
                shelf.calControlUIPos = feature.calControlUIPos;
            }
            // placement holds six floats, world position then local Euler angles. They are applied
            // only when a scene object exists, which is not the case in background mode.
            if (decorateObject is WallDecorate) {
                WallDecorate wall = decorateObject as WallDecorate;
                wall.placement = feature.placement;
                GameObject go = wall.cacheGameObject;
                if (go != null) {
                    go.transform.position = new Vector3(feature.placement[0], feature.placement[1], feature.placement[2]);
                    go.transform.localEulerAngles = new Vector3(feature.placement[3], feature.placement[4], feature.placement[5]);
                }
            }
        }


        public ShelfDecorate shelfDec {
            get {
                return decorateObject as ShelfDecorate;
            }
        }

        public WallDecorate wallDec {
            get {
                return decorateObject as WallDecorate;
            }
        }


        /// <summary>
        /// The storage reference is cached on first use, but the product is searched by decorateUID
        /// on every access.
        /// </summary>
        public DecorateStorage.DecorateProduct decorateProduct {
            get {
                if (cacheDecorateStorage == null)
                    cacheDecorateStorage = RuntimeGame.inst.player.decorateStorage;
                return cacheDecorateStorage.Find(decorateUID);
            }
        }

        /// <summary>
        /// 货架补货量低于指定的百分比
        /// </summary>
        /// <param name="percent"></param>
        /// <returns></returns>
        public bool IsLessStocking(float percent) {
            // Slots whose reserve count is zero are skipped, since nothing can refill them.
            // Example: 3 on the shelf with a limit of 10 gives a ratio of 0.3, which passes for a
            // percent of 0.3.
            for (int i = 0; i < WidgetShelf.data.Count; ++i) {
                if (WidgetShelf.data[i].Product.count == 0) continue;
                float ratio = (float)WidgetShelf.data[i].number / decorateProduct.setting.limitOfProduct;
                if (ratio <= percent) {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 货架加货
        /// </summary>
        /// <param name="power"></param>
        /// <param name="remainPower">返回剩余的行动点数 每补两件货消耗1点行动力</param>
        /// <returns></returns>
        public bool SupplyGoods(int power, out int remainPower) {
            // Works in passes. Each pass gives every slot that has both reserves and room up to
            // two items, limited by the room left and the reserve count, and passes repeat until
            // one adds nothing. Power costs one point per two items with integer division, so 5
            // items cost 2.
            int totalSupplied = 0;
            while (true) {
                bool isSupply = false;
                for (int i = 0; i < WidgetShelf.data.Count; ++i) {
                    WidgetShelf.ShelfProduct sp = WidgetShelf.data[i];
                    DecorateSettingData setting = decorateProduct.setting;
                    if (sp.Product.count > 0 && sp.number < setting.limitOfProduct) {
                        int supply = Mathf.Min(2, setting.limitOfProduct - sp.number, sp.Product.count);
                        isSupply = true;
                        sp.number += supply;
                        sp.Product.count -= supply;
                        totalSupplied += supply;

                        // Checked after each slot: once the remaining power would drop below
                        // ClerkAI.TIRED_POWER, the cost is charged and true is returned in the
                        // middle of the pass.
                        if (power - totalSupplied / 2 < ClerkAI.TIRED_POWER) {
                            power -= totalSupplied / 2;
                            remainPower = power;
                            return true;
                        }
                    }
                }
                if (isSupply == false) break;
            }

            // Reaching here means the shelf is full or the reserves ran out, and both branches
            // report power minus half the items supplied. Example: power 10 and 6 items leave 7.
            if (totalSupplied > 0) {
                power -= totalSupplied / 2;
                remainPower = power;
                return false;
            } else {
                remainPower = power;
                return false;
            }
        }
        /// <summary>
        /// 获取商品被消费的量
        /// </summary>
        /// <returns></returns>
        public int TakeProductNumber() {
            // Default consumption is 2. The prefix followed by a positive integer N multiplies it,
            // so N of 3 gives 6, while N of zero or less keeps the default. A remainder that is
            // not an integer makes int.Parse throw.
            if (decorateProduct.setting.effectParseData.StartsWith("消费量加乘_")) {
                int plus = int.Parse(decorateProduct.setting.effectParseData.Replace("消费量加乘_", string.Empty));
                if (plus > 0) {
                    Debug.Log(
                        string.Format("货架 {0} 消费量增加 {1}"
                        , decorateProduct.setting.decorateName
                        , plus
                        ));
                    return 2 * plus;
                }
            }
            return 2;
        }

        /// <summary>
        /// 货架满宜度增加
        /// </summary>
        /// <returns></returns>
        public int AddHapperPerProduct() {
            // Same parsing as TakeProductNumber with a different prefix: returns the positive
            // integer after the prefix, otherwise 0.
            if (decorateProduct.setting.effectParseData.StartsWith("增加满意度_")) {
                int plus = int.Parse(decorateProduct.setting.effectParseData.Replace("增加满意度_", string.Empty));
                if (plus > 0) {
                    return plus;
                }
            }
            return 0;
        }

        /// <summary>
        /// Same prefix-and-integer parsing with its own prefix; returns 0 unless the number is
        /// positive.
        /// </summary>
        public int AddHapperForBuy() {
            if (decorateProduct.setting.effectParseData.StartsWith("满意度上升_")) {
                int plus = int.Parse(decorateProduct.setting.effectParseData.Replace("满意度上升_", string.Empty));
                if (plus > 0) {
                    return plus;
                }
            }
            return 0;
        }

        /// <summary>
        /// Same prefix-and-integer parsing with its own prefix; returns 0 unless the number is
        /// positive.
        /// </summary>
        public int AddMoneyPerMonth() {
            if (decorateProduct.setting.effectParseData.StartsWith("金钱增加_")) {
                int plus = int.Parse(decorateProduct.setting.effectParseData.Replace("金钱增加_", string.Empty));
                if (plus > 0) {
                    return plus;
                }
            }
            return 0;
        }


        /// <summary>
        /// 在新月份时，商家是否可以得到酒馆的人气提升
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public int AddBuildNumber(string status) {
            // The prefix is status followed by a fixed suffix, so different status strings select
            // different bonuses from the same field.
            if (decorateProduct.setting.effectParseData.StartsWith(status + "人气增加_")) {
                int plus = int.Parse(decorateProduct.setting.effectParseData.Replace(status + "人气增加_", string.Empty));
                if (plus > 0) {
                    return plus;
                }
            }
            return 0;
        }



        public WidgetShelf Save() {
            WidgetShelf feature = new WidgetShelf();
            return feature;
        }
        public void Load(WidgetShelf data) {
            WidgetShelf.data.Clear();
        }
    }
}


/// <summary>
/// Serializable list of shelf slots. Each ShelfProduct stores only its product index and shelf
/// count, and its store is attached at runtime.
/// </summary>
[Serializable]
public class WidgetShelf {
    public List<ShelfProduct> data = new List<ShelfProduct>();

    [Serializable]
    public class ShelfProduct {
        [NonSerialized]
        [XmlIgnore]
        public PlayerStore cacheStore;
        public int productSettingIndex;
        /// <summary>
        /// Items currently on the shelf, separate from Product.count, the store reserve that
        /// SupplyGoods draws from.
        /// </summary>
        public int number;

        /// <summary>
        /// Looked up by productSettingIndex on every access, and needs the cacheStore set by Init.
        /// </summary>
        public StoreProductStorage.BuyProduct Product {
            get {
                return cacheStore.data.productStorage.FindProduct(productSettingIndex);
            }
        }

        public ShelfProduct Init(PlayerStore store, int productSettingIndex) {
            this.cacheStore = store;
            this.productSettingIndex = productSettingIndex;
            return this;
        }
    }
}
