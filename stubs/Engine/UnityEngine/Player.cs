// The stand-in's own player loop and console device (not a Unity member; Unity is not on this machine): simulated time
// of 1/60 s a frame, the messages and coroutines of the behaviours, scene loads, destroys, and the typed commands
// (click, press, release, drag, key, type, wait, screen, quit) that play the mouse, keyboard and display.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Player
    {
        const float Frame = 1f / 60;

        public static string ResourcesPath = FindUpward(Path.Combine("002_Dordaria", "Resources"));
        public static string PersistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
        public static event Action Tick;

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        internal static readonly List<Scene> LoadedScenes = new List<Scene>();
        internal static readonly Scene DontDestroyScene = new Scene { name = "DontDestroyOnLoad" };
        internal static Scene ActiveScene, NewObjectScene;
        internal static bool Building;
        internal static readonly List<(string, LoadSceneMode, AsyncOperation)> SceneLoads = new List<(string, LoadSceneMode, AsyncOperation)>();
        internal static readonly List<(Scene, AsyncOperation)> SceneUnloads = new List<(Scene, AsyncOperation)>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour, string, float)> Invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<(Object, float)> Destroys = new List<(Object, float)>();
        internal static readonly List<Task> Downloads = new List<Task>();
        static int frame;
        static GameObject hovered;

        static string FindUpward(string relative)
        {
            for (var d = new DirectoryInfo(Directory.GetCurrentDirectory()); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, relative))) return Path.Combine(d.FullName, relative);
            return relative;
        }

        public static void RegisterScene(string name, Action build) => Scenes[name] = build;

        static GameObject[] Roots() => Objects.Where(g => g.transform.parent == null).ToArray();

        public static void Reset()
        {
            // An OnDestroy may create objects (e.g. look up a singleton): those go too.
            for (var roots = Roots(); roots.Length > 0; roots = Roots())
                foreach (var g in roots) DestroyNow(g);
            Objects.Clear(); Coroutines.Clear(); Invokes.Clear(); Destroys.Clear(); SceneLoads.Clear(); SceneUnloads.Clear(); Downloads.Clear();
            LoadedScenes.Clear();
            ActiveScene = NewObjectScene = default;
            Time.now = Time.levelLoadTime = 0;
            frame = 0;
            hovered = pressed = null;
            Input.mouse = Vector3.zero;
            Input.mouseHeld = Input.mouseDown = Input.mouseUp = false;
            Input.keysDown.Clear(); Input.keysUp.Clear();
            // The generator is reset to a fixed seed, unlike Unity, which seeds it differently at
            // each start. After Reset, the same sequence of Random calls gives the same values on
            // every run.
            Random.rng = new System.Random(1);
            PlayerPrefs.Forget();
            AssetBundle.UnloadAll();
            AssetBundles.AssetBundleManager.Forget();
        }

        // ---- lifecycle ----

        static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo FindMessage(Type type, string name, int argCount)
        {
            if (!messages.TryGetValue((type, name, argCount), out var found))
                messages[(type, name, argCount)] = found = LookUpMessage(type, name, argCount);
            return found;
        }

        static MethodInfo LookUpMessage(Type type, string name, int argCount)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount && !x.IsGenericMethodDefinition);
                if (m != null) return m;
            }
            return null;
        }

        // Brings the behaviours of a GameObject tree (or one component) in line with its active state:
        // Awake when first active, OnEnable / OnDisable when they start or stop taking part.
        internal static void Refresh(GameObject go, Component only = null)
        {
            if (go.isAsset || go.destroyed || Building) return;
            bool active = go.activeInHierarchy;
            foreach (var c in only != null ? new List<Component> { only } : go.Components.ToList())
            {
                if (c.destroyed) continue;
                if (active && !c.awoken) { c.awoken = true; c.Awaken(); }
                if (c is MonoBehaviour b && !b.destroyed && b.awoken)
                {
                    bool should = active && b.enabled;
                    if (should && !b.live) { b.live = true; b.CallMessage("OnEnable"); }
                    else if (!should && b.live) { b.live = false; b.CallMessage("OnDisable"); }
                }
            }
            if (!active) Coroutines.RemoveAll(co => co.owner.gameObject == go && (co.done = true));
            if (only == null) foreach (Transform t in go.transform) Refresh(t.gameObject);
        }

        internal static void DestroyLater(Object obj, float t) => Destroys.Add((obj, Time.now + t));

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform c in go.transform) DestroyNow(c.gameObject);
                foreach (var c in go.Components.ToArray()) DestroyComponent(c);
                go.transform.parentT?.children.Remove(go.transform);
                go.transform.parentT = null;
                go.destroyed = true;
                Objects.Remove(go);
                if (hovered == go) hovered = null;
            }
            else if (obj is Component c)
            {
                if (c is Transform) DestroyNow(c.gameObject);
                else { DestroyComponent(c); c.gameObject.Components.Remove(c); }
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b)
            {
                if (b.live) { b.live = false; b.CallMessage("OnDisable"); }
                if (b.awoken) b.CallMessage("OnDestroy");
                Coroutines.RemoveAll(co => co.owner == b && (co.done = true));
                Invokes.RemoveAll(i => i.Item1 == (object)b);
            }
            c.destroyed = true;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            if (routine == null) { co.done = true; return co; }
            co.stack.Push(routine);
            // A destroyed behaviour throws, as every member of a destroyed object does in Unity.
            if (owner.destroyed)
                throw new NullReferenceException("The object of type '" + owner.GetType().Name + "' has been destroyed but you are still trying to access it.");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            Coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is Coroutine other && other.done) continue;
                co.wait = y;
                co.waitFrame = frame;
                if (y is WaitForSeconds w) co.until = Time.now + w.seconds;
                if (y is WaitForSecondsRealtime r) co.until = Time.now + r.seconds;
                return;
            }
        }

        internal static void Finish(Coroutine co) { co.done = true; Coroutines.Remove(co); }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            var y = co.wait;
            if (y is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || co.waitFrame >= frame) return false;
            switch (y)
            {
                case WaitForSeconds _:
                case WaitForSecondsRealtime _: return Time.now >= co.until - 1e-5f;
                case WaitUntil u: return u.predicate();
                case WaitWhile w: return !w.predicate();
                case WWW www: return www.isDone;
                case AsyncOperation op: return op.isDone;
                case Coroutine other: return other.done;
                default: return true;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in Coroutines.ToArray())
            {
                if (co.done) { Coroutines.Remove(co); continue; }
                bool ready;
                try { ready = Ready(co, endOfFrame); }
                catch (Exception e) { Debug.LogException(e); Finish(co); continue; }
                if (ready) Advance(co);
            }
        }

        // ---- the loop ----

        static IEnumerable<MonoBehaviour> LiveBehaviours() =>
            Objects.ToArray().SelectMany(g => g.Components.ToArray()).OfType<MonoBehaviour>().Where(b => b.live && !b.destroyed);

        public static void Step()
        {
            frame++;
            // Time moves exactly 1/60 s per Step, whatever the wall clock does, where Unity's
            // frame time follows real time; 60 Steps make one simulated second.
            Time.now += Frame;
            // Pending downloads are waited on here for up to 30 s of real time. Unlike in Unity, a
            // download started in one frame has normally finished by the next Step.
            if (Downloads.Count > 0) { try { Task.WaitAll(Downloads.ToArray(), 30000); } catch (AggregateException) { } Downloads.RemoveAll(t => t.IsCompleted); }
            foreach (var b in LiveBehaviours().Where(b => !b.started).ToArray())
                if (b.live && !b.started) { b.started = true; b.CallMessage("Start"); }
            // Start and Update are the only messages sent every frame; Unity's FixedUpdate,
            // LateUpdate and OnGUI never arrive in this loop.
            foreach (var b in LiveBehaviours().Where(b => b.started).ToArray())
                if (b.live) b.CallMessage("Update");
            foreach (var inv in Invokes.Where(i => i.Item3 <= Time.now + 1e-5f).ToArray())
            {
                Invokes.Remove(inv);
                if (inv.Item1) inv.Item1.CallMessage(inv.Item2);
            }
            RunCoroutines(false);
            try { Tick?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
            // End-of-frame waits resume here, after Tick and before the destroys. Nothing is drawn
            // in between, whereas Unity resumes WaitForEndOfFrame after the frame is rendered.
            RunCoroutines(true);
            foreach (var d in Destroys.Where(d => d.Item2 <= Time.now + 1e-5f).ToArray()) { Destroys.Remove(d); DestroyNow(d.Item1); }
            Input.mouseDown = Input.mouseUp = false;
            Input.keysDown.Clear(); Input.keysUp.Clear();
            LoadScenes();
        }

        static void LoadScenes()
        {
            foreach (var (scene, op) in SceneUnloads.ToArray())
            {
                SceneUnloads.Remove((scene, op));
                foreach (var g in Objects.Where(g => g.transform.parent == null && g.scene.name == scene.name).ToArray()) DestroyNow(g);
                LoadedScenes.RemoveAll(s => s.name == scene.name);
                op.isDone = true; op.progressValue = 1;
            }
            foreach (var load in SceneLoads.ToArray())
            {
                var (name, mode, op) = load;
                // Unity's asynchronous load takes as long as the loading does; here progress rises
                // by 0.3 per pass, so the scene is built on the third pass: 0.3, then 0.6, then
                // min(0.9, 0.9) = 0.9. That holds provided allowSceneActivation is set; with it
                // off, progress holds at 0.9, as in Unity.
                op.progressValue = Math.Min(0.9f, op.progressValue + 0.3f);
                if (op.progressValue < 0.9f || !op.allowSceneActivation) continue;
                SceneLoads.Remove(load);
                if (mode == LoadSceneMode.Single)
                {
                    foreach (var g in Objects.Where(g => g.transform.parent == null && g.scene.name != DontDestroyScene.name).ToArray()) DestroyNow(g);
                    LoadedScenes.Clear();
                }
                var scene = new Scene { name = name };
                LoadedScenes.Add(scene);
                if (mode == LoadSceneMode.Single) { ActiveScene = scene; Time.levelLoadTime = Time.now; }
                NewObjectScene = scene;
                var before = new HashSet<GameObject>(Objects);
                Building = true;
                // A name never given to RegisterScene throws here and the exception is only
                // logged, so the load still completes with an empty scene (and, in Single mode,
                // the old objects already destroyed). Unity instead refuses to load a scene that
                // is not in its build list.
                try { Scenes[name](); }
                catch (Exception e) { Debug.LogException(e); }
                finally { Building = false; NewObjectScene = ActiveScene; }
                foreach (var g in Objects.Where(g => !before.Contains(g)).ToArray()) Refresh(g);
                op.isDone = true; op.progressValue = 1;
            }
        }

        public static void Run(float seconds)
        {
            float end = Time.now + seconds - 1e-4f;
            while (Time.now < end) Step();
        }

        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            float end = Time.now + maxSeconds;
            while (!condition())
            {
                if (Time.now >= end) return false;
                Step();
            }
            return true;
        }

        // ---- the console device ----

        static IEnumerable<GameObject> ActiveTree() =>
            Objects.Where(g => g.transform.parent == null && g.activeInHierarchy && Shown(g)).ToArray().SelectMany(Walk);

        static IEnumerable<GameObject> Walk(GameObject g) =>
            new[] { g }.Concat(g.transform.children.Where(c => Shown(c.gameObject)).SelectMany(c => Walk(c.gameObject)));

        // Active and not held by a disabled canvas.
        static bool Shown(GameObject g) => g.activeSelf && !(g.GetComponent<Canvas>() is Canvas c && !c.enabled);

        static GameObject FindActive(string path)
        {
            var parts = path.Split('/');
            return ActiveTree().FirstOrDefault(g =>
            {
                var t = g.transform;
                for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
                    if (t == null || t.name != parts[i]) return false;
                return true;
            });
        }

        // Sends a pointer event the way the event system does: to the first object up the parents that handles it.
        static GameObject Send<T>(GameObject target, Action<T, PointerEventData> call) where T : class
        {
            var data = new PointerEventData { position = Input.mouse };
            for (var t = target?.transform; t != null; t = t.parent)
            {
                var handlers = t.gameObject.Components.OfType<T>().Where(h => !(h is Behaviour b) || b.enabled).ToArray();
                if (handlers.Length == 0) continue;
                foreach (var h in handlers)
                    try { call(h, data); } catch (Exception e) { Debug.LogException(e); }
                return t.gameObject;
            }
            return null;
        }

        static void MoveTo(GameObject target)
        {
            // The pointer is put on the target's transform position and events go to the named
            // object without any raycast. Unlike Unity's event system, an object covered by
            // another, or one with no graphic to hit, still receives the press.
            Input.mouse = target.transform.position;
            if (hovered == target) return;
            if (hovered) Send<IPointerExitHandler>(hovered, (h, d) => h.OnPointerExit(d));
            hovered = target;
            Send<IPointerEnterHandler>(target, (h, d) => h.OnPointerEnter(d));
        }

        static GameObject pressed;

        static void Press(GameObject target)
        {
            MoveTo(target);
            Input.mouseHeld = Input.mouseDown = true;
            pressed = Send<IPointerDownHandler>(target, (h, d) => h.OnPointerDown(d)) ?? target;
            // OnMouseDown goes to the target's own behaviours whether or not it has a collider,
            // which Unity requires for this message. OnMouseUp and OnMouseUpAsButton are never
            // sent.
            foreach (var b in target.Components.OfType<MonoBehaviour>().ToArray()) b.CallMessage("OnMouseDown");
            Step();
        }

        static void Release(GameObject target)
        {
            MoveTo(target);
            Input.mouseHeld = false; Input.mouseUp = true;
            Send<IPointerUpHandler>(pressed ?? target, (h, d) => h.OnPointerUp(d));
            if (pressed == null || target.transform.IsChildOfOrSame(pressed.transform)) Send<IPointerClickHandler>(target, (h, d) => h.OnPointerClick(d));
            pressed = null;
            Step();
        }

        static bool IsChildOfOrSame(this Transform t, Transform p)
        {
            for (; t != null; t = t.parent) if (t == p) return true;
            return false;
        }

        static void Drag(GameObject from, GameObject to)
        {
            Press(from);
            var dragged = Send<IBeginDragHandler>(from, (h, d) => h.OnBeginDrag(d)) ?? from;
            // As a hand moves a card: first to the target's height, then across to it, ten steps each way.
            Vector3 a = from.transform.position, b = to ? to.transform.position : a, c = new Vector3(a.x, b.y, b.z);
            for (int i = 1; i <= 20; i++)
            {
                Input.mouse = i <= 10 ? a + (c - a) * (i / 10f) : c + (b - c) * ((i - 10) / 10f);
                Send<IDragHandler>(dragged, (h, d) => h.OnDrag(d));
                Step();
            }
            if (to) MoveTo(to);
            Send<IEndDragHandler>(dragged, (h, d) => h.OnEndDrag(d));
            Input.mouseHeld = false; Input.mouseUp = true;
            Send<IPointerUpHandler>(pressed ?? from, (h, d) => h.OnPointerUp(d));
            pressed = null;
            Step();
        }

        // The first word of a command's rest (a "quoted" one may hold spaces) and what follows it.
        static (string, string) First(string s)
        {
            s = s.Trim();
            if (s.StartsWith("\""))
            {
                int q = s.IndexOf('"', 1);
                return q < 0 ? (s.Substring(1), "") : (s.Substring(1, q - 1), s.Substring(q + 1).Trim());
            }
            int sp = s.IndexOf(' ');
            return sp < 0 ? (s, "") : (s.Substring(0, sp), s.Substring(sp + 1).Trim());
        }

        // A key named by a press or release (held down between them), or null for an object's name.
        static KeyCode? Key(string name) => Enum.TryParse(name, true, out KeyCode k) && Enum.IsDefined(typeof(KeyCode), k) ? k : (KeyCode?)null;

        public static string Execute(string command)
        {
            command = command.Trim();
            int sp = command.IndexOf(' ');
            string verb = sp < 0 ? command : command.Substring(0, sp), rest = sp < 0 ? "" : command.Substring(sp + 1).Trim();
            var (first, second) = First(rest);
            string whole = rest.Trim('"');
            GameObject Target(string p) => FindActive(p) ?? throw new ArgumentException("no active object " + p);
            try
            {
                switch (verb)
                {
                    case "click": { var g = Target(whole); Press(g); Release(g); return ""; }
                    case "press": if (Key(rest) is KeyCode down) { Input.keysDown.Add(down); Step(); } else Press(Target(whole)); return "";
                    case "release": if (Key(rest) is KeyCode up) { Input.keysUp.Add(up); Step(); } else Release(Target(whole)); return "";
                    case "drag": Drag(Target(first), Target(First(second).Item1)); return "";
                    case "key":
                        {
                            var key = (KeyCode)Enum.Parse(typeof(KeyCode), rest, true);
                            Input.keysDown.Add(key); Step(); Input.keysUp.Add(key); Step();
                            return "";
                        }
                    case "type":
                        {
                            var g = Target(first);
                            var text = second.Length > 1 && second[0] == '"' && second[second.Length - 1] == '"' ? second.Substring(1, second.Length - 2) : second;
                            var field = g.Components.FirstOrDefault(c => c is InputField || c.GetType().Name == "TMP_InputField")
                                ?? throw new ArgumentException(first + " has no input field");
                            field.GetType().GetProperty("text").SetValue(field, text);
                            Step();
                            return "";
                        }
                    case "wait": Run(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture)); return "";
                    case "screen": return Screenshot();
                    case "quit": case "": return "";
                    default: return "unknown command: " + verb + "\n";
                }
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is ArgumentOutOfRangeException)
            {
                return "error: " + e.Message + "\n";
            }
        }

        // The active objects, indented by depth, with their texts and image sprite names.
        static string Screenshot()
        {
            var sb = new StringBuilder();
            void Print(GameObject g, int depth)
            {
                sb.Append(' ', depth * 2).Append(g.name);
                foreach (var c in g.Components)
                {
                    if (c is Image img && img.sprite) sb.Append(" [" + img.sprite.name + "]");
                    else if (c is SpriteRenderer sr && sr.sprite) sb.Append(" [" + sr.sprite.name + "]");
                    else if (!(c is Transform) && c.GetType().GetProperty("text", BindingFlags.Public | BindingFlags.Instance)?.GetValue(c) is string s)
                        sb.Append(" \"" + s.Replace("\n", "\\n") + "\"");
                }
                sb.Append('\n');
                foreach (var child in g.transform.children) if (Shown(child.gameObject)) Print(child.gameObject, depth + 1);
            }
            foreach (var g in Objects.Where(g => g.transform.parent == null && g.activeInHierarchy && Shown(g)).ToArray()) Print(g, 0);
            return sb.ToString();
        }

        public static void RunConsole(TextReader input, TextWriter output)
        {
            string line;
            Run(0.5f);
            while ((line = input.ReadLine()) != null && line.Trim() != "quit")
            {
                output.Write(Execute(line));
                output.Flush();
                Run(0.5f);
            }
        }
    }
}
