/*
 * Checks the core services against hand-built data: GlobalData sheet selection and typed cell
 * reads, the XML importer, the scaled and unscaled Timer clocks, and ObjectPool reuse. Every test
 * but the XML one first calls UnityHost.Reset, since GlobalData.inst, ObjectPool.IN and the Timer
 * clocks are shared per process.
 */
using System.Data;
using Com.Data.Pool;
using Com.Data.Xml;
using UnityEngine;
using Xunit;

public class CoreTests
{
    /// <summary>
    /// The first array gives the column names and each later array is one row, so at least one
    /// array must be passed.
    /// </summary>
    static GlobalData.DataUnit Unit(string name, params string[][] rows)
    {
        DataTable table = new DataTable();
        foreach (string column in rows[0])
        {
            table.Columns.Add(column);
        }
        for (int r = 1; r < rows.Length; r++)
        {
            table.Rows.Add(rows[r]);
        }
        GlobalData.DataUnit unit = new GlobalData.DataUnit();
        unit.name = name;
        unit.LoadDataFormDataTable(table);
        return unit;
    }

    [Fact]
    public void GlobalDataGotoSelectsSheetAndReadsTypedCells()
    {
        UnityHost.Reset();
        GlobalData data = new GameObject("GlobalData").AddComponent<GlobalData>();
        Assert.Same(data, GlobalData.inst);
        data.rootGroup.children.Add(Unit("货品", new[] { "名称", "价格", "折扣" }, new[] { "可乐", "25", "0.5" }, new[] { "面包", "30", "" }));
        data.rootGroup.children.Add(Unit("声音", new[] { "名称" }, new[] { "Ok" }));
        // SetParent gives each child its parent link, which the next line checks.
        data.SetParent(data.rootGroup);
        Assert.Same(data.rootGroup, data.rootGroup.children[0].parent);

        data.Goto("货品");
        Assert.Equal("面包", data.GetValue(1, "名称"));
        Assert.Equal(30, data.GetIntValue(1, "价格"));
        Assert.Equal(0.5f, data.GetFloatValue(0, "折扣"));
        Assert.Equal("", data.GetValue(1, "折扣"));
        // A missing column reads as null, while an empty cell reads as "".
        Assert.Null(data.GetValue(0, "没有的列"));

        // A missing sheet leaves the previous one selected.
        data.Goto("没有的表");
        Assert.Equal("可乐", data.GetValue(0, "名称"));
        data.Goto("声音");
        Assert.Equal("Ok", data.GetValue(0, "名称"));
    }

    [Fact]
    public void XmlImporterReadsColumnsFromTheFirstRecord()
    {
        XMLData data = XMLDataImporter.ParseXml(
            "<Data><row><cell 列=\"名称\">阿明</cell><cell 列=\"简介\">新人</cell></row>" +
            "<row><cell 列=\"名称\">小美</cell><cell 列=\"简介\">老手</cell></row></Data>");

        Assert.Equal(2, data.count);
        Assert.Equal("小美", data.GetValue(1, "名称"));
        Assert.Equal("新人", data.GetValue(0, "简介"));
        // Unlike GlobalData, a missing column here reads as an empty string.
        Assert.Equal(string.Empty, data.GetValue(0, "年龄"));
    }

    [Fact]
    public void TimerScaledClockStopsAtZeroScaleWhileAppClockRuns()
    {
        UnityHost.Reset();
        UnityHost.frameStep = 0.1f;
        new GameObject("Timer").AddComponent<Timer>();
        UnityHost.RunFrames(3);
        Assert.Equal(0.3f, Timer.time, 3);
        Assert.Equal(0.1f, Timer.deltaTime, 3);

        // The scale is stored as its absolute value, so one 0.1 s frame adds 0.2: 0.3 + 0.2 = 0.5.
        Timer.timeScale = -2;
        Assert.Equal(2f, Timer.timeScale);
        UnityHost.RunFrames(1);
        Assert.Equal(0.5f, Timer.time, 3);

        // At scale 0 the scaled clock holds at 0.5, but the app clock still gains 0.1 per frame,
        // 0.2 over two frames.
        Timer.timeScale = 0;
        float appTime = Timer.appTime;
        UnityHost.RunFrames(2);
        Assert.Equal(0.5f, Timer.time, 3);
        Assert.Equal(0f, Timer.deltaTime);
        Assert.Equal(appTime + 0.2f, Timer.appTime, 3);
        Assert.Equal(0.1f, Timer.appDeltaTime, 3);
    }

    [Fact]
    public void ObjectPoolReusesReturnedObjectsAndRejectsOtherTypes()
    {
        UnityHost.Reset();
        ObjectPool pool = new GameObject("Pool").AddComponent<ObjectPool>();
        Assert.Same(pool, ObjectPool.IN);
        // Before CreatePool registers the type, a spawn gives null.
        Assert.Null(pool.SpawnObject<AStarAgentFeature>());

        pool.CreatePool(typeof(AStarAgentFeature));
        AStarAgentFeature first = pool.SpawnObject<AStarAgentFeature>();
        Assert.NotNull(first);
        pool.ReturnObject<AStarAgentFeature>(first);
        Assert.Same(first, pool.SpawnObject<AStarAgentFeature>());
        // The returned object is handed out once; the next spawn with the pool empty makes a new
        // one.
        Assert.NotSame(first, pool.SpawnObject<AStarAgentFeature>());

        // An object of another type given back is never handed out as the feature.
        pool.FindObjectPool<AStarAgentFeature>().Return("not a feature");
        Assert.NotSame("not a feature", pool.SpawnObject<AStarAgentFeature>());
    }
}
