// Stand-in for Unity's UI, events and event-system types (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems);
// the engine is not on this machine. Pointer events come from the console device in Player.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    // A listener saved with the object (as a prefab's button wired to a method): the method by name on the target, or
    // on a component of the target GameObject, taking the event's own arguments, or none or one fixed argument
    // (objectArgument, else argument converted).
    [Serializable]
    class PersistentCall
    {
        public Object target;
        public string method;
        public string argument;
        public Object objectArgument;

        internal static void InvokeAll(List<PersistentCall> calls, params object[] args)
        {
            if (calls != null) foreach (var p in calls.ToArray()) p.Invoke(args);
        }

        void Invoke(object[] args)
        {
            if (!target) return;
            bool Takes(MethodInfo m, object[] a) =>
                m.Name == method && m.GetParameters().Length == a.Length && m.GetParameters().Zip(a, (p, v) => v == null || p.ParameterType.IsInstanceOfType(v)).All(x => x);
            var owners = target is GameObject g ? new Object[] { g }.Concat(g.Components) : new[] { target };
            var all = owners.SelectMany(o => o.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Select(m => (o, m))).ToList();
            var found = args.Length > 0 ? all.FirstOrDefault(x => Takes(x.m, args)) : default;
            if (found.m != null) { Call(found.o, found.m, args); return; }
            int wanted = argument != null || objectArgument ? 1 : 0;
            found = all.Where(x => x.m.Name == method && x.m.GetParameters().Length <= 1)
                .OrderBy(x => x.m.GetParameters().Length == wanted ? 0 : 1).FirstOrDefault();
            if (found.m == null) { Debug.LogError("UnityEvent: no method " + method + " on " + target.name); return; }
            var ps = found.m.GetParameters();
            Call(found.o, found.m, ps.Length == 0 ? new object[0] : new[] { Argument(ps[0].ParameterType) });
        }

        static void Call(object o, MethodInfo m, object[] args)
        {
            try { m.Invoke(o, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        object Argument(Type type)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (objectArgument is Component c && type == typeof(GameObject)) return c.gameObject;
                if (objectArgument is GameObject o && typeof(Component).IsAssignableFrom(type)) return o.GetComponent(type);
                return objectArgument;
            }
            if (argument == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            return type.IsEnum ? Enum.Parse(type, argument) : Convert.ChangeType(argument, type, CultureInfo.InvariantCulture);
        }
    }

    // Saved listeners are copied by Instantiate; listeners added at run time are not, as in Unity.
    [Serializable]
    public class UnityEvent
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] List<UnityAction> calls = new List<UnityAction>();
        /// <summary>
        /// Unlike Unity's UnityEvent, this stub has no RemoveListener or RemoveAllListeners, so a
        /// listener added here stays until the event itself is dropped.
        /// </summary>
        public void AddListener(UnityAction call) => (calls ??= new List<UnityAction>()).Add(call);
        public void Invoke()
        {
            PersistentCall.InvokeAll(m_PersistentCalls);
            if (calls != null) foreach (var c in calls.ToArray()) c();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0>
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        internal void AddListener(UnityAction<T0> call) => (calls ??= new List<UnityAction<T0>>()).Add(call);
        public void Invoke(T0 arg0)
        {
            PersistentCall.InvokeAll(m_PersistentCalls, (object)arg0);
            if (calls != null) foreach (var c in calls.ToArray()) c(arg0);
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1>
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] List<UnityAction<T0, T1>> calls = new List<UnityAction<T0, T1>>();
        internal void AddListener(UnityAction<T0, T1> call) => (calls ??= new List<UnityAction<T0, T1>>()).Add(call);
        public void Invoke(T0 arg0, T1 arg1)
        {
            PersistentCall.InvokeAll(m_PersistentCalls, arg0, arg1);
            if (calls != null) foreach (var c in calls.ToArray()) c(arg0, arg1);
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1, T2>
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] List<UnityAction<T0, T1, T2>> calls = new List<UnityAction<T0, T1, T2>>();
        internal void AddListener(UnityAction<T0, T1, T2> call) => (calls ??= new List<UnityAction<T0, T1, T2>>()).Add(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            PersistentCall.InvokeAll(m_PersistentCalls, arg0, arg1, arg2);
            if (calls != null) foreach (var c in calls.ToArray()) c(arg0, arg1, arg2);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position { get; set; }
    }

    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
    public class Graphic : MonoBehaviour
    {
        Coroutine fading;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Material m_Material;
        [SerializeField] bool m_RaycastTarget = true;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual Material material { get => m_Material; set => m_Material = value; }
        public bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public RectTransform rectTransform => transform as RectTransform;
        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>();

        // Cross fades tint the CanvasRenderer over the duration on simulated time; a new fade stops the last one.
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            var to = canvasRenderer.tint;
            to.a = alpha;
            CrossFade(to, duration);
        }

        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            if (!useAlpha) targetColor.a = canvasRenderer.tint.a;
            CrossFade(targetColor, duration);
        }

        void CrossFade(Color to, float duration)
        {
            var r = canvasRenderer;
            if (fading != null) fading.done = true;
            if (duration <= 0 || !gameObject.activeInHierarchy) { r.tint = to; return; }
            fading = StartCoroutine(Fade(r, r.tint, to, duration));
        }

        static IEnumerator Fade(CanvasRenderer r, Color from, Color to, float duration)
        {
            float start = Time.time;
            while (Time.time - start < duration)
            {
                r.tint = Color.Lerp(from, to, (Time.time - start) / duration);
                yield return null;
            }
            r.tint = to;
        }
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite m_Sprite;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";
        public string text { get => m_Text; set => m_Text = value ?? ""; }
        // Twenty units a line for the stand-in's plain font.
        public float preferredHeight => m_Text.Split('\n').Length * 20f;
    }

    public class Mask : MonoBehaviour { }

    public class ScrollRect : MonoBehaviour
    {
        [SerializeField] RectTransform m_Content;
        public RectTransform content { get => m_Content; set => m_Content = value; }
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        internal bool Clickable => m_Interactable && enabled && gameObject.activeInHierarchy;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [SerializeField] UnityEvent m_OnClick = new UnityEvent();
        public UnityEvent onClick { get => m_OnClick; set => m_OnClick = value; }
        void IPointerClickHandler.OnPointerClick(PointerEventData eventData) { if (Clickable) m_OnClick.Invoke(); }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [SerializeField] bool m_IsOn;
        /// <summary>
        /// Setting isOn only stores the value in this stub; Unity's Toggle also invokes
        /// onValueChanged and updates its toggle group, neither of which exists here.
        /// </summary>
        public bool isOn { get => m_IsOn; set => m_IsOn = value; }
        void IPointerClickHandler.OnPointerClick(PointerEventData eventData) { if (Clickable) m_IsOn = !m_IsOn; }
    }

    public class Slider : Selectable
    {
        [SerializeField] float m_Value;
        /// <summary>
        /// The value is stored as given; Unity's Slider clamps it to minValue and maxValue, rounds
        /// it when wholeNumbers is set and invokes onValueChanged.
        /// </summary>
        public float value { get => m_Value; set => m_Value = value; }
    }

    public class InputField : Selectable
    {
        [SerializeField] string m_Text = "";
        /// <summary>
        /// Unity's InputField also trims the text to characterLimit and invokes onValueChanged;
        /// this setter only replaces null with an empty string.
        /// </summary>
        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;
            public OptionData(string text) { m_Text = text; }
            public string text { get => m_Text; set => m_Text = value; }
        }

        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] int m_Value;
        public List<OptionData> options { get => m_Options; set => m_Options = value; }
        /// <summary>
        /// The index is stored unchecked; Unity's Dropdown clamps it to the option range, refreshes
        /// the shown caption and invokes onValueChanged.
        /// </summary>
        public int value { get => m_Value; set => m_Value = value; }
        public void AddOptions(List<OptionData> options) => m_Options.AddRange(options);
    }
}
