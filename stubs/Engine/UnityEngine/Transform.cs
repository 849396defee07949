// Stand-in for Unity's UnityEngine.Transform and RectTransform (the engine is not on this machine): parent and children
// in sibling order, Find by name or path, positions composed through the parents by offset, scale and rotation.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        [SerializeField] internal Vector3 m_LocalPosition;
        [SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] internal Vector3 m_LocalScale = Vector3.one;

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }

        internal Vector3 lossyScale => parentT == null ? m_LocalScale : Vector3.Scale(parentT.lossyScale, m_LocalScale);
        internal Quaternion rotation => parentT == null ? m_LocalRotation : parentT.rotation * m_LocalRotation;

        public Vector3 position
        {
            get => parentT == null ? m_LocalPosition : parentT.position + parentT.rotation * Vector3.Scale(parentT.lossyScale, m_LocalPosition);
            set
            {
                if (parentT == null) { m_LocalPosition = value; return; }
                var s = parentT.lossyScale;
                var d = parentT.rotation.Inverse() * (value - parentT.position);
                m_LocalPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
            }
        }

        void SetRotation(Quaternion q) => m_LocalRotation = parentT == null ? q : parentT.rotation.Inverse() * q;

        public Vector3 eulerAngles { get => rotation.ToEuler(); set => SetRotation(Quaternion.Euler(value)); }
        public Vector3 right { get => rotation * new Vector3(1, 0, 0); set => SetRotation(Quaternion.FromTo(new Vector3(1, 0, 0), value)); }
        public Vector3 up { get => rotation * new Vector3(0, 1, 0); set => SetRotation(Quaternion.FromTo(new Vector3(0, 1, 0), value)); }

        /// <summary>
        /// Rotation is left out of this matrix, unlike Unity, whose localToWorldMatrix applies
        /// position, rotation and scale.
        /// </summary>
        public Matrix4x4 localToWorldMatrix => Matrix4x4.TS(position, lossyScale);

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public Transform root => parentT == null ? this : parentT.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT) return;
            Vector3 pos = position, scale = lossyScale;
            var rot = rotation;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                var ps = p == null ? Vector3.one : p.lossyScale;
                m_LocalScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
                SetRotation(rot);
            }
            if (p != null && !gameObject.isAsset) gameObject.MoveToScene(p.gameObject.scene);
            if (!gameObject.isAsset) Player.Refresh(gameObject);
        }

        public void DetachChildren()
        {
            foreach (Transform c in this) c.SetParent(null);
        }

        /// <summary>
        /// With no parent, both sibling calls do nothing in this stub, while Unity reorders the
        /// object among its scene's root objects.
        /// </summary>
        public void SetAsFirstSibling() { if (parentT != null) { parentT.children.Remove(this); parentT.children.Insert(0, this); } }
        public void SetAsLastSibling() { if (parentT != null) { parentT.children.Remove(this); parentT.children.Add(this); } }

        // A child by name, or a descendant by path "a/b/c".
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        // The GameObject's Transform turns into a RectTransform when a UI component needs one, as in Unity.
        internal RectTransform BecomeRect()
        {
            var r = new RectTransform { go = go, parentT = parentT, children = children, m_LocalPosition = m_LocalPosition, m_LocalRotation = m_LocalRotation, m_LocalScale = m_LocalScale };
            if (parentT != null) parentT.children[parentT.children.IndexOf(this)] = r;
            foreach (var c in children) c.parentT = r;
            go.Components[0] = r;
            destroyed = true;
            return r;
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        [SerializeField] Vector2 m_SizeDelta = new Vector2(100, 100);

        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
        /// <summary>
        /// The anchored position is just the local position here; Unity measures it from the
        /// anchors' reference point through the pivot.
        /// </summary>
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
        /// <summary>
        /// The rect is always centered on the object, as with a pivot of (0.5, 0.5); Unity places
        /// it by the actual pivot.
        /// </summary>
        public Rect rect => new Rect(-m_SizeDelta.x / 2, -m_SizeDelta.y / 2, m_SizeDelta.x, m_SizeDelta.y);

        public void SetSizeWithCurrentAnchors(Axis axis, float size) =>
            m_SizeDelta = axis == Axis.Horizontal ? new Vector2(size, m_SizeDelta.y) : new Vector2(m_SizeDelta.x, size);
    }
}
