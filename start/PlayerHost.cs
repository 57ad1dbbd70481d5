// The player: the host's part that Unity and the scenes do. It sets the data path and the clock,
// bakes the data the editor kept in the scenes, registers the scene and prefab builders, and turns
// the input lines click/type/wait into NGUI input and frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using UnityEngine;

public static class PlayerHost
{
    public const string LogoScene = "Logo";
    public const string MainMenuScene = "主菜单";
    public const string GameScene = "游戏3.0";

    // The sheets of data.xls the game reads through GlobalData.
    static readonly string[] Sheets = { "地图设定", "货品", "任务", "招聘", "装备", "声音", "音乐", "广告", "装饰品" };
    static GlobalData.DataGroup s_bakedData;
    static readonly Dictionary<object, string> s_labels = new Dictionary<object, string>();

    [DllImport("libc", SetLastError = true)]
    static extern int setenv(string name, string value, int overwrite);

    // The checkout: the folder that holds src/ and stubs/.
    public static string root
    {
        get
        {
            for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
            {
                if (File.Exists(Path.Combine(d.FullName, "src", "Assembly-CSharp.csproj")))
                {
                    return d.FullName;
                }
            }
            throw new DirectoryNotFoundException("src/Assembly-CSharp.csproj not found above " + AppContext.BaseDirectory);
        }
    }

    // A fresh engine with the data path, clock, PlayerPrefs folder, the Excel driver and the builders.
    public static void Setup(string prefsFolder)
    {
        UnityHost.Reset();
        UnityHost.dataPath = Path.Combine(root, "src");
        UnityHost.frameStep = 1f / 30f;
        UnityHost.prefsFolder = prefsFolder;
        // unixODBC finds the driver stand-in through the odbcinst.ini in this folder.
        setenv("ODBCSYSINI", Path.Combine(root, "stubs", "odbc-excel"), 1);
        UnityHost.RegisterScene(LogoScene, Scenes.BuildLogo);
        UnityHost.RegisterScene(MainMenuScene, Scenes.BuildMainMenu);
        UnityHost.RegisterScene(GameScene, Scenes.BuildGame);
        Prefabs.Register();
    }

    // The editor's bake: one DataUnit per sheet of data.xls, kept by the scenes' GlobalData.
    public static GlobalData.DataGroup BakedData()
    {
        if (s_bakedData == null)
        {
            GlobalData.DataGroup group = new GlobalData.DataGroup();
            foreach (string sheet in Sheets)
            {
                GlobalData.DataUnit unit = new GlobalData.DataUnit();
                unit.LoadDataFormDataTable(Application.dataPath + "/data.xls", sheet);
                group.children.Add(unit);
            }
            s_bakedData = group;
        }
        return s_bakedData;
    }

    // What an inspector button marked [CallFunction] does when pressed in the editor.
    public static void PressInspectorButton(object component, string functionName)
    {
        for (Type t = component.GetType(); t != null; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                CallFunctionAttribute button = (CallFunctionAttribute)Attribute.GetCustomAttribute(f, typeof(CallFunctionAttribute));
                if (button != null && button.functionName == functionName)
                {
                    MethodInfo m = component.GetType().GetMethod(functionName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    m.Invoke(component, button.param.Length == 0 ? null : button.param);
                    return;
                }
            }
        }
        throw new MissingMethodException(component.GetType().Name, functionName);
    }

    // The first scene, as the built game starts.
    public static void Boot()
    {
        UnityHost.LoadLevelNow(LogoScene);
        UnityHost.RunFrame();
    }

    // One input line: click NAME, type TEXT, wait SECONDS.
    public static void Command(string line)
    {
        line = line.Trim();
        int space = line.IndexOf(' ');
        string verb = space < 0 ? line : line.Substring(0, space);
        string arg = space < 0 ? string.Empty : line.Substring(space + 1);
        switch (verb)
        {
            case "click":
                Click(arg);
                break;
            case "type":
                Type(arg);
                break;
            case "wait":
                UnityHost.RunSeconds(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "":
                return;
            default:
                Console.WriteLine("? click NAME | type TEXT | wait SECONDS");
                return;
        }
        PrintChangedLabels();
    }

    // The CD-key panel covers the screen with its collider while it is up: it takes every click
    // that is not on its own buttons, and all typing.
    static CdkeyMenuUI Gate()
    {
        CdkeyMenuUI gate = UnityEngine.Object.FindObjectOfType(typeof(CdkeyMenuUI)) as CdkeyMenuUI;
        return gate != null && gate.gameObject.activeInHierarchy ? gate : null;
    }

    public static void Click(string name)
    {
        GameObject go = FindActive(name);
        if (go == null)
        {
            Console.WriteLine("no active object named " + name);
            return;
        }
        CdkeyMenuUI gate = Gate();
        if (gate != null && !Under(go.transform, gate.transform))
        {
            go = gate.gameObject;
        }
        UICamera.Click(go);
        UnityHost.RunFrame();
    }

    static bool Under(Transform t, Transform parent)
    {
        for (; t != null; t = t.parent)
        {
            if (t == parent)
            {
                return true;
            }
        }
        return false;
    }

    public static void Type(string text)
    {
        CdkeyMenuUI gate = Gate();
        if (gate != null)
        {
            UICamera.selectedObject = gate.input.gameObject;
        }
        UICamera.Type(text);
        UnityHost.RunFrame();
    }

    // The active object of that name, the first in the scene's order.
    public static GameObject FindActive(string name)
    {
        GameObject found = null;
        foreach (Transform t in AllTransforms())
        {
            if (t.name == name && t.gameObject.activeInHierarchy)
            {
                found = t.gameObject;
                break;
            }
        }
        return found;
    }

    static List<Transform> AllTransforms()
    {
        List<Transform> list = new List<Transform>();
        foreach (GameObject go in Roots())
        {
            list.AddRange(go.GetComponentsInChildren<Transform>(true));
        }
        return list;
    }

    static List<GameObject> Roots()
    {
        List<GameObject> roots = new List<GameObject>();
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
        {
            if (t.parent == null)
            {
                roots.Add(t.gameObject);
            }
        }
        return roots;
    }

    // Prints the labels whose text changed since the last look.
    public static void PrintChangedLabels()
    {
        foreach (Transform t in AllTransforms())
        {
            if (!t.gameObject.activeInHierarchy)
            {
                continue;
            }
            foreach (Component c in t.GetComponents<Component>())
            {
                string text = c is UILabel ? ((UILabel)c).text : c is UITTFLabel ? ((UITTFLabel)c).text : null;
                string old;
                if (text != null && (!s_labels.TryGetValue(c, out old) || old != text))
                {
                    s_labels[c] = text;
                    Console.WriteLine("[" + t.name + "] " + text);
                }
            }
        }
    }
}
