// Stand-in for the Unity engine: the serializer's part of Instantiate and AddComponent (field copy and defaults).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Assembly s_engine = typeof(Object).Assembly;
        const BindingFlags k_fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static Object Clone(Object original, Transform parent)
        {
            if (!original)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // Assets such as materials or sprites: a shallow copy.
                var copy = (Object)CloneShallow(original);
                copy.m_destroyed = false;
                copy.m_name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CloneHierarchy(source, map, pairs);
            foreach (var pair in pairs)
                CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
            clone.m_name = source.name + "(Clone)";
            if (parent != null)
                clone.transform.SetParent(parent, false);
            clone.SyncHierarchy();
            return (Object)map[original];
        }

        static object CloneShallow(object o)
        {
            return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
        }

        static GameObject CloneHierarchy(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name);
            go.m_activeSelf = src.m_activeSelf;
            go.layer = src.layer;
            go.tag = src.tag;
            map[src] = go;
            if (src.transform is RectTransform)
                go.SwapToRectTransform();
            go.transform.CopyFrom(src.transform);
            map[src.transform] = go.transform;
            foreach (Component c in src.m_components)
            {
                if (c is Transform)
                    continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(cc);
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
            }
            foreach (Transform child in src.transform.m_children)
            {
                GameObject cg = CloneHierarchy(child.gameObject, map, pairs);
                cg.transform.m_parent = go.transform;
                go.transform.m_children.Add(cg.transform);
            }
            return go;
        }

        static bool IsEngineLevel(Type t)
        {
            return t.Assembly == s_engine;
        }

        /// <summary>Copies the fields of src into dst, level by level of the class chain.</summary>
        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Object) || t == typeof(Component) || t == typeof(MonoBehaviour))
                    continue;
                bool engine = IsEngineLevel(t);
                foreach (FieldInfo f in t.GetFields(k_fields))
                {
                    if (!engine && !IsSerialized(f))
                        continue;
                    object v = f.GetValue(src);
                    if (engine && !Copyable(f.FieldType, v))
                        continue;
                    f.SetValue(dst, CopyValue(v, map));
                }
            }
            if (!IsEngineLevel(type))
                FillDefaults(dst);
        }

        /// <summary>Engine fields skip runtime caches such as dictionaries, which keep the fresh instance's value.</summary>
        static bool Copyable(Type ft, object v)
        {
            if (v == null || ft.IsValueType || v is string || v is Object || v is Delegate || v is Array || v is IList)
                return true;
            return IsEngineLevel(v.GetType()) || v.GetType().IsDefined(typeof(SerializableAttribute), false);
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
                return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
                return false;
            return IsSerializableType(f.FieldType);
        }

        static bool IsSerializableType(Type t)
        {
            // Nested collections such as List<List<int>> or int[][] pass this check and are copied
            // into clones here; Unity's serializer does not serialize a collection of collections,
            // so Instantiate does not carry such fields over.
            if (t.IsArray)
                return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializableType(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericTypeDefinition)
                return false;
            if (IsEngineLevel(t))
                return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType;
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum)
                return v;
            if (v is Object o)
                return map.TryGetValue(o, out object mapped) ? mapped : o;
            if (v is Delegate d)
                return CopyDelegate(d, map);
            if (v.GetType().IsValueType)
                return v;
            // An object or list reached twice maps to a single copy here, so two fields that
            // shared one instance still share one in the clone; Unity's serializer, for fields
            // without SerializeReference, gives each field its own copy.
            if (map.TryGetValue(v, out object done))
                return done;
            if (v is Array a)
            {
                var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++)
                    na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(v.GetType());
                map[v] = nl;
                foreach (object item in list)
                    nl.Add(CopyValue(item, map));
                return nl;
            }
            // A [Serializable] or engine-defined class instance (UnityEvent among them): a deep copy.
            object n = Activator.CreateInstance(v.GetType(), true);
            map[v] = n;
            CopyFields(v, n, v.GetType(), map);
            return n;
        }

        /// <summary>Listeners aimed at objects inside the cloned hierarchy are re-aimed at the clones.</summary>
        static Delegate CopyDelegate(Delegate d, Dictionary<object, object> map)
        {
            // Delegates held in engine-defined fields reach the clone here, with targets inside
            // the copied hierarchy moved to their clones; Unity's serializer copies no delegate,
            // so, for example, listeners added to a UnityEvent at runtime are not on an
            // instantiated copy.
            Delegate result = null;
            foreach (Delegate part in d.GetInvocationList())
            {
                Delegate np = part;
                if (part.Target is Object t && map.TryGetValue(t, out object mt))
                    np = Delegate.CreateDelegate(part.GetType(), mt, part.Method);
                result = Delegate.Combine(result, np);
            }
            return result;
        }

        /// <summary>Null serialized arrays, lists, strings, UnityEvents and [Serializable] classes get empty values.</summary>
        internal static void FillDefaults(object obj)
        {
            for (Type t = obj.GetType(); t != null && !IsEngineLevel(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(k_fields))
                {
                    if (!IsSerialized(f) || f.GetValue(obj) != null)
                        continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string))
                        f.SetValue(obj, "");
                    else if (ft.IsArray)
                        f.SetValue(obj, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (!typeof(Object).IsAssignableFrom(ft) && !ft.IsValueType && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                        f.SetValue(obj, Activator.CreateInstance(ft, true));
                }
            }
        }
    }
}
