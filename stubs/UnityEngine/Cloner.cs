// Stands in for Unity's Instantiate: copies a hierarchy, its components and their serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool setWorld, Vector3 position, Quaternion rotation)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (srcGo == null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CopyTree(srcGo, map, pairs);
            root.name = srcGo.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> p in pairs)
                CopyFields(p.Key, p.Value, map);
            Transform t = root.transform;
            if (parent != null)
            {
                t.parentInternal = parent;
                parent.children.Add(t);
            }
            if (setWorld)
            {
                t.position = position;
                t.rotation = rotation;
            }
            Engine.Refresh(root);
            return original is GameObject ? root : map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject dst = new GameObject(src.name);
            map[src] = dst;
            dst.layer = src.layer;
            dst.tag = src.tag;
            dst.hideFlags = src.hideFlags;
            if (!src.activeSelf)
                dst.SetActive(false);
            Transform st = src.transform, dt = dst.transform;
            map[st] = dt;
            dt.localPosition = st.localPosition;
            dt.localRotation = st.localRotation;
            dt.localScale = st.localScale;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed)
                    continue;
                Component copy = Engine.CreateComponent(c.GetType(), dst);
                dst.components.Add(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in st.children)
            {
                GameObject cc = CopyTree(child.gameObject, map, pairs);
                cc.transform.parentInternal = dt;
                dt.children.Add(cc.transform);
            }
            return dst;
        }

        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        // Public and [SerializeField] instance fields, as Unity serializes them.
        static List<FieldInfo> SerializedFields(Type type)
        {
            List<FieldInfo> list;
            if (fieldCache.TryGetValue(type, out list))
                return list;
            list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
                        continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
                        continue;
                    if (Kind(f.FieldType) == FieldKind.Skip)
                        continue;
                    list.Add(f);
                }
            }
            fieldCache[type] = list;
            return list;
        }

        enum FieldKind { Skip, Plain, Ref, List, Array, Nested }

        static FieldKind Kind(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
                return FieldKind.Plain;
            if (typeof(Object).IsAssignableFrom(t))
                return FieldKind.Ref;
            // Any struct is copied as it is here, including structs without [Serializable] and
            // System ones; Unity serializes only [Serializable] custom structs and its own
            // built-in value types, so other structs are left at their default in a Unity clone.
            if (t.IsValueType)
                return FieldKind.Plain;
            // An array or list whose elements are themselves arrays or lists is still copied here;
            // Unity does not serialize nested containers such as jagged arrays or lists of lists.
            if (t.IsArray)
                return t.GetArrayRank() == 1 && Kind(t.GetElementType()) != FieldKind.Skip ? FieldKind.Array : FieldKind.Skip;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return Kind(t.GetGenericArguments()[0]) != FieldKind.Skip ? FieldKind.List : FieldKind.Skip;
            if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t) || t == typeof(object))
                return FieldKind.Skip;
            string ns = t.Namespace ?? "";
            if (ns == "System" || ns.StartsWith("System."))
                return FieldKind.Skip;
            // Unity's Instantiate gives the clone its own copy of such data, so a change to one
            // curve there does not reach the other.
            if (ns == "UnityEngine" && t.IsDefined(typeof(SerializableAttribute), false))
                return FieldKind.Plain; // engine data such as AnimationCurve is shared, it is not changed at run time
            return t.IsDefined(typeof(SerializableAttribute), false) ? FieldKind.Nested : FieldKind.Skip;
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            Behaviour sb = src as Behaviour;
            if (sb != null)
                ((Behaviour)dst).enabled = sb.enabled;
            Collider sc = src as Collider;
            if (sc != null)
                ((Collider)dst).enabled = sc.enabled;
            foreach (FieldInfo f in SerializedFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, 0));
        }

        // As after Unity deserializes a scene or prefab: no serialized string, array, list or
        // serializable class field is left null.
        internal static void FillNulls(GameObject root)
        {
            foreach (Component c in root.GetComponentsInChildren<Component>(true))
                FillNulls(c, 0);
        }

        internal static void FillNulls(object obj, int depth)
        {
            foreach (FieldInfo f in SerializedFields(obj.GetType()))
            {
                object v = f.GetValue(obj);
                if (v == null)
                {
                    v = Fresh(f.FieldType, depth);
                    if (v != null)
                        f.SetValue(obj, v);
                }
                else if (Kind(f.FieldType) == FieldKind.Nested && depth < 7)
                    FillNulls(v, depth + 1);
            }
        }

        static object Fresh(Type type, int depth)
        {
            switch (Kind(type))
            {
                case FieldKind.Plain:
                    return type == typeof(string) ? "" : null;
                case FieldKind.Array:
                    return Array.CreateInstance(type.GetElementType(), 0);
                case FieldKind.List:
                    return Activator.CreateInstance(type);
                case FieldKind.Nested:
                    if (depth >= 7)
                        return null;
                    object r = New(type);
                    FillNulls(r, depth + 1);
                    return r;
                default:
                    return null;
            }
        }

        static object New(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        static object CopyValue(object v, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (v == null)
                return Fresh(type, depth);
            switch (Kind(type))
            {
                case FieldKind.Ref:
                    Object o = (Object)v, mapped;
                    return map.TryGetValue(o, out mapped) ? mapped : o;
                case FieldKind.Array:
                    {
                        Array a = (Array)v;
                        Type et = type.GetElementType();
                        Array r = Array.CreateInstance(et, a.Length);
                        for (int i = 0; i < a.Length; i++)
                            r.SetValue(CopyValue(a.GetValue(i), et, map, depth + 1), i);
                        return r;
                    }
                case FieldKind.List:
                    {
                        IList l = (IList)v;
                        Type et = type.GetGenericArguments()[0];
                        IList r = (IList)Activator.CreateInstance(type);
                        foreach (object e in l)
                            r.Add(CopyValue(e, et, map, depth + 1));
                        return r;
                    }
                case FieldKind.Nested:
                    {
                        // Nesting past seven levels is cut off here; Unity's serializer goes down
                        // to a depth of ten.
                        if (depth > 7)
                            return null;
                        // The copy keeps the value's runtime type; Unity serializes a plain
                        // [Serializable] field by its declared type, so in a Unity clone a derived
                        // instance becomes an instance of the base class.
                        Type rt = v.GetType();
                        object r = New(rt);
                        foreach (FieldInfo f in SerializedFields(rt))
                            f.SetValue(r, CopyValue(f.GetValue(v), f.FieldType, map, depth + 1));
                        return r;
                    }
                default:
                    return v;
            }
        }
    }
}
