// Stand-ins for Unity's Time, Application, Resources, PlayerPrefs, Debug, Screen, Cursor and
// QualitySettings. The clock runs on the host's fixed frame step; Debug writes to standard output.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        static float s_deltaTime;
        static float s_realtime;

        public static float timeScale = 1f;

        public static float deltaTime
        {
            get { return s_deltaTime; }
        }

        public static float realtimeSinceStartup
        {
            get { return s_realtime; }
        }

        internal static void Advance(float step)
        {
            s_deltaTime = step * timeScale;
            s_realtime += step;
        }

        internal static void Reset()
        {
            s_deltaTime = s_realtime = 0;
            timeScale = 1f;
        }
    }

    public static class Application
    {
        internal static string s_dataPath = ".";
        internal static string s_loadedLevelName = string.Empty;

        public static string dataPath
        {
            get { return s_dataPath; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static string loadedLevelName
        {
            get { return s_loadedLevelName; }
        }

        public static void LoadLevel(string name)
        {
            UnityHost.RequestLoad(name);
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            UnityHost.quitRequested = true;
        }

        public static void OpenURL(string url)
        {
            // This stub only logs the address, while Unity opens it in the system's browser.
            Debug.Log("Application.OpenURL " + url);
        }
    }

    public static class Resources
    {
        // A file under <dataPath>/Resources/ by its path without extension, or a prefab the host registered.
        public static Object Load(string path)
        {
            Object prefab = UnityHost.LoadPrefab(path);
            if (prefab != null)
            {
                return prefab;
            }
            string root = Path.Combine(Application.dataPath, "Resources");
            string file = Path.Combine(root, path);
            string name = Path.GetFileName(path);
            if (File.Exists(file + ".txt") || File.Exists(file + ".xml") || File.Exists(file + ".bytes"))
            {
                string found = File.Exists(file + ".txt") ? file + ".txt" : File.Exists(file + ".xml") ? file + ".xml" : file + ".bytes";
                TextAsset text = new TextAsset(File.ReadAllBytes(found));
                text.name = name;
                return text;
            }
            if (File.Exists(file + ".png"))
            {
                Texture2D tex = Texture2D.FromPng(File.ReadAllBytes(file + ".png"));
                tex.name = name;
                return tex;
            }
            if (File.Exists(file + ".wav"))
            {
                AudioClip clip = AudioClip.FromWav(File.ReadAllBytes(file + ".wav"));
                clip.name = name;
                return clip;
            }
            return null;
        }

        /// <summary>
        /// Does nothing in this stub, while Unity unloads the asset from memory; UnloadUnusedAssets
        /// below is likewise empty.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }

        public static void UnloadUnusedAssets()
        {
        }
    }

    public class TextAsset : Object
    {
        byte[] m_bytes;

        internal TextAsset(byte[] bytes)
        {
            m_bytes = bytes;
        }

        public string text
        {
            get { return new System.Text.UTF8Encoding(false).GetString(m_bytes).TrimStart('\uFEFF'); }
        }
    }

    // Kept in a file under the folder the host sets, one "key<TAB>value" line each.
    public static class PlayerPrefs
    {
        internal static string s_folder;
        internal static Dictionary<string, string> s_values;

        static string FilePath
        {
            get { return Path.Combine(s_folder ?? Path.GetTempPath(), "PlayerPrefs.txt"); }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                            {
                                s_values[line.Substring(0, tab)] = line.Substring(tab + 1);
                            }
                        }
                    }
                }
                return s_values;
            }
        }

        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
        }

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        /// <summary>
        /// This stub rewrites the whole file on each call, while Unity keeps changes in memory
        /// until PlayerPrefs.Save or quit.
        /// </summary>
        public static void SetString(string key, string value)
        {
            Values[key] = value;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in Values)
            {
                lines.Add(pair.Key + "\t" + pair.Value);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, lines);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogWarning(object message, Object context)
        {
            LogWarning(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        /// <summary>
        /// Draws nothing here, while Unity shows the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
    }

    public static class Screen
    {
        public static int width = 1024;
        public static int height = 768;
        public static bool fullScreen;

        public static Resolution currentResolution
        {
            // Always 1920 × 1080 at 60 Hz in this stub, whatever the machine, while Unity reports
            // the display's actual mode.
            get { return new Resolution { width = 1920, height = 1080, refreshRate = 60 }; }
        }

        // The player has no display to fill: the size is taken, full screen is not, so the game
        // runs windowed here (and the Windows IME drawing that full screen turns on stays off).
        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
        }
    }

    public enum CursorMode
    {
        ForceSoftware = 1
    }

    public static class Cursor
    {
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
        }
    }

    public static class QualitySettings
    {
        /// <summary>
        /// Ignored in this stub, while Unity switches to the given quality level.
        /// </summary>
        public static void SetQualityLevel(int index)
        {
        }
    }
}
