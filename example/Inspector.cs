// The inspector's part, for the host: objects are created inactive, their components added and
// their serialized fields set by name, then they are activated, as a scene load does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Inspector
{
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    /// <summary>An inactive object with these components, under a parent (or the prefab root).</summary>
    public static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    /// <summary>An inactive object with one component, ready to be set.</summary>
    public static T Make<T>(string name, Transform parent = null) where T : Component =>
        Make(name, parent, typeof(T)).GetComponent<T>();

    /// <summary>A UI object (RectTransform) with these components.</summary>
    public static GameObject MakeUI(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.SetActive(false);
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    /// <summary>A prefab: kept outside the scene until instantiated.</summary>
    public static GameObject Prefab(string name, params Type[] components)
    {
        var go = new GameObject(name);
        go.transform.SetParent(Engine.PrefabRoot, false);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    /// <summary>An asset (ScriptableObject) with its fields set.</summary>
    public static T Asset<T>(string name = null) where T : ScriptableObject
    {
        T asset = ScriptableObject.CreateInstance<T>();
        asset.name = name ?? typeof(T).Name;
        return asset;
    }

    public static GameObject At(this GameObject go, float x, float y, float z = 0f)
    {
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    public static GameObject Active(this GameObject go)
    {
        go.SetActive(true);
        return go;
    }

    /// <summary>Sets a field by name, searching the base classes; arrays are turned into lists where the field is a list.</summary>
    public static T Set<T>(this T target, string field, object value)
    {
        FieldInfo f = Find(target.GetType(), field) ?? throw new MissingFieldException(target.GetType().Name, field);
        f.SetValue(target, Convert(value, f.FieldType));
        return target;
    }

    public static object Get(this object target, string field)
    {
        FieldInfo f = Find(target.GetType(), field) ?? throw new MissingFieldException(target.GetType().Name, field);
        return f.GetValue(target);
    }

    public static TValue Get<TValue>(this object target, string field) => (TValue)Get(target, field);

    static FieldInfo Find(Type type, string field)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, Fields);
            if (f != null) return f;
        }
        return null;
    }

    static object Convert(object value, Type type)
    {
        if (value == null || type.IsInstanceOfType(value)) return value;
        if (value is IEnumerable items && !(value is string))
        {
            Type element = type.IsArray ? type.GetElementType() : type.IsGenericType ? type.GetGenericArguments()[0] : null;
            if (element != null)
            {
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (object item in items) list.Add(Convert(item, element));
                if (!type.IsArray) return list;
                Array array = Array.CreateInstance(element, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
        }
        if (type.IsEnum) return Enum.ToObject(type, value);
        if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type)) return System.Convert.ChangeType(value, type);
        if (type == typeof(LayerMask) && value is int mask) return (LayerMask)mask;
        return value;
    }
}
