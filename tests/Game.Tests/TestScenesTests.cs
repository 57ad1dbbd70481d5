using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Com;
using Com.Core;
using Com.Data.Pool;
using Serial;
using UnityEngine;
using Xunit;

// J29: the project's own test-scene scripts, each on a GameObject with the inspector values its
// code reads, run by frames. J30: name entry.
public class TestScenesTests
{
    // Runs frames and returns what was logged; an exception the engine caught fails the test.
    static string RunLogged(float seconds)
    {
        System.IO.TextWriter console = System.Console.Out;
        StringWriter log = new StringWriter();
        System.Console.SetOut(log);
        try
        {
            Play.Seconds(seconds);
        }
        finally
        {
            System.Console.SetOut(console);
        }
        Assert.DoesNotContain("Error:", log.ToString());
        return log.ToString();
    }

    static T Private<T>(object o, string field)
    {
        return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
    }

    [Fact]
    public void TestScenesLogTheirDataAndBuildTheirMeshesLabelsAndParticles()
    {
        Play.MainMenu();
        // The scenes' own assets: a workbook with the sheet 咒文 and an XML text with 简介.
        string assets = Path.Combine(Play.dataPath, "assets");
        Directory.CreateDirectory(Path.Combine(assets, "Resources"));
        File.Copy(Path.Combine(PlayerHost.root, "tests", "Game.Tests", "TestExcelReader.xls"), Path.Combine(assets, "Data.xls"));
        StringBuilder xml = new StringBuilder("<Data>");
        for (int i = 0; i < 4; i++)
        {
            xml.Append("<Row><Cell name=\"名称\">貨品" + i + "</Cell><Cell name=\"简介\">第" + i + "項</Cell></Row>");
        }
        File.WriteAllText(Path.Combine(assets, "Resources", "TestImporter.xml"), xml.Append("</Data>").ToString());
        UnityHost.dataPath = assets;

        Font font = new Font("TestFont");
        Test test = new GameObject("Test").AddComponent<Test>();
        test.font = font;
        test.isDebug = true;
        new GameObject("TestGlobalData").AddComponent<TestGlobalData>();
        TestImporter importer = new GameObject("TestImporter").AddComponent<TestImporter>();
        importer.text = Resources.Load("TestImporter") as TextAsset;
        new GameObject("TestExcelReader").AddComponent<TestExcelReader>();
        GameObject fontObject = new GameObject("TestFont");
        MeshFilter meshFilter = fontObject.AddComponent<MeshFilter>();
        fontObject.AddComponent<MeshRenderer>();
        TestFont testFont = fontObject.AddComponent<TestFont>();
        testFont.font = font;
        testFont.data = "便利店";
        GameObject labelObject = new GameObject("TestUITTFLabel");
        TestUITTFLabel testLabel = labelObject.AddComponent<TestUITTFLabel>();
        testLabel.font = font;
        testLabel.ttfLabel = labelObject.AddComponent<UITTFLabel>();
        GameObject particleObject = new GameObject("TestParticle");
        particleObject.AddComponent<ParticleSystem>();
        TestParticle particle = particleObject.AddComponent<TestParticle>();

        string log = RunLogged(0.1f);

        // Test: one glyph report per size, once.
        Assert.Equal(7, log.Split("我 ").Length - 1);
        Assert.Contains("我 120     <color=#00C691>x : </color>", log);
        Assert.False(test.isDebug);
        // TestGlobalData: the building of every row of 地图设定.
        StoreSettingData stores = (StoreSettingData)Object.FindObjectOfType(typeof(StoreSettingData));
        foreach (StoreSettingData.StoreData store in stores.allStoreSettings)
        {
            Assert.Contains(store.building + "\n", log);
        }
        // TestImporter: 简介 of the fourth record; TestExcelReader: the columns of 咒文.
        Assert.Contains("第3項\n", log);
        Assert.Contains("名称\n效果\n消耗\n", log);

        // TestFont: a quad per character, as wide as the glyphs; isInit rebuilds at the new size.
        Assert.Same(font.material, fontObject.renderer.sharedMaterial);
        Assert.Equal(12, meshFilter.sharedMesh.vertices.Length);
        Assert.Equal(new[] { 0, 1, 2, 2, 3, 0 }, meshFilter.sharedMesh.triangles[0..6]);
        Assert.Equal(60f, meshFilter.sharedMesh.bounds.size.x, 3);
        testFont.size = 40;
        testFont.isInit = true;
        RunLogged(0.04f);
        Assert.Equal(120f, meshFilter.sharedMesh.bounds.size.x, 3);

        Assert.Same(font, testLabel.ttfLabel.font);
        Assert.Equal("TestUITTFLabel", testLabel.ttfLabel.text);

        // TestParticle: ten points from x 0 to 1, red as x.
        ParticleSystem.Particle[] points = Private<ParticleSystem.Particle[]>(particle, "points");
        Assert.Equal(10, points.Length);
        Assert.Equal(1f, points[9].position.x, 4);
        Assert.Equal(255, points[9].color.r);
        Assert.Equal(0, points[0].color.r);
    }

