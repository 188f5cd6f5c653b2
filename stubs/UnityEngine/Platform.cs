// Stand-in for the Unity engine: time, input, the application, PlayerPrefs (saved to a file under
// Application.persistentDataPath), Resources (the host's asset table; audio clips asked for by
// path are blank placeholders), scene loading, WWW on file:// URLs, the Android bridge object,
// logging, yield instructions and the Inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Globalization;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return (float)Host.time; } }
        public static float deltaTime { get { return Host.deltaTime; } }
        public static int frameCount { get { return Host.frameCount; } }
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        public static bool multiTouchEnabled { get; set; }
        public static Vector3 mousePosition { get { return Host.pointer; } }
        /// <summary>
        /// Only button 0 is read, here and in GetMouseButtonDown, so any other button gives false,
        /// while Unity also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && Host.pointerHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && Host.buttonDown; }
        public static bool GetKeyDown(KeyCode key) { return Host.keysDown.Contains(key); }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }

    public static class Application
    {
        public static RuntimePlatform platform { get { return Host.platform; } }
        public static int targetFrameRate { get; set; }
        public static string persistentDataPath { get; internal set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DailyCare");
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        /// <summary>
        /// OpenURL only adds the URL to the host's list and Quit only sets a flag, where Unity
        /// opens the link and ends the player.
        /// </summary>
        public static void OpenURL(string url) { Host.openedURLs.Add(url); }
        public static void Quit() { Host.quit = true; }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static bool loaded;

        static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        internal static void Load()
        {
            values.Clear();
            loaded = true;
            if (!System.IO.File.Exists(File)) return;
            foreach (string line in System.IO.File.ReadAllLines(File))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
            }
        }

        static Dictionary<string, string> Values { get { if (!loaded) Load(); return values; } }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
        }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            var lines = new List<string>();
            foreach (var pair in Values) lines.Add(pair.Key + "\t" + pair.Value);
            System.IO.File.WriteAllLines(File, lines);
        }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            if (!Host.assets.TryGetValue(path, out Object asset))
            {
                string name = Path.GetFileName(path);
                if (type == typeof(AudioClip)) asset = new AudioClip { name = name };
                else return null;
                Host.assets[path] = asset;
            }
            if (type.IsInstanceOfType(asset)) return asset;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly string path;
        readonly byte[] bytes;

        /// <summary>
        /// The file is read whole in the constructor, so isDone is already true and keepWaiting
        /// false, while Unity loads in the background.
        /// </summary>
        public WWW(string url)
        {
            path = url.StartsWith("file://") ? Uri.UnescapeDataString(url.Substring(7)) : url;
            if (System.IO.File.Exists(path)) bytes = System.IO.File.ReadAllBytes(path);
            else error = "Couldn't open file " + path;
        }

        public string error { get; private set; }
        public bool isDone { get { return true; } }
        public override bool keepWaiting { get { return false; } }

        // The width and height of a PNG stand in its IHDR chunk, big-endian, at bytes 16 and 20.
        public Texture2D texture
        {
            get
            {
                // No pixels are decoded; the texture only gets the width and height from the
                // header, where Unity decodes the whole image.
                if (bytes == null || bytes.Length < 24) return null;
                int w = bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19];
                int h = bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23];
                return new Texture2D(w, h) { name = Path.GetFileNameWithoutExtension(path) };
            }
        }

        public Texture2D textureNonReadable { get { return texture; } }

        public void Dispose() { }
    }

    public class AndroidJavaObject
    {
        internal static readonly Dictionary<string, object> statics = new Dictionary<string, object>();
        readonly string className;

        /// <summary>
        /// The constructor arguments are ignored and no Java object exists. Statics live in an
        /// in-memory table keyed "class.field", and a field that was never set reads as the type's
        /// default, where Unity reaches the Java field through JNI.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return statics.TryGetValue(className + "." + fieldName, out object v) ? (FieldType)v : default(FieldType);
        }

        public void SetStatic<FieldType>(string fieldName, FieldType val) { statics[className + "." + fieldName] = val; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public abstract class PropertyAttribute : Attribute { }

    public class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header) { }
    }

    public class SpaceAttribute : PropertyAttribute
    {
        public SpaceAttribute() { }
    }

    public class RangeAttribute : PropertyAttribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Host.LoadScene(sceneName); }
        public static Scene GetActiveScene() { return new Scene { name = Host.activeScene }; }
    }
}
