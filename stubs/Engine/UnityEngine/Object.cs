// Stand-in for Unity's object model: UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour and the
// coroutine yields (the engine is not on this machine). The player loop that drives them is in Player.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        string objName;
        internal bool destroyed;

        public virtual string name { get => objName; set => objName = value; }

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => $"{name} ({GetType().FullName})";
        internal Object CloneShallow() { var o = (Object)MemberwiseClone(); o.AfterClone(); return o; }
        internal virtual void AfterClone() { }

        public static void Destroy(Object obj) => Destroy(obj, 0);
        public static void Destroy(Object obj, float t) { if (obj) Player.DestroyLater(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // Unity applies DontDestroyOnLoad only to a root GameObject and warns for any other;
            // here a child, or a component's object, carries its whole root tree, with every
            // descendant, into the DontDestroyOnLoad scene.
            if (go) go.transform.root.gameObject.MoveToScene(Player.DontDestroyScene);
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Player.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g == null ? Enumerable.Empty<T>() : g.Components.OfType<T>()).ToArray();

        public static T Instantiate<T>(T original) where T : Object => (T)Copier.Copy(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Copier.Copy(original, parent, false, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)Copier.Copy(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Copier.Copy(original, null, false, (position, rotation));
    }

    public class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal bool activeSelf = true, isAsset;
        public string tag { get; set; } = "Untagged";
        Scene sceneOf;

        // For the start and the tests: a new object in the scene being built (or the active scene).
        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            Components.Add(new Transform { gameObject = this });
            if (!asset) { sceneOf = Player.NewObjectScene; Player.Objects.Add(this); }
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)Components[0];
        public Scene scene => sceneOf;

        internal bool activeInHierarchy => !destroyed && !isAsset && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal void MoveToScene(Scene s)
        {
            sceneOf = s;
            foreach (Transform c in transform) c.gameObject.MoveToScene(s);
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            Player.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        static readonly List<Type> adding = new List<Type>();

        // The components that the type requires come first (but not one that is being added, which requirements of
        // each other would make endless).
        internal Component AddComponent(Type type)
        {
            adding.Add(type);
            try
            {
                foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                    foreach (var t in r.types)
                        if (t != null && GetComponent(t) == null && !adding.Any(t.IsAssignableFrom)) AddComponent(t);
            }
            finally { adding.Remove(type); }
            if (typeof(Transform).IsAssignableFrom(type))
                return type == typeof(RectTransform) && !(transform is RectTransform) ? transform.BecomeRect() : transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            Components.Add(c);
            // In Unity, AddComponent on an active object runs Awake, and OnEnable for an enabled
            // behaviour, before it returns. Here that happens at once only outside a scene build:
            // while Player.Building is set, the new component waits for the Refresh that
            // LoadScenes gives each new object once the build ends. A component added to an asset
            // gets neither call.
            if (!isAsset && !Player.Building) Player.Refresh(this, c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        internal Component GetComponent(Type t) => Components.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.destroyed);
        internal T[] GetComponentsInChildren<T>(bool includeInactive) => transform.GetComponentsInChildren<T>(includeInactive);

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Player.Objects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken;
        internal virtual void Awaken() { }
        public GameObject gameObject { get => go; internal set => go = value; }
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            void Walk(Transform t)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy && !t.gameObject.isAsset) return;
                if (!includeInactive && t.gameObject.isAsset && !t.gameObject.activeSelf) return;
                list.AddRange(t.gameObject.Components.OfType<T>());
                foreach (Transform c in t) Walk(c);
            }
            Walk(transform);
            return list.ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy || t.gameObject.isAsset)
                {
                    var c = t.GetComponent<T>();
                    if (c != null) return c;
                }
            return default;
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; if (go != null) Player.Refresh(go, this); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool live, started;
        internal override void Awaken() => CallMessage("Awake");

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Player.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine) => Player.Finish(routine);

        public void Invoke(string methodName, float time) => Player.Invokes.Add((this, methodName, Time.time + time));

        public void CancelInvoke() => Player.Invokes.RemoveAll(i => i.Item1 == (object)this);

        // Calls a message the way Unity does: by name, public or not, on the class or its bases.
        internal object CallMessage(string message, params object[] args)
        {
            var m = Player.FindMessage(GetType(), message, args.Length);
            if (m == null) return null;
            try
            {
                var r = m.Invoke(this, args);
                if (r is IEnumerator e && message == "Start") StartCoroutine(e);
                return r;
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); return null; }
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal float until;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime
    {
        /// <summary>
        /// Unity counts this wait in unscaled real time; here Player.Ready resumes it on the same
        /// simulated clock as WaitForSeconds.
        /// </summary>
        internal float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class WaitForEndOfFrame { }

    public sealed class WaitUntil
    {
        internal Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }

    public sealed class WaitWhile
    {
        internal Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
    }

    // Inspector attributes: the stand-in reads SerializeField (fields to copy and to load) and RequireComponent.
    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    public abstract class PropertyAttribute : Attribute { public int order { get; set; } }
    public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    public sealed class MultilineAttribute : PropertyAttribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal Type[] types;
        public RequireComponent(Type requiredComponent) { types = new[] { requiredComponent }; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { types = new[] { requiredComponent, requiredComponent2 }; }
    }
}

namespace UnityEngine.Serialization
{
    // The scripts import this namespace; a field's former name is all it holds.
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}
