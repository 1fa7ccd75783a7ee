// Stand-in for the Unity engine's value types, assets, Resources, Debug, Application, Input, Time,
// the coroutine waits and AudioSource: only what the game calls. Nothing is rendered or played.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color black => new Color(0, 0, 0);
        public static Color white => new Color(1, 1, 1);
    }

    public class Material : Object { }
    public class Texture2D : Object { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = clip; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// PlayOneShot does nothing here and leaves isPlaying false; Unity plays the clip.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot) { }
    }

    public static class Resources
    {
        /// <summary>A TextAsset is read from Resources/&lt;path&gt;.json beside the program; the art is not shipped, so any other asset is a blank one named after its path.</summary>
        public static T Load<T>(string path) where T : Object
        {
            // Any non-text asset comes back as a new blank object, even for a path with no asset;
            // Unity returns null for a missing asset.
            if (typeof(T) != typeof(TextAsset)) return Named((T)Activator.CreateInstance(typeof(T)), path);
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            return File.Exists(file) ? Named((T)(Object)new TextAsset(File.ReadAllText(file)), path) : null;
        }

        private static T Named<T>(T asset, string path) where T : Object
        {
            asset.name = path;
            return asset;
        }

        public static void UnloadAsset(Object assetToUnload) { }
        public static void UnloadUnusedAssets() { }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        private static string dataPath;

        public static string version => AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "Game").GetName().Version.ToString(3);

        /// <summary>The host may point it elsewhere (the tests use a temporary folder).</summary>
        public static string persistentDataPath
        {
            get => dataPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "FighterGame");
            // The setter exists only in this stub; Unity's persistentDataPath is read-only.
            set => dataPath = value;
        }
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        private static KeyCode heldKey;
        private static int downFrame = -1, upFrame = -1;

        internal static void Press(KeyCode key, int firstFrame, int lastFrame)
        {
            heldKey = key;
            downFrame = firstFrame;
            upFrame = lastFrame;
        }

        public static bool GetKey(KeyCode key) => key == heldKey && Host.frame >= downFrame && Host.frame <= upFrame;
        public static bool GetKeyDown(KeyCode key) => key == heldKey && Host.frame == downFrame;
    }

    public static class Time
    {
        public static float time { get; internal set; }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }
}
