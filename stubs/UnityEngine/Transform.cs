// Stand-in for the Unity engine: Transform (hierarchy, local and world placement, FindChild paths)
// and RectTransform (the anchored position is the local x and y).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform m_parent;
        Vector3 m_localPosition;
        Vector3 m_localEuler;
        Vector3 m_localScale = Vector3.one;

        internal static void CopyLocal(Transform src, Transform dst)
        {
            dst.m_localPosition = src.m_localPosition;
            dst.m_localEuler = src.m_localEuler;
            dst.m_localScale = src.m_localScale;
            if (src is RectTransform s && dst is RectTransform d) d.sizeDelta = s.sizeDelta;
        }

        internal void AttachParent(Transform parent)
        {
            if (m_parent != null) m_parent.children.Remove(this);
            m_parent = parent;
            if (parent != null) parent.children.Add(this);
        }

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value, true); }
        }

        public Transform root { get { return m_parent == null ? this : m_parent.root; } }

        public void SetParent(Transform parent) { SetParent(parent, true); }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale, euler = eulerAngles;
            bool was = gameObject.activeInHierarchy;
            AttachParent(parent);
            if (worldPositionStays)
            {
                Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
                m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
                m_localEuler = parent == null ? euler : euler - parent.eulerAngles;
                position = pos;
            }
            bool now = gameObject.activeInHierarchy;
            if (!was && now) Host.Activate(gameObject);
            else if (was && !now) Host.Deactivate(gameObject);
        }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

        public Vector3 localEulerAngles
        {
            get { return new Vector3(Wrap(m_localEuler.x), Wrap(m_localEuler.y), Wrap(m_localEuler.z)); }
            set { m_localEuler = value; }
        }

        static float Wrap(float a) { a %= 360f; return a < 0f ? a + 360f : a; }

        public Vector3 eulerAngles
        {
            // Parent and local Euler angles are added component by component, which matches
            // Unity's quaternion composition only for turns about a single axis.
            get { Vector3 e = m_parent == null ? m_localEuler : m_parent.eulerAngles + m_localEuler; return new Vector3(Wrap(e.x), Wrap(e.y), Wrap(e.z)); }
            set { m_localEuler = m_parent == null ? value : value - m_parent.eulerAngles; }
        }

        public Quaternion localRotation { get { return Quaternion.Euler(m_localEuler); } }

        public Vector3 lossyScale
        {
            get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
        }

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Vector3 TransformPoint(Vector3 v)
        {
            Vector3 p = m_localPosition + localRotation * Vector3.Scale(m_localScale, v);
            return m_parent == null ? p : m_parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 w)
        {
            Vector3 p = (m_parent == null ? w : m_parent.InverseTransformPoint(w)) - m_localPosition;
            p = Quaternion.Inverse(localRotation) * p;
            return new Vector3(Div(p.x, m_localScale.x), Div(p.y, m_localScale.y), Div(p.z, m_localScale.z));
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public Transform FindChild(string name) { return Find(name); }

        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                t = t.children.Find(c => !c.destroyed && c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.m_parent) if (t == parent) return true;
            return false;
        }

        public void SetSiblingIndex(int index)
        {
            // A root transform keeps its place here, while Unity reorders it among the scene's
            // root objects.
            if (m_parent == null) return;
            m_parent.children.Remove(this);
            m_parent.children.Insert(Mathf.Clamp(index, 0, m_parent.children.Count), this);
        }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }


        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
