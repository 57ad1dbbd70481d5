/*
 * Holds the game's loaded configuration tables for decorations, products, equipment and
 * characters, and moves the whole object to and from an XML file with XmlSerializer. The Load
 * methods rebuild the tables from spreadsheet data. Products and missions are read by pointing
 * GlobalData at a named sheet with Goto and reading cells by column header; decorations come
 * through ExcelDB with a field-to-column map. Each decoration's numeric level is derived after
 * loading, and missions go into the player's storeMission rather than into this object.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using Common.Data;
using System.Xml;
using System.Xml.Serialization;
using System;

/// <summary>
/// 游戏数据配置
/// </summary>
[Serializable]
public class GameData
{
    public List<DecorateSettingData> SETTING_Decorate;
    public List<ProductSettingData> SETTING_Product;
    public List<SettingEquipment> SETTING_Equipment;

    public CharacterSettingData SETTING_Character;

    static public void SaveToFile(string file,GameData datas)
    {
        // FileMode.Create below replaces any existing file of that name.
        XmlSerializer xs = new XmlSerializer(typeof(GameData));
        //创建写入流  
        Stream isw = new FileStream(file, FileMode.Create);
        //序列化对象  
        xs.Serialize(isw, datas);
        //关闭写入流  
        isw.Dispose();
    }

    static public GameData LoadFromFile(string file)
    {
        XmlSerializer xs = new XmlSerializer(typeof(GameData));
        //创建只读文档流  
        Stream isr = new FileStream(file, FileMode.Open);
        XmlReaderSettings settings = new XmlReaderSettings();
        // A null XmlResolver stops the reader from resolving external resources such as external
        // DTDs or entities.
        settings.XmlResolver = null;
        GameData gameData;
        try
        {
            // The stream is disposed in the finally block, so it closes even when deserialization
            // throws.
            XmlReader reader = XmlReader.Create(isr, settings);
            //反序列化对象  
            gameData = xs.Deserialize(reader) as GameData;
        }
        finally
        {
            //关闭流  
            isr.Dispose();
        }
        return gameData;
    }

    /// <summary>
    /// Logs an error and returns null when no product has that UID.
    /// </summary>
    public ProductSettingData FindProductByUID(int uid)
    {
        ProductSettingData data = SETTING_Product.Find(o => o.UID == uid);
        if ( data != null)
        {
            return data;
        }
        Debug.LogError(string.Format("无法根据Hash[{0}]获取商品",uid));
        return null;
    }

    /// <summary>
    /// 商品设定
    /// </summary>
    public void LoadProductSetting()
    {
        SETTING_Product = new List<ProductSettingData>();
        GlobalData.inst.Goto("货品");
        // Rows 0 and 1 are skipped, and UID is the position in the new list, so the product from
        // row 2 gets UID 0, row 3 gets UID 1, and so on.
        for (int i = 2; i < GlobalData.inst.unit.rowNum; i++)
        {
            ProductSettingData item = new ProductSettingData();
            item.UID = SETTING_Product.Count;
            item.productName = GlobalData.inst.GetValue(i, "名称");
            // Every named column must exist: GetValue returns null for an unknown header, and the
            // Contains or Parse call on it then throws.
            item.isHighClass = GlobalData.inst.GetValue(i, "高级品").Contains("是");
            item.productClass = GlobalData.inst.GetValue(i, "类型");
            item.productSortType = GlobalData.inst.GetValue(i, "分类");
            item.productComment = GlobalData.inst.GetValue(i, "说明");
            item.productLevel = new List<ProductSettingData.LevelData>();

            // Level 0 holds only the base selling and bought prices and leaves its upgrade fields
            // at zero; levels 1 and 2 add upgrade cost and satisfaction.
            item.productLevel.Add(new ProductSettingData.LevelData()
            {
                sellingPrice = GlobalData.inst.GetFloatValue(i, "基础价格"),
                boughtPrice = GlobalData.inst.GetFloatValue(i, "基础进货价"),
            });
            item.productLevel.Add(new ProductSettingData.LevelData()
            {
                upgradePrice = GlobalData.inst.GetFloatValue(i, "升级费用(lv1)"),
                upgradeHappy = GlobalData.inst.GetFloatValue(i, "升级满意度(lv1)"),
                sellingPrice = GlobalData.inst.GetFloatValue(i, "价格(lv1)"),
                boughtPrice = GlobalData.inst.GetFloatValue(i, "进货价(lv1)"),
            });
            item.productLevel.Add(new ProductSettingData.LevelData()
            {
                upgradePrice = GlobalData.inst.GetFloatValue(i, "升级费用(lv2)"),
                upgradeHappy = GlobalData.inst.GetFloatValue(i, "升级满意度(lv2)"),
                sellingPrice = GlobalData.inst.GetFloatValue(i, "价格(lv2)"),
                boughtPrice = GlobalData.inst.GetFloatValue(i, "进货价(lv2)"),
            });
            item.labelName = item.productName;
            SETTING_Product.Add(item);
        }
    }

    /// <summary>
    /// 货架设定
    /// </summary>
    public void LoadDecorateSetting()
    {
        if (SETTING_Decorate != null)
        {
            SETTING_Decorate.Clear();
        }
        // Each entry maps a field to a sheet column as field=column; the sheet is read from
        // data.xls in Application.dataPath.
        SETTING_Decorate = ExcelDB.Table<DecorateSettingData>(Application.dataPath + "/data.xls", "装饰品",
                    new string[]{   "UID=UID",
                                    "decorateClass=分類",
                                    "decorateType=種類",
                                    "decorateName=名稱",
                                    "modelName=模型名称",
                                    "modelType=货架属性",
                                    "decorateLevelString=等級",
                                    "productTypeLimit=可上貨品種類",
                                    "limitOfProduct=可上貨數",
                                    "decorateVolume=站地格數",
                                    "suitableProduct=可上貨類型",
                                    "price=貨架單價",
                                    "decorateComment=說明",                                    
                                    "decorateEffect=效果",
                                    "effectParseData=效果解析",
                                    "effectParseData_1=效果解析1"});
        // Any level text other than "中" or "大" keeps the default of 0; the level drives the model
        // name suffix.
        for (int i = 0; i < SETTING_Decorate.Count; i++)
        {
            if (SETTING_Decorate[i].decorateLevelString == "中")
            {
                SETTING_Decorate[i].decorateLevel = 1;
            }
            else if (SETTING_Decorate[i].decorateLevelString == "大")
            {
                SETTING_Decorate[i].decorateLevel = 2;
            }
        }
    }

    /// <summary>
    /// 閉店時有關的事項  1個月増加的事項
    /// </summary>
    public void LoadEquipmentSetting()
    {
        
        SETTING_Equipment = SettingEquipment.LoadAllEquipmentSetting();
    }

    /// <summary>
    /// 任务设定
    /// </summary>
    public void LoadAllMissionSetting()
    {
        GlobalData.inst.Goto("任务");
        GameMission storeMission = RuntimeGame.inst.player.storeMission;
        int number = GlobalData.inst.unit.rowNum;
        storeMission.missions.Clear();
        // Starts at row 0, unlike products, and each row becomes one mission in the same order.
        for (int i = 0; i < number; i++)
        {
            GameMission.Mission mission = new GameMission.Mission();
            storeMission.missions.Add(mission);
            mission.no = GlobalData.inst.GetIntValue(i, "號碼");
            mission.name = GlobalData.inst.GetValue(i, "任務名");
            // Strips the "滿意值+" prefix and parses the rest, so "滿意值+5" gives 5; the remaining text
            // must still be a whole number.
            mission.happy = int.Parse(GlobalData.inst.GetValue(i, "任務獎勵").Replace("滿意值+", string.Empty));
            mission.money = GlobalData.inst.GetIntValue(i, "任務獎金");
            mission.comment = GlobalData.inst.GetValue(i, "任务描述");
            // A mission is active at load only when its condition text contains "無".
            mission.isActive = GlobalData.inst.GetValue(i, "开放该任务需要條件").Contains("無");
        }
    }
}
