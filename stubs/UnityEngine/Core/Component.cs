// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour with their lifecycle messages.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        /// <summary>Every live component in creation order; the frame loop walks it.</summary>
        internal static readonly List<Component> s_all = new List<Component>();

        internal GameObject m_gameObject;
        internal bool m_awoken;
        internal bool m_onEnabled;
        internal bool m_started;

        /// <summary>
        /// Reading gameObject on a component that has been destroyed still gives the old GameObject
        /// in this stub, unlike Unity, which throws a MissingReferenceException.
        /// </summary>
        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }

        public string tag
        {
            get { return m_gameObject.tag; }
            set { m_gameObject.tag = value; }
        }

        internal override string GetName() { return m_gameObject != null ? m_gameObject.name : m_name; }
        internal override void SetName(string value) { m_gameObject.name = value; }

        /// <summary>Called by AddComponent (not by Instantiate) right after the component is attached.</summary>
        internal virtual void OnAddedInternal() { }

        internal virtual bool enabledSelf { get { return true; } }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }

        public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, SendMessageOptions options) { m_gameObject.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { m_gameObject.SendMessage(methodName, value, options); }

        /// <summary>Brings Awake/OnEnable/OnDisable in line with the object's active state and enabled flag.</summary>
        internal void Sync()
        {
            if (m_destroyed || m_destroying)
                return;
            bool live = m_gameObject.live;
            if (live && !m_awoken)
            {
                m_awoken = true;
                Messages.Call(this, "Awake");
                if (m_destroyed || m_destroying)
                    return;
                live = m_gameObject.live;
            }
            bool want = live && enabledSelf;
            if (want && !m_onEnabled)
            {
                m_onEnabled = true;
                Messages.Call(this, "OnEnable");
            }
            else if (!want && m_onEnabled)
            {
                m_onEnabled = false;
                Messages.Call(this, "OnDisable");
            }
            if (!m_gameObject.live && this is MonoBehaviour mb)
                mb.StopAllCoroutines();
        }

        internal void Disable()
        {
            if (!m_onEnabled)
                return;
            m_onEnabled = false;
            Messages.Call(this, "OnDisable");
        }

        internal void CallDestroy()
        {
            if (m_awoken)
                Messages.Call(this, "OnDestroy");
        }

        internal void Forget()
        {
            m_destroyed = true;
            RemoveRef(s_all, this);
            if (this is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                mb.CancelInvoke();
            }
        }

        internal override void DestroyNow()
        {
            if (m_destroyed || m_destroying)
                return;
            if (this is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
                return;
            }
            m_destroying = true;
            Disable();
            CallDestroy();
            RemoveRef(m_gameObject.m_components, this);
            Forget();
        }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                    return;
                m_enabled = value;
                Sync();
            }
        }

        public bool isActiveAndEnabled { get { return m_enabled && m_gameObject.activeInHierarchy; } }

        internal override bool enabledSelf { get { return m_enabled; } }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine to its first yield at once, then on the frame loop.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!m_gameObject.activeInHierarchy || m_destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            Coroutine.s_running.Add(co);
            co.Advance();
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in Coroutine.s_running.ToArray())
            {
                if (co.m_owner == this)
                    co.Stop();
            }
        }

        /// <summary>Calls methodName (any access) after time scaled seconds.</summary>
        public void Invoke(string methodName, float time)
        {
            EngineLoop.s_invokes.Add(new EngineLoop.Invocation { owner = this, method = methodName, at = Time.s_time + time });
        }

        public void CancelInvoke()
        {
            EngineLoop.s_invokes.RemoveAll(i => i.owner == (object)this);
        }

        public void CancelInvoke(string methodName)
        {
            EngineLoop.s_invokes.RemoveAll(i => i.owner == (object)this && i.method == methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
