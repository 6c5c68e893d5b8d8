// Stand-in for Unity's application services: Application (paths set by the host, Quit ends its loop),
// Screen (one display), Cursor (inert), Input (keys and mouse buttons the host presses for one frame),
// PlayerPrefs (kept in a file under persistentDataPath), Resources (files under Assets/Resources),
// Physics.Raycast (hits the collider the host points at) and Camera.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Application
    {
        public static string streamingAssetsPath { get; set; } = "";
        public static string persistentDataPath { get; set; } = "";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        public static void Quit() { EngineLoop.QuitRequested = true; }

        public static bool CanStreamedLevelBeLoaded(int levelIndex)
        {
            return levelIndex >= 0 && levelIndex < SceneManagement.SceneManager.sceneCountInBuildSettings;
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    public static class Screen
    {
        static Resolution current = new Resolution { width = 1920, height = 1080 };

        public static Resolution[] resolutions { get; set; } =
        {
            new Resolution { width = 1280, height = 720 },
            new Resolution { width = 1600, height = 900 },
            new Resolution { width = 1920, height = 1080 },
        };

        public static Resolution currentResolution { get { return current; } }
        public static int width { get { return current.width; } }
        public static int height { get { return current.height; } }
        public static bool fullScreen { get; set; } = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            current = new Resolution { width = width, height = height };
            fullScreen = fullscreen;
        }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, BackQuote, KeypadEnter,
        UpArrow, DownArrow, LeftArrow, RightArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Mouse0, Mouse1,
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly HashSet<int> buttons = new HashSet<int>();
        static float scrollWheel;

        public static Vector3 mousePosition { get; set; }

        /// <summary>The host presses a key for the next frame.</summary>
        public static void PressKey(KeyCode key) { pressed.Add(key); }

        /// <summary>The host presses a mouse button for the next frame.</summary>
        public static void PressMouseButton(int button) { buttons.Add(button); }

        /// <summary>The host turns the mouse wheel for the next frame.</summary>
        public static void ScrollWheel(float amount) { scrollWheel = amount; }

        internal static void EndFrame()
        {
            pressed.Clear();
            buttons.Clear();
            scrollWheel = 0f;
        }

        public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
        /// <summary>
        /// A key counts as held only in the frame the host pressed it, so GetKey and GetKeyDown
        /// agree here. In Unity, GetKey stays true for as long as the key is down.
        /// </summary>
        public static bool GetKey(KeyCode key) { return pressed.Contains(key); }
        public static bool GetKey(string name)
        {
            // The name must match a KeyCode member, with case ignored. An unknown name gives false
            // here, while Unity throws an ArgumentException.
            return Enum.TryParse(name, true, out KeyCode key) && pressed.Contains(key);
        }
        public static bool GetMouseButtonDown(int button) { return buttons.Contains(button); }
        /// <summary>
        /// Any other axis reads 0 here, while Unity throws for an axis that is not set up in its
        /// input manager.
        /// </summary>
        public static float GetAxis(string axisName) { return axisName == "Mouse ScrollWheel" ? scrollWheel : 0f; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        internal static void Reset() { values = null; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(System.Globalization.CultureInfo.InvariantCulture); }
        public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", System.Globalization.CultureInfo.InvariantCulture); }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out string v) ? v : defaultValue; }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out string v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }
    }

    public static class Resources
    {
        /// <summary>Assets/Resources, beside Assets/StreamingAssets as in a Unity project.</summary>
        static string Root { get { return Path.Combine(Path.GetDirectoryName(Application.streamingAssetsPath.TrimEnd('/', '\\')), "Resources"); } }

        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>The asset at path (any extension); loading it again gives the same asset.</summary>
        public static Object Load(string path)
        {
            if (string.IsNullOrEmpty(path) || !Directory.Exists(Path.Combine(Root, Path.GetDirectoryName(path)))) return null;
            string file = Directory.GetFiles(Path.Combine(Root, Path.GetDirectoryName(path)), Path.GetFileName(path) + ".*").FirstOrDefault();
            if (file == null) return null;
            if (!loaded.ContainsKey(file)) loaded[file] = Create(file, Path.GetFileName(path));
            return loaded[file];
        }

        internal static void Reset() { loaded.Clear(); }

        static Object Create(string file, string name)
        {
            switch (Path.GetExtension(file))
            {
                case ".mixer":
                    return new Audio.AudioMixer(File.ReadAllLines(file)) { name = name };
                case ".wav":
                case ".ogg":
                    return new AudioClip { name = name };
                // Any other file, text included, is loaded as a Sprite here, so Load<T> gives a
                // typed asset only for sprites, mixers and audio clips.
                default:
                    return new Sprite { name = name };
            }
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }

    public class Sprite : Object { }

    public class Collider : Component { }

    public class BoxCollider : Collider { }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        /// <summary>The collider under the pointer: set by the host when it points at a map token.</summary>
        public static Collider PointedCollider { get; set; }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            // The ray is not used: the hit is the collider the host set, provided its object is
            // active in the hierarchy.
            if (PointedCollider == null || !PointedCollider.gameObject.activeInHierarchy) return false;
            hitInfo.collider = PointedCollider;
            return true;
        }
    }

    public class Camera : Behaviour
    {
        public Ray ScreenPointToRay(Vector3 pos) { return new Ray { origin = pos, direction = Vector3.forward }; }

        /// <summary>
        /// Screen and world points are the same here, unlike Unity, which projects them through the
        /// camera's view and projection.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
    }
}
