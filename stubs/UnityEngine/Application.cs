// Stand-in for Unity's Application, NetworkReachability, SystemInfo, LayerMask, Debug, GUI and
// PlayerPrefs (kept as JSON in playerprefs.json under Application.persistentDataPath).
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Unity also has ReachableViaCarrierDataNetwork; this stub has only these two values.
    /// </summary>
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        public static NetworkReachability internetReachability
        {
            get { return Engine.InternetReachability; }
        }

        // UNITY_PERSISTENT_DATA_PATH, else a folder under the user's home.
        public static string persistentDataPath
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                return string.IsNullOrEmpty(env)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "climber")
                    : env;
            }
        }

        // At the end of the current (or next) frame every object is destroyed and the prefs saved.
        public static void Quit()
        {
            Engine.s_quitRequested = true;
        }
    }

    public static class SystemInfo
    {
        static string s_id;

        // A stable hash of this machine's id.
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_id == null)
                {
                    string seed = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
                    s_id = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(seed))).ToLowerInvariant();
                }
                return s_id;
            }
        }
    }

    public struct LayerMask
    {
        // The game asks for "UI" only.
        public static int NameToLayer(string layerName)
        {
            // Unity maps any layer named in the project, but here every name other than "UI" gives
            // -1.
            return layerName == "UI" ? 5 : -1;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message ?? "Null");
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("[warning] " + (message ?? "Null"));
        }

        public static void LogError(object message)
        {
            Console.WriteLine("[error] " + (message ?? "Null"));
        }
    }

    public static class GUI
    {
        // Kept for the start program in Engine.GuiLabels.
        public static void Label(Rect position, string text)
        {
            // Nothing is drawn here: position is ignored and only the text is kept, whereas Unity
            // draws the label during OnGUI.
            Engine.AddLabel(text);
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_values;   // int or string; null until read from disk

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
                        {
                            foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                            {
                                if (p.Value.ValueKind == JsonValueKind.String)
                                {
                                    s_values[p.Name] = p.Value.GetString();
                                }
                                else if (p.Value.TryGetInt32(out int i))
                                {
                                    s_values[p.Name] = i;
                                }
                            }
                        }
                    }
                }
                return s_values;
            }
        }

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? "";
        }

        public static void DeleteAll()
        {
            Values.Clear();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            var options = new JsonWriterOptions { Indented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            using (var stream = new MemoryStream())
            {
                using (var w = new Utf8JsonWriter(stream, options))
                {
                    w.WriteStartObject();
                    foreach (KeyValuePair<string, object> kv in Values)
                    {
                        if (kv.Value is int i)
                        {
                            w.WriteNumber(kv.Key, i);
                        }
                        else
                        {
                            w.WriteString(kv.Key, (string)kv.Value);
                        }
                    }
                    w.WriteEndObject();
                }
                File.WriteAllBytes(FilePath, stream.ToArray());
            }
        }

        // Forgets the values in memory; the next read loads the file again.
        internal static void Unload()
        {
            s_values = null;
        }
    }
}
