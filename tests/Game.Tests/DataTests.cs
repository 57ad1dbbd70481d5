using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.IO;
using Common.Data;
using UnityEngine;
using Xunit;

// J28: the bake of data.xls, as the game scene runs it (PlayerHost.BakedData and the inspector
// buttons of RuntimeGame and StoreSettingData), through the Excel ODBC driver on src/data.xls.
// Expected values are the rows /work/notes/make-data-xls.js writes.
public class DataTests
{
    // A row type for ExcelDB.Table's bool and int conversions (no game type has a bool column).
    public class ProductRow
    {
        public string name;
        public bool high;
        public int basePrice;
    }

    static string Xls
    {
        get { return Application.dataPath + "/data.xls"; }
    }

    [Fact]
    public void GameSceneBakesTheSheetsAndEveryLoaderFromDataXls()
    {
        RuntimeGame game = Play.Game();
        GlobalData data = GlobalData.inst;

        // One unit per sheet; typed reads by column name.
        data.Goto("地图设定");
        Assert.Equal(8, data.unit.rowNum);
        Assert.Equal(12000, data.GetIntValue(0, "附近人口"));
        Assert.Equal(2000000, data.GetIntValue(7, "費用"));
        data.Goto("广告");
        Assert.Equal("門口 DM", data.GetValue(0, "廣告名"));
        Assert.Equal(0.1f, data.GetFloatValue(0, "EFFECT"));
        Assert.Equal(2100f, data.GetFloatValue(4, "TIME"));

        // 货品: the two header rows are skipped; three levels from base, lv1 and lv2 columns.
        List<ProductSettingData> products = game.gameData.SETTING_Product;
        Assert.Equal(18, products.Count);
        ProductSettingData chips = products[0];
        Assert.Equal("洋芋片", chips.productName);
        Assert.Equal(0, chips.UID);
        Assert.False(chips.isHighClass);
        Assert.Equal("干貨類", chips.productClass);
        Assert.Equal("零食", chips.productSortType);
        Assert.Equal(3, chips.productLevel.Count);
        Assert.Equal(new[] { 0f, 0f, 35f, 20f }, Level(chips, 0));
        Assert.Equal(new[] { 5000f, 300f, 42f, 22f }, Level(chips, 1));
        Assert.Equal(new[] { 10000f, 800f, 49f, 24f }, Level(chips, 2));
        ProductSettingData chocolate = products[3];
        Assert.Equal("巧克力", chocolate.productName);
        Assert.True(chocolate.isHighClass);
        Assert.Equal(20000f, chocolate.GetUpgradePrice(1));
        Assert.Equal("茶葉蛋", products[17].productName);

        // 装饰品 through ExcelDB: ints and floats parsed, empty cells as "", 中 → 1, 大 → 2.
        List<DecorateSettingData> decorates = game.gameData.SETTING_Decorate;
        Assert.Equal(31, decorates.Count);
        DecorateSettingData wood = decorates[4];
        Assert.Equal(1005, wood.UID);
        Assert.Equal("饰品", wood.decorateClass);
        Assert.Equal("木紋", wood.decorateName);
        Assert.Equal(20000f, wood.price);
        Assert.Equal(50, wood.effectParseData_1);
        Assert.Equal(string.Empty, wood.modelType);
        Assert.Equal(string.Empty, wood.effectParseData);
        DecorateSettingData small = decorates[11], middle = decorates[12], large = decorates[13];
        Assert.Equal("雙邊貨架", large.decorateName);
        Assert.Equal(new[] { "小", "中", "大" }, new[] { small.decorateLevelString, middle.decorateLevelString, large.decorateLevelString });
        Assert.Equal(new[] { 0, 1, 2 }, new[] { small.decorateLevel, middle.decorateLevel, large.decorateLevel });
        Assert.Equal(new[] { 3, 20, 2 }, new[] { small.productTypeLimit, small.limitOfProduct, small.decorateVolume });
        Assert.Equal("干貨類、日用品類、飲品類、酒類", small.suitableProduct);
        Assert.Equal("消费量加乘_2", decorates[14].effectParseData);

        // 装备: 壹開始 is on sale from the start; 滿意值N unlocks at N; a mission unlock gives -1.
        List<SettingEquipment> equipment = game.gameData.SETTING_Equipment;
        Assert.Equal(11, equipment.Count);
        Assert.False(equipment[0].isLock);
        Assert.Equal(-1, equipment[0].unlockHappy);
        Assert.Equal("maozi-1(1)", equipment[0].equipFileName);
        Assert.Equal(1, equipment[0].equipPropertyValue);
        Assert.Equal(1000f, equipment[0].price);
        Assert.True(equipment[3].isLock);
        Assert.Equal(3000, equipment[3].unlockHappy);
        Assert.True(equipment[6].isLock);
        Assert.Equal(-1, equipment[6].unlockHappy);
        Assert.Equal(10, equipment[10].UID);

        // 任务: every row; the reward text gives happiness; active only when the condition has 無.
        List<GameMission.Mission> missions = game.player.storeMission.missions;
        Assert.Equal(33, missions.Count);
        Assert.Equal(6, missions[6].no);
        Assert.Equal("招聘店長", missions[6].name);
        Assert.Equal(300, missions[6].happy);
        Assert.Equal(20000, missions[6].money);
        Assert.False(missions[6].isActive);
        Assert.True(missions[0].isActive);
        Assert.False(missions[19].isActive);
        Assert.True(missions[32].isActive);

        // 地图设定 by position, in sheet order.
        List<StoreSettingData.StoreData> stores = game.storeSettingData.allStoreSettings;
        Assert.Equal(new[] { "住宅區", "學校", "醫院", "夜市", "商業區", "海洋公園", "臺北火車站", "101大樓" },
            stores.ConvertAll(s => s.name).ToArray());
        Assert.Equal("1", stores[0].ID);
        Assert.Equal(new[] { 22000, 9000, 2000000 }, new[] { stores[7].population, stores[7].consumptivePower, stores[7].money });
        Assert.Equal("完成任務：開設分店2", stores[7].condition);

        // The customer settings, from the XML GameData.LoadFromFile reads.
        CharacterSettingData characters = game.gameData.SETTING_Character;
        Assert.Equal(8, characters.groups.Count);
        CharacterSettingData.CharacterSet wife = characters.FindGroup("住宅區").FindSet("主妇");
        Assert.False(wife.isMan);
        Assert.Equal(40, wife.people);
        Assert.Equal(CharacterSettingData.RequirementType.CLASS, wife.requirement[0].type);
        Assert.Equal("日用品類", wife.requirement[0].name);
        Assert.Equal(40f, wife.requirement[0].percent);
        Assert.NotNull(characters.FindGroup("101大樓"));
    }

