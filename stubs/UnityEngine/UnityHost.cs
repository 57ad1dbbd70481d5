// The host side of the stand-in engine, the part the player and the tests call: runs frames with a
// fixed step, holds the scene and prefab builders, the data path and the PlayerPrefs folder.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class UnityHost
    {
        static readonly List<string> s_sceneNames = new List<string>();
        static readonly Dictionary<string, Action> s_sceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> s_prefabBuilders = new Dictionary<string, Func<GameObject>>();
        internal static readonly Dictionary<string, Object> s_prefabs = new Dictionary<string, Object>();
        static readonly List<Object> s_toDestroy = new List<Object>();
        static string s_levelToLoad;

        internal static bool buildingAsset;
        // While a scene is being built, Awake waits until all of it exists, as when Unity loads one.
        internal static bool loadingScene;

        // Seconds per frame.
        public static float frameStep = 1f / 30f;
        // Set by Application.Quit.
        public static bool quitRequested;
        // Exceptions thrown by game code inside a message; the host decides what to do with them.
        public static Action<Exception> onException = delegate(Exception e) { Debug.LogError(e.ToString()); };

        public static string dataPath
        {
            get { return Application.s_dataPath; }
            set { Application.s_dataPath = value; }
        }

        public static string prefsFolder
        {
            get { return PlayerPrefs.s_folder; }
            set { PlayerPrefs.s_folder = value; }
        }

        // Forgets every object, builder, input and clock: a fresh engine.
        public static void Reset()
        {
            foreach (GameObject go in GameObject.s_scene.ToArray())
            {
                if (go.transform.parent == null)
                {
                    Object.DestroyImmediate(go);
                }
            }
            GameObject.s_scene.Clear();
            s_sceneNames.Clear();
            s_sceneBuilders.Clear();
            s_prefabBuilders.Clear();
            s_prefabs.Clear();
            s_toDestroy.Clear();
            s_levelToLoad = null;
            quitRequested = false;
            frameStep = 1f / 30f;
            Screen.width = 1024;
            Screen.height = 768;
            Screen.fullScreen = false;
            Time.Reset();
            Input.Reset();
            Application.s_loadedLevelName = string.Empty;
            PlayerPrefs.s_values = null;
        }

        // Scenes get their index in the order they are registered, as in the build settings.
        public static void RegisterScene(string name, Action build)
        {
            if (!s_sceneBuilders.ContainsKey(name))
            {
                s_sceneNames.Add(name);
            }
            s_sceneBuilders[name] = build;
        }

        // Names a user layer (8 to 31) for LayerMask.NameToLayer, as the project's layer settings do.
        public static void SetLayerName(int layer, string name)
        {
            LayerMask.s_names[layer] = name;
        }

        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            s_prefabBuilders[path] = build;
        }

        internal static Object LoadPrefab(string path)
        {
            Object prefab;
            if (s_prefabs.TryGetValue(path, out prefab))
            {
                return prefab;
            }
            Func<GameObject> build;
            if (!s_prefabBuilders.TryGetValue(path, out build))
            {
                return null;
            }
            buildingAsset = true;
            try
            {
                prefab = build();
            }
            finally
            {
                buildingAsset = false;
            }
            s_prefabs[path] = prefab;
            return prefab;
        }

        // Builds a GameObject tree as an asset: outside the scene, never updated, cloned by Instantiate.
        public static GameObject BuildAsset(Func<GameObject> build)
        {
            bool previous = buildingAsset;
            buildingAsset = true;
            try
            {
                return build();
            }
            finally
            {
                buildingAsset = previous;
            }
        }

        internal static void DestroyAtEndOfFrame(Object obj)
        {
            if (!s_toDestroy.Contains(obj))
            {
                s_toDestroy.Add(obj);
            }
        }

        internal static void RequestLoad(string name)
        {
            if (!s_sceneBuilders.ContainsKey(name))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            s_levelToLoad = name;
        }

        // Loads a scene now: what is not kept goes, the builder runs, then OnLevelWasLoaded.
        public static void LoadLevelNow(string name)
        {
            s_levelToLoad = null;
            foreach (GameObject go in GameObject.s_scene.ToArray())
            {
                if (go.transform.parent == null && !go.m_dontDestroyOnLoad)
                {
                    Object.DestroyImmediate(go);
                }
            }
            int index = s_sceneNames.IndexOf(name);
            Application.s_loadedLevelName = name;
            List<GameObject> kept = new List<GameObject>(GameObject.s_scene);
            loadingScene = true;
            try
            {
                s_sceneBuilders[name]();
            }
            finally
            {
                loadingScene = false;
            }
            foreach (GameObject go in GameObject.s_scene.ToArray())
            {
                if (go.transform.parent == null && !kept.Contains(go))
                {
                    go.ActivateTree();
                }
            }
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.isActiveAndEnabled)
                {
                    mb.Invoke("OnLevelWasLoaded", index);
                }
            }
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in GameObject.s_scene.ToArray())
            {
                foreach (Component c in go.m_components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null)
                    {
                        list.Add(mb);
                    }
                }
            }
            return list;
        }

        // One frame: Start where due, Update, LateUpdate, OnGUI, then deferred destroys and level loads.
        public static void RunFrame()
        {
            Time.Advance(frameStep);
            Input.BeginFrame();
            List<MonoBehaviour> all = Behaviours();
            foreach (MonoBehaviour mb in all)
            {
                if (!mb.m_started && mb.isActiveAndEnabled && !mb.m_destroyed)
                {
                    mb.m_started = true;
                    mb.Invoke("Start", null);
                }
            }
            Call(all, "Update");
            Animation.UpdateAll(Time.deltaTime);
            AudioSource.UpdateAll();
            Call(all, "LateUpdate");
            Call(all, "OnGUI");
            foreach (Object o in s_toDestroy.ToArray())
            {
                o.DestroyNow();
            }
            s_toDestroy.Clear();
            Input.EndFrame();
            if (s_levelToLoad != null)
            {
                LoadLevelNow(s_levelToLoad);
            }
        }

        static void Call(List<MonoBehaviour> all, string message)
        {
            foreach (MonoBehaviour mb in all)
            {
                if (mb.m_started && mb.isActiveAndEnabled && !mb.m_destroyed)
                {
                    mb.Invoke(message, null);
                }
            }
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !quitRequested; i++)
            {
                RunFrame();
            }
        }

        public static void RunSeconds(float seconds)
        {
            RunFrames(Mathf.CeilToInt(seconds / frameStep));
        }

        internal static void ReportException(Exception e)
        {
            onException(e);
        }
    }
}
