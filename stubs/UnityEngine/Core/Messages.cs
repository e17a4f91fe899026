// Stand-in for the Unity engine: finds and calls script messages (Awake, Update, SendMessage targets) by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> s_cache = new Dictionary<(Type, string), MethodInfo[]>();

        /// <summary>Methods of that name whatever their access, most derived class first.</summary>
        static MethodInfo[] Find(Type type, string name)
        {
            if (s_cache.TryGetValue((type, name), out MethodInfo[] found))
                return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition)
                        list.Add(m);
                }
            }
            found = list.ToArray();
            s_cache[(type, name)] = found;
            return found;
        }

        static MethodInfo FindZero(Type type, string name)
        {
            foreach (MethodInfo m in Find(type, name))
            {
                if (m.GetParameters().Length == 0)
                    return m;
            }
            return null;
        }

        /// <summary>Calls a parameterless message; an IEnumerator result runs as a coroutine.</summary>
        internal static bool Call(Component c, string name)
        {
            MethodInfo m = FindZero(c.GetType(), name);
            if (m == null)
                return false;
            object result = Invoke(c, m, null);
            if (result is IEnumerator routine && c is MonoBehaviour mb)
                mb.StartCoroutine(routine);
            return true;
        }

        /// <summary>SendMessage: the one-parameter overload that fits value, else the parameterless one.</summary>
        internal static bool Send(MonoBehaviour mb, string name, object value)
        {
            MethodInfo[] methods = Find(mb.GetType(), name);
            MethodInfo pick = value != null ? Array.Find(methods, m => FitsOne(m, value)) : null;
            if (pick == null)
                pick = FindZero(mb.GetType(), name);
            if (pick == null && value == null)
                pick = Array.Find(methods, m => FitsOne(m, null));
            if (pick == null)
                return false;
            object result = Invoke(mb, pick, pick.GetParameters().Length == 1 ? new[] { value } : null);
            if (result is IEnumerator routine)
                mb.StartCoroutine(routine);
            return true;
        }

        static bool FitsOne(MethodInfo m, object value)
        {
            ParameterInfo[] ps = m.GetParameters();
            return ps.Length == 1 && (value != null ? ps[0].ParameterType.IsInstanceOfType(value) : !ps[0].ParameterType.IsValueType);
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }
    }
}
