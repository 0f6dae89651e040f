// Part of the stand-in for the Unity engine: Instantiate, which clones an object tree and copies its serialized fields,
// remapping references inside the tree to the clones (as Unity's serialization does).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();

        public static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return CloneAsset(original);

            var map = new Dictionary<Object, Object>();
            bool wasBuilding = Engine.s_Building;
            Engine.s_Building = true;
            GameObject clone;
            try
            {
                clone = CreateTree(source, null, map);
                foreach (var pair in map) if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
            }
            finally { Engine.s_Building = wasBuilding; }
            clone.name = source.name + "(Clone)";
            if (position.HasValue) clone.transform.position = position.Value;
            if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            Engine.RefreshActivation(clone);
            return map[original];
        }

        static GameObject CreateTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, false);
            map[source] = go;
            go.layer = source.layer;
            go.tag = source.tag;
            go.m_ActiveSelf = source.m_ActiveSelf;
            go.transform.CopyLocal(source.transform);
            map[source.transform] = go.transform;
            if (parent != null) parent.AttachChildUnchecked(go.transform);
            foreach (Component c in source.m_Components)
                if (!(c is Transform)) map[c] = Engine.CreateComponent(go, c.GetType());
            foreach (Transform child in source.transform.m_Children) CreateTree(child.gameObject, go.transform, map);
            return go;
        }

        static Object CloneAsset(Object original)
        {
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, new Dictionary<Object, Object>());
            copy.name = original.name + "(Clone)";
            return copy;
        }

        internal static List<FieldInfo> SerializedFields(Type type)
        {
            List<FieldInfo> list;
            if (s_Fields.TryGetValue(type, out list)) return list;
            list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Flags))
                    if (!f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType))
                        list.Add(f);
            s_Fields[type] = list;
            return list;
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            // A list of lists or an array of arrays passes here because the element test recurses;
            // Unity's serializer skips such nested containers.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericType) return false;
            // Any struct counts as serialized in this stub, while Unity also asks for
            // [Serializable] on a struct that is not one of its own types.
            return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map, depth));
        }

        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            // A null field stays null in the clone; Unity's serializer instead puts a new empty
            // instance into a null field of a [Serializable] class.
            if (v == null) return null;
            if (v is Object o) { Object m; return (object)o != null && map.TryGetValue(o, out m) ? m : v; }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map, depth), i);
                return copy;
            }
            if (v is IList list && t.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(Copy(item, map, depth));
                return copy;
            }
            if (depth > 7) return t.IsValueType ? v : null;
            object clone = t.IsValueType ? v : CreateInstance(t);
            CopyFields(v, clone, map, depth + 1);
            return clone;
        }

        internal static object CreateInstance(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        }
    }
}
