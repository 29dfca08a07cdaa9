// Stand-in for the Unity engine's Application, PlayerPrefs, WWW and AndroidJavaClass.
// Settings (environment variables): PLAYERPREFS_FILE, PERSISTENT_DATA_PATH, NOTICE_SERVER_PORT.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Application
    {
        static readonly List<string> screenshots = new List<string>();
        static readonly byte[] BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        public static int targetFrameRate { get; set; }
        /// <summary>
        /// The language is always Japanese here, whereas Unity reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.Japanese; } }
        public static int loadedLevel { get { return Engine.loadedLevel; } }
        public static string loadedLevelName { get { return Engine.SceneName(Engine.loadedLevel); } }
        public static string persistentDataPath
        {
            get
            {
                // The folder comes from the PERSISTENT_DATA_PATH setting or a folder named
                // persistent under the working directory, and it is created on each read, whereas
                // Unity gives a fixed folder chosen by the platform.
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Path.GetFullPath("persistent");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void LoadLevel(string name) { Engine.RequestLoad(name); }
        public static void LoadLevel(int index) { Engine.RequestLoad(index); }
        /// <summary>
        /// The URL is only logged, whereas Unity opens it in the device's browser or in an app.
        /// </summary>
        public static void OpenURL(string url) { Engine.Log("OpenURL: " + url); }
        public static void Quit()
        {
            PlayerPrefs.Save();
            Engine.Log("Application.Quit");
            // The process is not ended here, unlike Unity: the flag only stops Engine.Run from
            // starting more frames.
            Engine.QuitRequested = true;
        }

        /// <summary>Writes the picture at the end of the frame; with no renderer it is a blank PNG.</summary>
        public static void CaptureScreenshot(string filename) { screenshots.Add(Path.Combine(persistentDataPath, filename)); }

        internal static void EndOfFrame()
        {
            foreach (string path in screenshots) File.WriteAllBytes(path, BlankPng);
            screenshots.Clear();
        }
    }

    /// <summary>Kept in a readable JSON file named by the setting PLAYERPREFS_FILE.</summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }
        static Store store;

        public static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? Path.GetFullPath("playerprefs.json"); }
        }
        static Store Data
        {
            get
            {
                if (store == null)
                    store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
                return store;
            }
        }
        /// <summary>Reads the file again at the next call.</summary>
        public static void Reload() { store = null; }

        public static int GetInt(string key, int defaultValue = 0) { int v; return Data.ints.TryGetValue(key, out v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { float v; return Data.floats.TryGetValue(key, out v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { string v; return Data.strings.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { DeleteKey(key); Data.ints[key] = value; }
        public static void SetFloat(string key, float value) { DeleteKey(key); Data.floats[key] = value; }
        public static void SetString(string key, string value) { DeleteKey(key); Data.strings[key] = value; }
        public static bool HasKey(string key) { return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key); }
        public static void DeleteKey(string key) { Data.ints.Remove(key); Data.floats.Remove(key); Data.strings.Remove(key); }
        public static void DeleteAll() { store = new Store(); }
        public static void Save()
        {
            string dir = Path.GetDirectoryName(FilePath);
            if (dir != string.Empty) Directory.CreateDirectory(dir);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, new JsonSerializerOptions
            {
                WriteIndented = true,
                Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping
            }));
        }
    }

    /// <summary>A real HTTP GET, finished when the constructor returns. The host notice.example is
    /// sent to the notice-server stand-in on 127.0.0.1 at the port NOTICE_SERVER_PORT (8931).</summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        public string text { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return true; } }

        public WWW(string url)
        {
            UriBuilder uri = new UriBuilder(url);
            if (uri.Host == "notice.example")
            {
                uri.Host = "127.0.0.1";
                uri.Port = int.Parse(Environment.GetEnvironmentVariable("NOTICE_SERVER_PORT") ?? "8931");
            }
            try
            {
                HttpResponseMessage response = client.GetAsync(uri.Uri).Result;
                text = response.Content.ReadAsStringAsync().Result;
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                text = string.Empty;
                error = (e.InnerException ?? e).Message;
            }
        }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
    }

    /// <summary>There is no JVM: a call goes to the public static method of the stand-in class
    /// with the same full name.</summary>
    public class AndroidJavaClass
    {
        readonly Type type;
        public AndroidJavaClass(string className)
        {
            type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).First(t => t != null);
        }
        public void CallStatic(string methodName, params object[] args) { CallStatic<object>(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args)
        {
            return (T)type.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static).Invoke(null, args);
        }
    }
}
