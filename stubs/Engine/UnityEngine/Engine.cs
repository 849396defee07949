// Stand-in for Unity's engine services and built-in components (UnityEngine.Time, Debug, Application, Input, Screen,
// PlayerPrefs, WWW, WWWForm, AsyncOperation, Camera, Canvas, renderers, ParticleSystem, Animator, AudioSource, Physics2D,
// GUITexture and their enums); the engine is not on this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        internal static float now, levelLoadTime;
        public static float time => now;
        public static float timeSinceLevelLoad => now - levelLoadTime;
    }

    public enum LogType { Error, Warning = 2, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Application.Emit(message?.ToString() ?? "Null", "", LogType.Log);
        public static void LogError(object message) => Application.Emit(message?.ToString() ?? "Null", "", LogType.Error);
        internal static void LogWarning(object message) => Application.Emit(message?.ToString() ?? "Null", "", LogType.Warning);
        // A development build is the Debug configuration of this build.
#if DEBUG
        public static bool isDebugBuild => true;
#else
        public static bool isDebugBuild => false;
#endif
        public static void LogException(Exception e) =>
            Application.Emit(e.GetType().Name + ": " + e.Message, e.StackTrace ?? "", LogType.Exception);
    }

    // LinuxPlayer: the platform this stand-in runs on (the code only tells Android and IPhonePlayer from the rest).
    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static bool isPlaying => true;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static string persistentDataPath { get { Directory.CreateDirectory(Player.PersistentDataPath); return Player.PersistentDataPath; } }

        internal static void Emit(string condition, string stackTrace, LogType type)
        {
            Console.WriteLine(type == LogType.Log ? condition : $"[{type}] {condition}");
            try { logMessageReceived?.Invoke(condition, stackTrace, type); }
            catch (Exception e) { Console.WriteLine("[Exception in log handler] " + e.Message); }
        }
    }

    public enum KeyCode { F2 = 283, F4 = 285, F7 = 288, F8 = 289 }

    public enum TouchPhase { Began }

    public struct Touch
    {
        public TouchPhase phase { get; internal set; }
        public Vector2 position { get; internal set; }
    }

    // Fed by the console device of Player: keys and mouse buttons pressed between frames.
    public static class Input
    {
        internal static Vector3 mouse;
        internal static bool mouseHeld, mouseDown, mouseUp;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();

        public static Vector3 mousePosition => mouse;
        public static Touch[] touches => new Touch[0];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
    }

    public static class Screen
    {
        static int w = 1280, h = 720;
        public static int width => w;
        public static int height => h;
        public static void SetResolution(int width, int height, bool fullscreen) { w = width; h = height; }
    }

    // Kept in the file PlayerPrefs under persistentDataPath, one "key<TAB>value" a line.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs");

        static Dictionary<string, string> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) prefs[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n").Replace("\\\\", "\\");
                    }
                return prefs;
            }
        }

        static void Set(string key, string value)
        {
            Prefs[key] = value;
            File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "\t" + p.Value.Replace("\\", "\\\\").Replace("\n", "\\n")));
        }

        internal static void Forget() => prefs = null;
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static void SetString(string key, string value) => Set(key, value ?? "");
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public WWWForm() { }
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }

    // Real HTTP: GET, or POST of the form. A coroutine that yields it goes on when the download is over.
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        internal readonly Task task;
        string result = "", failure;

        public WWW(string url) : this(url, null) { }

        internal readonly string url;

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            task = Fetch(url, form);
            Player.Downloads.Add(task);
        }

        async Task Fetch(string url, WWWForm form)
        {
            try
            {
                var response = form == null ? await client.GetAsync(url) : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                result = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e) { failure = e.Message; }
        }

        internal bool isDone => task.IsCompleted;
        internal string error => isDone ? failure : null;
        public float progress => isDone ? 1 : 0;
        public string text => isDone ? result : "";
    }

    public class AsyncOperation
    {
        internal bool isDone;
        internal float progressValue;
        public bool allowSceneActivation { get; set; } = true;
        public float progress => progressValue;
    }

    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");
        // The stand-in's screen maps one to one onto the world.
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
    }

    // A disabled canvas draws nothing and takes no clicks: the console device neither shows nor finds what it holds.
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour { }

    public class CanvasRenderer : Component
    {
        // The tint that Graphic's cross fades drive, apart from the Graphic's own colour.
        [SerializeField] internal Color tint = Color.white;
        public void SetAlpha(float alpha) => tint.a = alpha;
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] int m_SortingOrder;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] internal List<Vector3> m_Positions = new List<Vector3>();
        public void SetPosition(int index, Vector3 position)
        {
            while (m_Positions.Count <= index) m_Positions.Add(Vector3.zero);
            m_Positions[index] = position;
        }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear }

    // A particle effect without particles: it plays for its duration (one second) on simulated time.
    public class ParticleSystem : Component
    {
        [SerializeField] internal float duration = 1;
        [SerializeField] internal bool playOnAwake = true;
        float stopAt = -1;

        internal override void Awaken() { if (playOnAwake) Play(); }

        public bool isPlaying => gameObject.activeInHierarchy && Time.time < stopAt;
        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            stopAt = Time.time + duration;
            if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>()) if (p != this) p.stopAt = stopAt;
        }
        public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            stopAt = -1;
            if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>()) p.stopAt = -1;
        }
    }

    public class Animator : Behaviour
    {
        internal string state;
        public void Play(string stateName) => state = stateName;
    }

    // Silent: a clip plays for its length on simulated time.
    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] internal bool playOnAwake = true;
        float startedAt = -1;

        internal override void Awaken() { if (playOnAwake && m_Clip != null) Play(); }

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public void Play() => startedAt = Time.time;
        public bool isPlaying => startedAt >= 0 && m_Clip != null && Time.time - startedAt < m_Clip.length;
        public float time
        {
            get => isPlaying ? Time.time - startedAt : 0;
            set { if (startedAt >= 0) startedAt = Time.time - value; }
        }
    }

    public class GUITexture : Behaviour
    {
        [SerializeField] Rect m_PixelInset;
        public Rect pixelInset { get => m_PixelInset; set => m_PixelInset = value; }
        public bool HitTest(Vector3 screenPosition, Camera camera)
        {
            var p = transform.position;
            return new Rect(p.x + m_PixelInset.x, p.y + m_PixelInset.y, m_PixelInset.width, m_PixelInset.height).Contains(screenPosition);
        }
    }

    // A 2D collider covers its sprite around its object: the stand-in's sprites are a unit square, scaled as the object.
    public class Collider2D : Behaviour
    {
        internal bool Holds(Vector2 p)
        {
            Vector3 c = transform.position, s = transform.lossyScale;
            return Mathf.Abs(p.x - c.x) <= Mathf.Abs(s.x) / 2 && Mathf.Abs(p.y - c.y) <= Mathf.Abs(s.y) / 2;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    // The code casts only with a zero direction, which meets an active collider that holds the origin.
    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) =>
            new RaycastHit2D { collider = Object.FindObjectsOfType<Collider2D>().FirstOrDefault(c => c.enabled && c.Holds(origin)) };
    }

}
