// Stand-in for the rest of the engine API the game calls: Time, Input, Application, Resources, PlayerPrefs, Debug,
// textures and text assets, light maps, Screen and the editor attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
    // 60 frames a game second; deltaTime follows timeScale, realtimeSinceStartup does not.
    public static class Time {
        public const float FrameSeconds = 1f / 60;
        public static float timeScale = 1;
        public static float deltaTime { get; private set; }
        /// <summary>
        /// In this stub it is always one sixtieth of a second, unlike Unity, which reports the real
        /// duration of the last frame.
        /// </summary>
        public static float unscaledDeltaTime { get { return FrameSeconds; } }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        internal static void Advance() {
            frameCount++;
            deltaTime = FrameSeconds * timeScale;
            time += deltaTime;
            realtimeSinceStartup += FrameSeconds;
        }
        internal static void ResetClock() { timeScale = 1; deltaTime = 0; time = 0; realtimeSinceStartup = 0; frameCount = 0; }
    }

    public enum KeyCode { None, Backspace, Escape, X }

    // Keys and one touch (mouse button 0), set by the player's commands; a key's release lasts one frame.
    public static class Input {
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        static bool mouseHeld;
        public static Vector3 mousePosition;
        public static bool GetKeyUp(KeyCode k) { return up.Contains(k); }
        public static bool GetMouseButton(int b) { return b == 0 && mouseHeld; }
        public static void ReleaseKey(KeyCode k) { up.Add(k); }
        public static void Touch(bool pressed, Vector3 position) {
            mousePosition = position;
            mouseHeld = pressed;
        }
        internal static void EndFrame() { up.Clear(); }
        internal static void Clear() { up.Clear(); mouseHeld = false; mousePosition = Vector3.zero; }
    }

    public enum RuntimePlatform { Android, LinuxPlayer }

    public static class Application {
        public static int targetFrameRate = 60;
        /// <summary>
        /// Always LinuxPlayer in this stub, whereas Unity reports the platform the game is actually
        /// running on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static int loadedLevel { get { return Engine.loadedLevel; } }
        public static void LoadLevel(int index) { Engine.LoadLevel(index); }
        /// <summary>
        /// Loads the level at once and returns an empty operation, unlike Unity, which loads in the
        /// background over several frames.
        /// </summary>
        public static AsyncOperation LoadLevelAsync(int index) { Engine.LoadLevel(index); return new AsyncOperation(); }
        public static void Quit() { Engine.Quit(); }
    }

    public static class Screen {
        public static int width = 1280, height = 720;
    }

    public static class Debug {
        public static void Log(object message) { Engine.Output("" + message); }
    }

    // Kept in memory for the run.
    public static class PlayerPrefs {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static T Get<T>(string key, T def) { object v; return values.TryGetValue(key, out v) && v is T ? (T)v : def; }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteAll() { values.Clear(); }
    }

    public class Texture : Object {
        /// <summary>
        /// Every texture is 2 by 2 here, unlike Unity, where the size is the image's own.
        /// </summary>
        public int width = 2, height = 2;
    }
    public class Texture2D : Texture { }
    public class TextAsset : Object {
        public string text;
    }

    // Scenes and prefabs are not written: a prefab is a blank object named after its path, a texture a blank one,
    // and a text asset (or a placeholder picture) is read from the game's Resources folder.
    public static class Resources {
        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path) {
            if (File.Exists(Path.Combine(Folder, path + ".txt"))) return Load(path, typeof(TextAsset));
            if (File.Exists(Path.Combine(Folder, path + ".png"))) return Load(path, typeof(Texture2D));
            return Load(path, typeof(GameObject));
        }
        public static Object Load(string path, Type type) {
            string key = type.Name + ":" + path;
            Object o;
            if (loaded.TryGetValue(key, out o)) return o;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(TextAsset)) {
                string file = Path.Combine(Folder, path + ".txt");
                o = File.Exists(file) ? new TextAsset { name = name, text = File.ReadAllText(file) } : null;
            } else if (typeof(Texture).IsAssignableFrom(type)) {
                o = new Texture2D { name = name };
            } else {
                // A missing prefab still yields a blank object here, unlike Unity, which returns
                // null.
                o = new GameObject(name, false);
            }
            if (o != null) loaded[key] = o;
            return o;
        }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public class LightmapData {
        public Texture2D lightmapFar;
    }
    public static class LightmapSettings {
        public static LightmapData[] lightmaps = new LightmapData[0];
    }

    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
}
