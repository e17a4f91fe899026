// Stand-in for the Unity engine: GameObject, its components, activation and the scene-wide finders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        /// <summary>Every live GameObject, scene objects and assets, in creation order.</summary>
        internal static readonly List<GameObject> s_all = new List<GameObject>();

        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_keep;
        internal bool m_isAsset;
        Transform m_transform;

        /// <summary>
        /// Any int is accepted in this stub, unlike Unity, whose layer setter rejects values
        /// outside 0 to 31 with an error.
        /// </summary>
        public int layer;
        /// <summary>
        /// Any string can be stored here, unlike Unity, which throws when the tag is not defined in
        /// the tag manager.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
                AddComponent(t);
        }

        public GameObject(string name)
        {
            m_name = name;
            m_transform = new Transform();
            Attach(m_transform);
            s_all.Add(this);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get { return m_activeSelf && (m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy); }
        }

        /// <summary>False for Resources assets (prefabs), which get no messages and are not found.</summary>
        internal bool inScene
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.m_parent)
                {
                    if (t.gameObject.m_isAsset)
                        return false;
                }
                return true;
            }
        }

        internal bool live { get { return !m_destroyed && activeInHierarchy && inScene; } }

        internal void Attach(Component c)
        {
            c.m_gameObject = this;
            m_components.Add(c);
            Component.s_all.Add(c);
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
                return;
            m_activeSelf = value;
            SyncHierarchy();
        }

        /// <summary>Runs Awake/OnEnable/OnDisable wherever the live state of a component changed.</summary>
        internal void SyncHierarchy()
        {
            foreach (Component c in m_components.ToArray())
                c.Sync();
            foreach (Transform child in m_transform.m_children.ToArray())
                child.gameObject.SyncHierarchy();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                {
                    if (req != null && GetComponent(req) == null)
                        AddComponent(req);
                }
            }
            if (type == typeof(RectTransform))
                return SwapToRectTransform();
            if (type == typeof(Transform))
                return m_transform;
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Cloner.FillDefaults(c);
            c.OnAddedInternal();
            c.Sync();
            return c;
        }

        /// <summary>Replaces the Transform by a RectTransform keeping parent, children and local values.</summary>
        internal RectTransform SwapToRectTransform()
        {
            if (m_transform is RectTransform rt)
                return rt;
            Transform old = m_transform;
            rt = new RectTransform();
            rt.CopyFrom(old);
            rt.m_parent = old.m_parent;
            if (old.m_parent != null)
                old.m_parent.m_children[IndexOfRef(old.m_parent.m_children, old)] = rt;
            rt.m_children.AddRange(old.m_children);
            foreach (Transform child in rt.m_children)
                child.m_parent = rt;
            old.m_children.Clear();
            old.m_parent = null;
            rt.m_gameObject = this;
            m_components[IndexOfRef(m_components, old)] = rt;
            Component.s_all[IndexOfRef(Component.s_all, old)] = rt;
            old.m_destroyed = true;
            m_transform = rt;
            return rt;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
            {
                if (c is T t && !c.m_destroyed)
                    return t;
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c) && !c.m_destroyed)
                    return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in m_components)
            {
                if (c is T t && !c.m_destroyed)
                    list.Add(t);
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            list.AddRange(GetComponents<T>());
            foreach (Transform child in m_transform.m_children)
                child.gameObject.Collect(list, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                if (!t.gameObject.activeInHierarchy)
                    continue;
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                    return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        /// <summary>Calls methodName on every MonoBehaviour here, picking the overload that fits value.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in m_components.ToArray())
            {
                if (c is MonoBehaviour mb && mb)
                    received |= Messages.Send(mb, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        internal override string GetName() { return m_name; }

        internal override void DestroyNow()
        {
            if (m_destroyed || m_destroying)
                return;
            var all = new List<GameObject>();
            CollectHierarchy(all);
            foreach (GameObject go in all)
                go.m_destroying = true;
            foreach (GameObject go in all)
            {
                foreach (Component c in go.m_components.ToArray())
                    c.Disable();
            }
            foreach (GameObject go in all)
            {
                foreach (Component c in go.m_components.ToArray())
                    c.CallDestroy();
            }
            if (m_transform.m_parent != null)
                RemoveRef(m_transform.m_parent.m_children, m_transform);
            m_transform.m_parent = null;
            foreach (GameObject go in all)
            {
                foreach (Component c in go.m_components)
                    c.Forget();
                go.m_destroyed = true;
                RemoveRef(s_all, go);
            }
        }

        void CollectHierarchy(List<GameObject> all)
        {
            all.Add(this);
            foreach (Transform child in m_transform.m_children)
                child.gameObject.CollectHierarchy(all);
        }

        public static GameObject Find(string name)
        {
            bool rootOnly = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject go in s_all)
            {
                if (go.name != parts[0] || !go.live || (rootOnly && go.transform.m_parent != null))
                    continue;
                Transform t = parts.Length > 1 ? go.transform.Find(parts[1]) : go.transform;
                if (t != null && t.gameObject.activeInHierarchy)
                    return t.gameObject;
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws a
        /// UnityException.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in s_all)
            {
                if (go.tag == tag && go.live)
                    return go;
            }
            return null;
        }
    }
}
