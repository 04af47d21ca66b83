// Stand-in for the Unity engine's services: time, screen, input, raycasts, GUI, PlayerPrefs, WWW,
// Application and the on-screen keyboard. Input and the keyboard are set by the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float time;
        /// <summary>The fixed step of one frame, set by the host.</summary>
        public static float deltaTime = 1f / 60;
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
    }

    public enum KeyCode { None, A, UpArrow, DownArrow }

    public static class Input
    {
        public static Vector3 mousePosition;
        static bool held, down, up;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        /// <summary>The host presses or releases the left button for the next frame.</summary>
        public static void SetMouseButton(bool pressed)
        {
            if (pressed && !held) down = true;
            if (!pressed && held) up = true;
            held = pressed;
        }

        public static void PressKey(KeyCode key) => keys.Add(key);
        internal static void EndFrame() { down = up = false; keys.Clear(); }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Transform transform => collider is null ? null : collider.transform;
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, float.PositiveInfinity, ~(1 << 2));

        // The active box that holds the point, on a layer in the mask; the nearest to the camera first.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) => new RaycastHit2D
        {
            collider = Engine.All<Collider2D>().Where(c => (layerMask & 1 << c.gameObject.layer) != 0 && c.Contains(origin)).OrderBy(c => c.transform.position.z).FirstOrDefault()
        };
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
        {
            hit = new RaycastHit { collider = Engine.All<Collider>().Where(c => c.Holds(ray.origin) && c.Center.z - ray.origin.z <= distance).OrderBy(c => c.Center.z).FirstOrDefault() };
            return !(hit.collider is null);
        }
    }

    public static class GUI
    {
        public static Color color = Color.white;
        public static int depth;
        public static void DrawTexture(Rect position, Texture2D image) { }
    }

    /// <summary>Ints and strings kept in a file in Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;
        static string loadedFrom;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Store Data
        {
            get
            {
                if (loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
                }
                return store;
            }
        }

        static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
        }

        public static int GetInt(string key, int defaultValue = 0) => Data.Ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.Strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static bool HasKey(string key) => Data.Ints.ContainsKey(key) || Data.Strings.ContainsKey(key);
        public static void SetInt(string key, int value) { Data.Strings.Remove(key); Data.Ints[key] = value; Save(); }
        public static void SetString(string key, string value) { Data.Ints.Remove(key); Data.Strings[key] = value; Save(); }
        public static void DeleteKey(string key) { Data.Ints.Remove(key); Data.Strings.Remove(key); Save(); }

        /// <summary>Every key and value, for the host to show.</summary>
        public static IEnumerable<string> All => Data.Ints.Select(p => p.Key + "=" + p.Value).Concat(Data.Strings.Select(p => p.Key + "=" + p.Value)).OrderBy(s => s, StringComparer.Ordinal);
    }

    /// <summary>A GET started at once: http through one HttpClient (it honours http_proxy), file:// from disk.</summary>
    public sealed class WWW
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task<byte[]> request;

        public WWW(string url)
        {
            request = url.StartsWith("file://") ? Task.Run(() => File.ReadAllBytes(url.Substring(7))) : client.GetByteArrayAsync(url);
        }

        public bool isDone => request.IsCompleted;
        public string error => request.IsCompletedSuccessfully ? "" : request.IsFaulted ? request.Exception.InnerException.Message : null;
        public byte[] bytes => request.IsCompletedSuccessfully ? request.Result : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public Texture2D texture => new Texture2D(bytes);
        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
    }

    public static class Application
    {
        /// <summary>From the setting UNITY_PERSISTENT_DATA_PATH, else a folder under the home directory.</summary>
        public static string persistentDataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".goatgame");

        /// <summary>The addresses opened, for the host to read (the stand-in for a browser).</summary>
        public static readonly List<string> openedURLs = new List<string>();

        public static void OpenURL(string url)
        {
            Console.WriteLine("Opened " + url);
            openedURLs.Add(url);
        }
    }

    public enum iPhoneKeyboardType { Default }

    /// <summary>The on-screen keyboard; the host types into the one open and finishes it.</summary>
    public sealed class iPhoneKeyboard
    {
        public static iPhoneKeyboard current;
        public string text;
        public bool done;

        public static iPhoneKeyboard Open(string text, iPhoneKeyboardType type, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
            => current = new iPhoneKeyboard { text = text };
    }
}