    [Fact]
    public void ExcelDbConvertsBoolsAndNumbersAndSkipsACellThatDoesNotParse()
    {
        Play.Setup();
        List<ProductRow> rows = ExcelDB.Table<ProductRow>(Xls, "货品", "name=名称", "high=高级品", "basePrice=基础价格");

        Assert.Equal(20, rows.Count);
        // Header rows: "isHighClass" is false, "是/否" holds 是 so it is true; the text price is
        // logged and left 0, the other fields of the row still filled.
        Assert.Equal("productName", rows[0].name);
        Assert.False(rows[0].high);
        Assert.Equal(0, rows[0].basePrice);
        Assert.True(rows[1].high);
        Assert.Equal("洋芋片", rows[2].name);
        Assert.False(rows[2].high);
        Assert.Equal(35, rows[2].basePrice);
        Assert.True(rows[5].high);
        Assert.Equal(120, rows[5].basePrice);

        // Read sideways (a record per column), a bool field takes its labelled row by the same rule.
        DataTable sheet = ExcelReader.Load(Xls, "货品");
        List<ProductRow> columns = ExcelDB.VertTable<ProductRow>(Xls, "货品", "high=" + sheet.Rows[1][0]);
        Assert.Equal(sheet.Columns.Count - 1, columns.Count);
        Assert.True(columns[sheet.Columns.IndexOf("高级品") - 1].high);
        Assert.False(columns[sheet.Columns.IndexOf("基础价格") - 1].high);
    }

    [Fact]
    public void MissingSheetThrowsFromTheDriverAndMissingFileIsLoggedByTheDataUnit()
    {
        Play.Setup();
        Assert.Throws<OdbcException>(() => ExcelReader.Load(Xls, "没有这页"));
        Assert.Throws<OdbcException>(() => ExcelDB.Table<ProductRow>(Xls, "没有这页", "name=名称"));
        DataTable stores = ExcelReader.Load(Xls, "地图设定");
        Assert.Equal(8, stores.Rows.Count);
        Assert.Equal("地方名", stores.Columns[1].ColumnName);

        string missing = Path.Combine(Play.dataPath, "missing.xls");
        GlobalData.DataUnit unit = new GlobalData.DataUnit();
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            unit.LoadDataFormDataTable(missing, "地图设定");
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("Error: 文件[" + missing + "]不存在", log.ToString());
        Assert.Null(unit.name);
        Assert.Equal(0, unit.rowNum);
        Assert.Null(unit.data);
    }

    // upgradePrice, upgradeHappy, sellingPrice, boughtPrice of one level.
    static float[] Level(ProductSettingData product, int level)
    {
        ProductSettingData.LevelData l = product.productLevel[level];
        return new[] { l.upgradePrice, l.upgradeHappy, l.sellingPrice, l.boughtPrice };
    }
}
