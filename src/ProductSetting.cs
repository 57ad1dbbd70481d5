/*
 * Defines item settings, each with a per-level price table, and equipment settings read row by row
 * from the "装备" sheet in GlobalData. ProductSettingData answers lookups by level, where the last
 * level has no upgrade cost, and picks an item sprite from an NGUI atlas by name prefix.
 * SettingEquipment.LoadAllEquipmentSetting builds the full equipment list, using each row index as
 * the UID.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Data;
using Common.Data;

/// <summary>
/// |　處理物品的設定
/// </summary>
[System.Serializable]
public class ProductSettingData {
    /// <summary>
    /// |升級功能值
    /// </summary>
    [System.Serializable]
    public class LevelData {
        public float upgradePrice; //升級所需資金
        public float upgradeHappy; //升級所需満意度
        public float sellingPrice; //販賣価格
        public float boughtPrice; //進貨價格
    }
    public int UID; //persistID
    public string productName; //名称
    public string labelName; //ラベル名
    public string productClass; //品目種類
    public string productSortType; //ソート種類
    public string productComment; //説明文
    public bool isHighClass; //高級品フラグ;
    public List<LevelData> productLevel; //レベル

    /// <summary>
    /// |最大レベルを返す
    /// </summary>
    public int maxLevel {
        // Valid levels are therefore 0 to maxLevel-1.
        get { return productLevel.Count; }
    }

    /// <summary>
    /// アップグレードの必要値を返す
    /// </summary>
    public float GetUpgradePrice(int level) {
        // The last level and anything above it return 0. With 3 entries, level 2 returns 0 and
        // level 1 returns productLevel[1].upgradePrice. Negative levels are not guarded.
        if (level >= maxLevel - 1)
            return 0;
        return productLevel[level].upgradePrice;
    }
    public float GetUpgradeHappy(int level) {
        if (level >= maxLevel - 1)
            return 0;
        return productLevel[level].upgradeHappy;
    }

    /// <summary>
    /// |UISpriteに品目の画像を割り当てる
    /// </summary>
    public void SetUISprite(UISprite sprite, int level) {
        // 処理はAtlasから探す
        UIAtlas atlas = sprite.atlas;

        // 品目名の画像を見つける
        List<UIAtlas.Sprite> sps = new List<UIAtlas.Sprite>();
        // Every sprite whose name starts with productName is collected, so the level variants are
        // told apart by their suffix.
        for (int i = 0; i < atlas.spriteList.Count; i++) {
            if (atlas.spriteList[i].name.StartsWith(productName)) {
                sps.Add(atlas.spriteList[i]);
            }
        }
        // ソート
        sps.Sort((UIAtlas.Sprite x, UIAtlas.Sprite y) => {
            // string.CompareTo is a culture-aware comparison, so "x10" sorts before "x2". Level n
            // maps to the nth name in this order.
            return x.name.CompareTo(y.name);
        });

        if (level < sps.Count) {
            sprite.spriteName = sps[level].name;
            sprite.MakePixelPerfect();
        } else if (sps.Count > 0) {
            sprite.spriteName = sps[0].name;
            sprite.MakePixelPerfect();
        } else {
            Debug.Log("找不到物品的图片 " + productName);
        }
    }
}

/// <summary>
/// |装備品の設定
/// </summary>
[System.Serializable]
public class SettingEquipment {
    public int UID; //ユニークID
    public bool isLock; //鍵状態
    public string equipClass; //装備品の種類
    public string equipName; //装備品の名前
    public string equipComment; //装備品の説明文
    public string equipFileName; //装備品のファイル名
    public string equipLevel; //装備品のレベル
    public string equipPropertyType; //装備品のプロパティタイプ
    public int equipPropertyValue; //装備品のプロパティ時間値
    public string unlockCondition; //解鍵条件
    public float price; //購入資金
    public int unlockHappy; //満足度

    /// <summary>
    /// |すべての装備設定をロードする
    /// </summary>
    public static List<SettingEquipment> LoadAllEquipmentSetting() {
        List<SettingEquipment> equipmentSettingList = new List<SettingEquipment>();
        // The sheet must be selected before rowNum and GetValue are read, because both refer to
        // the current sheet.
        GlobalData.inst.Goto("装备");

        int rowNum = GlobalData.inst.unit.rowNum;
        for (int r = 0; r < rowNum; r++) {
            SettingEquipment se = new SettingEquipment();
            // The UID is the row index, so it depends on the row order in the sheet.
            se.UID = r;
            equipmentSettingList.Add(se);
            // Equipment is unlocked from the start only when its unlock condition contains "壹開始".
            se.isLock = !GlobalData.inst.GetValue(r, "解鎖條件").Contains("壹開始");
            se.equipClass = GlobalData.inst.GetValue(r, "種類");
            se.equipName = GlobalData.inst.GetValue(r, "名稱");
            se.equipComment = GlobalData.inst.GetValue(r, "介紹");
            se.equipFileName = GlobalData.inst.GetValue(r, "文件名");
            se.equipLevel = GlobalData.inst.GetValue(r, "等级");
            se.equipPropertyType = GlobalData.inst.GetValue(r, "影響屬性");
            se.equipPropertyValue = GlobalData.inst.GetIntValue(r, "增加值");
            se.unlockCondition = GlobalData.inst.GetValue(r, "解鎖條件");
            se.price = GlobalData.inst.GetFloatValue(r, "價格");

            int happyTmp;
            // "滿意值" is stripped and the rest is parsed, so "滿意值500" gives 500. Any condition that
            // is not numeric gives -1.
            if (int.TryParse(se.unlockCondition.Replace("滿意值", string.Empty), out happyTmp)) {
                se.unlockHappy = happyTmp;
            } else {
                se.unlockHappy = -1;
            }
        }

        return equipmentSettingList;
    }
}
