// Stand-in for the Unity engine (UnityEngine.Object): Unity's fake-null rules, Destroy at the end
// of the frame, DontDestroyOnLoad and Instantiate, which clones a whole hierarchy and points the
// references inside the clone at the cloned objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string m_name;

        public virtual string name { get { return m_name; } set { m_name = value; } }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = ReferenceEquals(x, null) || x.destroyed;
            bool yNull = ReferenceEquals(y, null) || y.destroyed;
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

        public override int GetHashCode() { return base.GetHashCode(); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (!obj) return;
            if (t <= 0f) Host.pendingDestroy.Add(obj);
            else Host.Later(t, () => Host.pendingDestroy.Add(obj));
        }

        /// <summary>
        /// allowDestroyingAssets is ignored, and DestroyNow returns early on a prefab root
        /// registered with AddPrefab, so that root is never destroyed even when true is passed,
        /// unlike Unity, which destroys the asset in that case.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Host.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Host.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                T c = go.GetComponent<T>();
                if (c) return c;
            }
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static Object Instantiate(Object original)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // A non-GameObject object is shallow-copied, so any array or list inside it is
                // shared with the original, unlike Unity, whose Instantiate copies the serialized
                // data.
                Object copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>();
            GameObject clone = CloneTree(srcGo, map);
            clone.name = srcGo.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            }
            Transform ct = clone.transform, st = srcGo.transform;
            ct.localScale = st.lossyScale;
            ct.localEulerAngles = st.eulerAngles;
            ct.localPosition = st.position;
            if (clone.activeSelf) Host.Activate(clone);
            return original is GameObject ? clone : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, src.transform.GetType(), true);
            go.tag = src.tag;
            go.activeSelf = src.activeSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            Transform.CopyLocal(src.transform, go.transform);
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.AttachTo(go);
                map[c] = nc;
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform.AttachParent(go.transform);
            }
            return go;
        }

        static bool EngineType(Type t) { return t.Namespace != null && t.Namespace.StartsWith("UnityEngine"); }

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = EngineType(t) || (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsNotSerialized;
                    if (!serialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
            if (src is Behaviour b) ((Behaviour)dst).m_enabled = b.m_enabled;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (value is Object && map.TryGetValue(value, out object mapped)) return mapped;
            if (value is Array arr)
            {
                Array copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(Remap(arr.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object o in list) copy.Add(Remap(o, map));
                return copy;
            }
            if (value is Events.UnityEventBase ev) return ev.CloneWith(o => map.TryGetValue(o, out object m) ? m : o);
            // Any other reference, such as an instance of a serializable class, comes back
            // unchanged, so the clone and the source share it, whereas Unity gives the clone its
            // own copy.
            return value;
        }
    }
}
