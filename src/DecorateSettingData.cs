/*
 * Holds one row of decoration configuration, such as a shelf, floor or wall item, with its model
 * names, capacity, price and effect fields; GameData.LoadDecorateSetting fills these rows from the
 * spreadsheet. The static helpers scan every loaded setting in
 * RuntimeGame.inst.gameData.SETTING_Decorate and keep those that IsProductCanSetOnShelf accepts
 * for a given product. They return the matches either as a list or as a comma-joined string of
 * distinct names. The match rules are fixed comparisons on decoration name and type against
 * product class and sort type, so the spreadsheet text must use exactly those spellings.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class DecorateSettingData
{
    /// <summary>
    /// 名称
    /// </summary>
    public string decorateName;
    /// <summary>
    /// /hash
    /// </summary>
    public int UID;

    /// <summary>
    /// 分类
    /// </summary>
    public string decorateClass;
    /// <summary>
    /// 种类 货架/地板/墙壁
    /// </summary>
    public string decorateType;
    /// <summary>
    /// 3D模型名称
    /// </summary>
    public string modelName;
    /// <summary>
    /// 貨架展示模型名稱
    /// </summary>
    public string modelType;
    /// <summary>
    /// Derived from decorateLevelString after loading: 0 by default, 1 for "中", 2 for "大"; model
    /// names add one to it.
    /// </summary>
    public int decorateLevel;
    public string decorateLevelString;

    /// <summary>
    /// 貨架站地格數 
    /// </summary>
    public int decorateVolume;
    /// <summary>
    /// 陳列貨品種類
    /// </summary>
    public int productTypeLimit;
    /// <summary>
    /// 貨架可置貨品數
    /// </summary>
    public int limitOfProduct;
    /// <summary>
    /// 价格
    /// </summary>
    public float price;
    /// <summary>
    /// 適合陳列的貨品
    /// </summary>
    public string suitableProduct;
    /// <summary>
    /// 说明
    /// </summary>
    public string decorateComment;
    public string decorateEffect;
    public string effectParseData;
    public int effectParseData_1;

    /// <summary>
    /// Returns matching settings in table order, or an empty list when nothing matches or the table
    /// is empty; SETTING_Decorate must be loaded first.
    /// </summary>
    static public List<DecorateSettingData> GetSuitableShelf(ProductSettingData productSetting)
    {
        List<DecorateSettingData> shelfs = new List<DecorateSettingData>();
        for (int i = 0; i < RuntimeGame.inst.gameData.SETTING_Decorate.Count; i++)
        {
            DecorateSettingData setting = RuntimeGame.inst.gameData.SETTING_Decorate[i];


            if (IsProductCanSetOnShelf(setting, setting.decorateLevel, productSetting))
            {
                shelfs.Add(setting);
            }
        }
        return shelfs;
    }
    static public string GetSuitableShelfString(ProductSettingData productSetting)
    {
        List<DecorateSettingData> shelfs = new List<DecorateSettingData>();
        for (int i = 0; i < RuntimeGame.inst.gameData.SETTING_Decorate.Count; i++)
        {
            DecorateSettingData setting = RuntimeGame.inst.gameData.SETTING_Decorate[i];
            if (IsProductCanSetOnShelf(setting, setting.decorateLevel, productSetting))
            {
                shelfs.Add(setting);
            }
        }
        string outUnit = string.Empty;
        List<string> units = new List<string>();
        // Keeps each name once, in order of first appearance, since several settings may share a
        // name; e.g. matches named A, A, B give units A, B and the string "A,B".
        for (int i = 0; i < shelfs.Count; i++)
        {
            if (!units.Contains(shelfs[i].decorateName))
            {
                units.Add(shelfs[i].decorateName);
            }
        }
        for (int i = 0; i < units.Count; ++i)
        {
            if (i != 0)
            {
                outUnit += ",";
            }
            outUnit += units[i];
        }
        return outUnit;
    }

    static public bool IsProductCanSetOnShelf(DecorateSettingData decorateSetting, int decorateLevel, ProductSettingData productSetting)
    {
        // Named appliances are checked first in an else-if chain, so a matching name with a
        // non-matching product class falls through to the final false without reaching the general
        // shelf-type test; e.g. "售賣機" with a "酒類" product gives false.
        if (decorateSetting.decorateName == "冷凍冰箱")
        {
            if (productSetting.productClass == "冷凍類")
            {
                return true;
            }
        }
        else if (decorateSetting.decorateName == "冷藏冰箱")
        {
            if (productSetting.productClass == "冷藏類" || productSetting.productClass == "飲品類" || productSetting.productClass == "酒類")
            {
                return true;
            }
        }
        else if (decorateSetting.decorateName == "方便冰櫃")
        {
            if (productSetting.productClass == "冷藏類" || productSetting.productClass == "飲品類")
            {
                return true;
            }
        }
        else if (decorateSetting.decorateName == "關東煮")
        {
            // These three appliances compare productSortType rather than productClass.
            if (productSetting.productSortType == "關東煮")
            {
                return true;
            }
        }
        else if (decorateSetting.decorateName == "蒸包箱")
        {
            if (productSetting.productSortType == "包子")
            {
                return true;
            }
        }
        else if (decorateSetting.decorateName == "書報架")
        {
            if (productSetting.productClass == "雜誌類")
            {
                return true;
            }
        }
        else if (decorateSetting.decorateName == "售賣機")
        {
            if (productSetting.productClass == "飲品類" || productSetting.productClass == "干貨類")
            {
                return true;
            }
        }
        else if (decorateSetting.decorateName == "茶葉蛋")
        {
            if (productSetting.productSortType == "茶葉蛋")
            {
                return true;
            }
        }
        else if (decorateSetting.decorateType == "干貨架類" || decorateSetting.decorateType == "促消架" || decorateSetting.decorateType == "高級品" || decorateSetting.decorateType == "低價品")
        {
            // Only reached when the name matched none of the appliances above; shelves whose
            // decorateType is one of the four listed types accept these four product classes.
            if (productSetting.productClass == "干貨類" || productSetting.productClass == "日用品類" || productSetting.productClass == "飲品類" || productSetting.productClass == "酒類")
            {
                return true;
            }
        }
        return false;
    }
}
