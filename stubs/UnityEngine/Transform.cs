// Stand-in for the Unity engine's Transform and RectTransform (plain headless replacement).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        protected internal Transform() { }

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }
        public Vector3 position
        {
            get => m_Parent != null ? m_Parent.TransformPoint(m_LocalPosition) : m_LocalPosition;
            set => m_LocalPosition = m_Parent != null ? m_Parent.InverseTransformPoint(value) : value;
        }
        public Quaternion rotation
        {
            get => m_Parent != null ? m_Parent.rotation * m_LocalRotation : m_LocalRotation;
            set => m_LocalRotation = m_Parent != null ? Quaternion.Inverse(m_Parent.rotation) * value : value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => m_Parent != null ? Vector3.Scale(m_Parent.lossyScale, m_LocalScale) : m_LocalScale;

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return m_Parent != null ? m_Parent.TransformPoint(v) : v;
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = m_Parent != null ? m_Parent.InverseTransformPoint(p) : p;
            return Vector3.Scale(Quaternion.Inverse(m_LocalRotation) * (v - m_LocalPosition), Inv(m_LocalScale));
        }
        static Vector3 Inv(Vector3 s) => new Vector3(s.x == 0 ? 0 : 1 / s.x, s.y == 0 ? 0 : 1 / s.y, s.z == 0 ? 0 : 1 / s.z);

        public Transform parent => m_Parent;
        public Transform root { get { var t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
        public int childCount => m_Children.Count;
        public Transform GetChild(int index) => m_Children[index];
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.m_Parent) if (t == p) return true; return false; }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p is null || p.m_Destroyed) p = null;
            if (p == m_Parent) return;
            if (p != null && p.IsChildOf(this)) { Debug.LogError("Cannot parent a transform under itself or its children"); return; }
            var go = gameObject;
            bool was = go.IsLive;
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            if (m_Parent != null) m_Parent.m_Children.Remove(this); else Engine.s_Roots.Remove(go);
            m_Parent = p;
            if (p != null) p.m_Children.Add(this); else if (!go.m_Asset) Engine.s_Roots.Add(go);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                m_LocalScale = p != null ? Vector3.Scale(ws, Inv(p.lossyScale)) : ws;
            }
            if (go.IsLive != was) Engine.Propagate(go, !was, true);
        }

        public void DetachChildren() { foreach (var c in m_Children.ToArray()) c.SetParent(null, true); }

        public int GetSiblingIndex() => m_Parent != null ? m_Parent.m_Children.IndexOf(this) : Engine.s_Roots.IndexOf(gameObject);

        /// <summary>A descendant by slash path of names (direct children per step, inactive ones too).</summary>
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                t = t.m_Children.Find(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();

        internal virtual void CopyLocal(Transform src)
        {
            m_LocalPosition = src.m_LocalPosition; m_LocalRotation = src.m_LocalRotation; m_LocalScale = src.m_LocalScale;
        }

        internal void ReplaceWith(Transform nt)
        {
            nt.CopyLocal(this);
            nt.m_Parent = m_Parent;
            if (m_Parent != null) m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = nt;
            nt.m_Children.AddRange(m_Children);
            foreach (var c in m_Children) c.m_Parent = nt;
            m_Children.Clear();
            m_Destroyed = true;
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0 }
        [SerializeField] Vector2 m_SizeDelta = new Vector2(100, 100);

        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
        /// <summary>Anchors stay at the centre, so the size is sizeDelta.</summary>
        public Rect rect => new Rect(m_SizeDelta.x, m_SizeDelta.y);
        /// <summary>
        /// The axis argument is ignored and the width is always set; Unity's RectTransform sets the
        /// size along the axis it is given.
        /// </summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size) => m_SizeDelta.x = size;
        internal override void CopyLocal(Transform src)
        {
            base.CopyLocal(src);
            if (src is RectTransform r) m_SizeDelta = r.m_SizeDelta;
        }
    }
}