    [Fact]
    public void TestScenesPoolTweenQueueAndValidate()
    {
        Play.Setup();
        new GameObject("ObjectPool").AddComponent<ObjectPool>();
        new GameObject("TestObjectPool").AddComponent<TestObjectPool>();
        TestMotion motion = new GameObject("TestMotion").AddComponent<TestMotion>();
        AStarManager map = new GameObject("AStar").AddComponent<AStarManager>();
        map.nodes = new bool[7 * 5];
        map.InitMap(7, 5);
        TestCharacterQueue queueTest = new GameObject("TestCharacterQueue").AddComponent<TestCharacterQueue>();
        queueTest.aStarManager = map;
        queueTest.queueManager = new PayQueueManager();
        TestSerialKey serialKey = new GameObject("TestSerialKey").AddComponent<TestSerialKey>();
        RunLogged(0.04f);

        // TestObjectPool: ten spawns, each returned first, made one object.
        Assert.Equal(1, Private<int>(ObjectPool.IN.FindObjectPool<AStarAgentFeature>(), "m_total"));

        // TestSerialKey: its key validates with its own password, not with the CD-key panel's.
        Assert.Equal(29, serialKey.cdKey.Length);
        Assert.True(SerialKey.Validate(serialKey.cdKey, serialKey.passwordByte));
        Assert.False(SerialKey.Validate(serialKey.cdKey, Encoding.Unicode.GetBytes("YOUR_SERIAL_KEY_PASSWORD")));

        // TestCharacterQueue: a left click lays the queue of a register out to its 10 spots.
        PayQueue queue = queueTest.queueManager.NewCharacterQueue(3, 0, null, null);
        Input.SetMouseButton(0, true);
        RunLogged(0.04f);
        Input.SetMouseButton(0, false);
        Assert.Equal(10, queue.queuePoint.Count);

        // TestMotion: F1 pauses the turn, F2 resumes it; it ends facing back after 6 s.
        Input.SetKey(KeyCode.F1, true);
        RunLogged(1f);
        Input.SetKey(KeyCode.F1, false);
        Quaternion paused = motion.transform.localRotation;
        RunLogged(1f);
        Assert.Equal(paused, motion.transform.localRotation);
        Input.SetKey(KeyCode.F2, true);
        RunLogged(0.04f);
        Input.SetKey(KeyCode.F2, false);
        string log = RunLogged(6f);
        Assert.Contains("Complete\n", log);
        Assert.True(Vector3.Angle(motion.transform.forward, new Vector3(0f, 0f, -1f)) < 0.1f);
    }

    [Fact]
    public void TypedNameReachesTheUserWithoutTheCaret()
    {
        Play.MainMenu();
        Com.UI.MainMenu.InputNameUI nameEntry = GameRootManager.IN.mainMenuUI.inputNameUI;
        nameEntry.Active();
        Play.Type("初次游戏_输入名称", "阿明X");
        Play.Type("初次游戏_输入名称", "\b");
        Assert.Equal("阿明|", nameEntry.label.text);
        Assert.Equal("阿明", GameRootManager.IN.user.name);
        UICamera.selectedObject = null;
        UnityHost.RunFrame();
        Assert.Equal("阿明", nameEntry.label.text);

        // Reopened, the entry starts from the user's name.
        nameEntry.InActive();
        nameEntry.Active();
        Play.Type("初次游戏_输入名称", "2");
        Assert.Equal("阿明2", GameRootManager.IN.user.name);

        // The OS X field copies what is typed into it back to its label, up to 4 bytes where a
        // three-byte character counts as 2.
        GameObject field = new GameObject("名称输入OSX");
        field.AddComponent<BoxCollider>().size = new Vector3(200f, 30f, 1f);
        UITTFLabel label = field.AddComponent<UITTFLabel>();
        label.text = "店長";
        UITTFInputOSX osx = field.AddComponent<UITTFInputOSX>();
        osx.mainCamera = UICamera.mainCamera;
        osx.limit = 4;
        RunLogged(0.1f);
        GUI.Type("\b\bab");
        RunLogged(0.04f);
        Assert.Equal("ab", label.text);
        GUI.Type("長c");
        RunLogged(0.04f);
        Assert.Equal("ab長", label.text);
    }
}
