// Stand-in for the Unity engine (UnityEngine): what the serializer gives a new component or asset
// (defaults of serialized fields) and what Instantiate copies, as Unity's does.
#pragma warning disable SYSLIB0050 // FieldInfo.IsNotSerialized: [NonSerialized] is what Unity reads too
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serialization
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly s_Engine = typeof(Object).Assembly;

        internal static bool IsEngineType(Type t) => t.Assembly == s_Engine;

        /// <summary>Fields that Unity's serializer keeps for a type of the game (public or [SerializeField]).</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object) && !IsEngineType(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Declared))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly &&
                        IsSerializableType(f.FieldType))
                        yield return f;
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableElement(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.ContainsGenericParameters) return false;
            if (t.IsValueType) return IsEngineType(t) || t.IsDefined(typeof(SerializableAttribute), false);
            return t.IsDefined(typeof(SerializableAttribute), false) || typeof(UnityEventBase).IsAssignableFrom(t);
        }

        static bool IsSerializableElement(Type t) =>
            !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(t);

        static bool IsPlainClass(Type t) => !t.IsValueType && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) &&
                                           !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));

        /// <summary>Null serialized fields get what Unity's loader gives: "", empty lists and arrays, new serializable instances.</summary>
        internal static void ApplyDefaults(object obj, int depth = 0)
        {
            if (depth > 7) return;
            foreach (FieldInfo f in SerializedFields(obj.GetType()))
            {
                Type t = f.FieldType;
                object v = f.GetValue(obj);
                if (v == null)
                {
                    if (typeof(Object).IsAssignableFrom(t)) continue;
                    if (t == typeof(string)) v = "";
                    else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (IsPlainClass(t) || t.IsGenericType)
                    {
                        if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) continue;
                        v = Activator.CreateInstance(t, true);
                        if (IsPlainClass(t)) ApplyDefaults(v, depth + 1);
                    }
                    else continue;
                    f.SetValue(obj, v);
                }
                else if (IsPlainClass(t) && !(v is UnityEventBase)) ApplyDefaults(v, depth + 1);
            }
        }
    }

    /// <summary>Instantiate: the hierarchy is cloned, references inside it point at the copies.</summary>
    internal static class Cloner
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                var map = new Dictionary<object, object> { [so] = copy };
                CopyFields(so, copy, map, 0);
                copy.name = so.name + "(Clone)";
                Engine.SendMessageTo(copy, "Awake");
                Engine.SendMessageTo(copy, "OnEnable");
                return copy;
            }
            GameObject srcRoot = original as GameObject ?? ((Component)original).gameObject;
            var objects = new Dictionary<object, object>();
            GameObject root = CloneObject(srcRoot, objects);
            root.name = srcRoot.name + "(Clone)";
            foreach (var pair in objects.ToArray())
                if (pair.Key is Component src && !(src is Transform)) CopyFields(src, pair.Value, objects, 0);

            Transform rt = root.transform;
            if (position.HasValue)
            {
                rt.SetParent(parent, false);
                rt.position = position.Value;
                rt.rotation = rotation.Value;
            }
            else if (parent != null && worldSpace)
            {
                rt.localPosition = srcRoot.transform.position;
                rt.localRotation = srcRoot.transform.rotation;
                rt.SetParent(parent, true);
            }
            else rt.SetParent(parent, false);

            foreach (var pair in objects)
                if (pair.Value is Component c) Engine.ComponentRegistered(c);
            if (root.activeInHierarchy) Engine.HierarchyActivationChanged(root, true);
            return (Object)objects[original];
        }

        static GameObject CloneObject(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            map[src.transform] = go.transform;
            CopyFields(src.transform, go.transform, map, 0);
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = go;
                go.m_Components.Add(copy);
                if (c is Behaviour b) ((Behaviour)copy).SetEnabledSilently(b.enabled);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.m_Children)
            {
                GameObject cgo = CloneObject(child.gameObject, map);
                cgo.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(cgo.transform);
            }
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = Serialization.IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!engine && !((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serialization.IsSerializableType(f.FieldType))) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, depth, engine));
                }
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth, bool shallowUnknown)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out object m) ? m : o;
                case string _: return v;
                // Listener targets that are inside the cloned hierarchy are redirected to their
                // copies, and targets outside it are kept, as with Unity's object references.
                case UnityEventBase e: return e.CloneWith(target => target != null && map.TryGetValue(target, out object t) ? t : target);
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map, depth + 1, shallowUnknown), i);
                    return arr;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum) return v;
            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(CopyValue(item, map, depth + 1, shallowUnknown));
                return copy;
            }
            if (depth > 7) return v;
            // Unlike Unity's serializer, which copies a plain serializable object once for each
            // field that refers to it, this map shares one copy among all of those references, so
            // two fields pointing at the same source object still point at the same copy after
            // Instantiate.
            if (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsValueType)
            {
                if (map.TryGetValue(v, out object done)) return done;
                object copy = Activator.CreateInstance(t, true);
                map[v] = copy;
                CopyFields(v, copy, map, depth + 1);
                return copy;
            }
            return v;
        }
    }
}
