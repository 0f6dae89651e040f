// Part of the stand-in for the Unity engine: reads the plain prefab and scene data files under src/Resources/
// (objects, children, components by type name, field values, references inside the file and to other prefab paths).
//
// A node:      { "name": "Root", "active": true, "layer": 0, "tag": "Untagged", "dontDestroyOnLoad": false (a root kept
//                across scene loads, as the editor's scene set it up),
//                "position": [x, y, z], "rotation": [x, y, z] (Euler angles), "scale": [x, y, z],
//                "components": [ { "$type": "TypeName", "enabled": true, "someField": value, ... } ],
//                "children": [ node, ... ] }
//              or { "prefab": "Common/Path", ... }: an instance of a prefab placed in the scene, the rest applied on top.
// A prefab file holds one node; a scene file holds an array of root nodes.
// Values: numbers, strings, booleans, enum names, [x, y, z(, w)] for vectors, quaternions (Euler if three), colours and rects,
// arrays for arrays and lists, objects for [Serializable] classes, and references:
//   { "$ref": "Root/Child" }        an object of this file by path (the field's component type is taken from that object,
//                                   or the one named by "$component": "TypeName")
//   { "$prefab": "Common/Path" }     a resource by path (Resources.Load with the field's type)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class DataLoader
    {
        public static string ResourcesRoot
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("UNITY_RESOURCES");
                return string.IsNullOrEmpty(env) ? Path.Combine(AppContext.BaseDirectory, "Resources") : env;
            }
        }

        public static string FileFor(string path)
        {
            string file = Path.Combine(ResourcesRoot, path.Replace('\\', '/') + ".json");
            return File.Exists(file) ? file : null;
        }

        class Pending { public object target; public FieldInfo field; public PropertyInfo property; public JsonElement value; }

        class Context
        {
            public readonly List<GameObject> roots = new List<GameObject>();
            public readonly List<Pending> refs = new List<Pending>();
            public string file;
            public bool resolving;
        }

        /// <summary>Builds the objects of a file; asset objects stay out of the scene.</summary>
        public static List<GameObject> Load(string file, bool asset)
        {
            Context ctx = new Context { file = file };
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                bool wasAsset = Engine.s_BuildingAsset, wasBuilding = Engine.s_Building;
                Engine.s_BuildingAsset = asset;
                Engine.s_Building = true;
                try
                {
                    var components = new List<KeyValuePair<Component, JsonElement>>();
                    JsonElement root = doc.RootElement;
                    if (root.ValueKind == JsonValueKind.Array)
                        foreach (JsonElement node in root.EnumerateArray()) ctx.roots.Add(BuildNode(node, null, components));
                    else ctx.roots.Add(BuildNode(root, null, components));
                    foreach (var pair in components) SetMembers(pair.Key, pair.Value, ctx);
                    ctx.resolving = true;
                    foreach (Pending p in ctx.refs)
                    {
                        Type type = p.field != null ? p.field.FieldType : p.property.PropertyType;
                        object value = Resolve(p.value, type, ctx);
                        if (p.field != null) p.field.SetValue(p.target, value); else p.property.SetValue(p.target, value);
                    }
                }
                finally { Engine.s_BuildingAsset = wasAsset; Engine.s_Building = wasBuilding; }
            }
            return ctx.roots;
        }

        static GameObject BuildNode(JsonElement node, Transform parent, List<KeyValuePair<Component, JsonElement>> components)
        {
            string prefab = Str(node, "prefab");
            GameObject go = prefab == null ? new GameObject(Str(node, "name") ?? "GameObject", Engine.s_BuildingAsset)
                : (GameObject)Object.Instantiate(Resources.Load(prefab, typeof(GameObject)));
            // A prefab placed in a scene keeps the "(Clone)" suffix from Instantiate unless the
            // node gives a name, whereas Unity's scene instances carry the prefab's own name.
            if (prefab != null && Str(node, "name") != null) go.name = Str(node, "name");
            JsonElement e;
            if (node.TryGetProperty("active", out e)) go.m_ActiveSelf = e.GetBoolean();
            if (node.TryGetProperty("layer", out e)) go.layer = e.GetInt32();
            if (node.TryGetProperty("tag", out e)) go.tag = e.GetString();
            if (node.TryGetProperty("dontDestroyOnLoad", out e)) go.m_DontDestroyOnLoad = e.GetBoolean();
            if (parent != null) parent.AttachChildUnchecked(go.transform);
            if (node.TryGetProperty("position", out e)) go.transform.localPosition = (Vector3)Convert(e, typeof(Vector3), null);
            if (node.TryGetProperty("rotation", out e)) go.transform.localRotation = (Quaternion)Convert(e, typeof(Quaternion), null);
            if (node.TryGetProperty("scale", out e)) go.transform.localScale = (Vector3)Convert(e, typeof(Vector3), null);
            if (node.TryGetProperty("components", out e))
                foreach (JsonElement c in e.EnumerateArray())
                {
                    string typeName = Str(c, "$type");
                    Type type = Engine.FindType(typeName);
                    if (type == null) { Debug.LogError("Data: unknown component type " + typeName); continue; }
                    Component comp = type == typeof(Transform) ? go.transform : Engine.CreateComponent(go, type);
                    components.Add(new KeyValuePair<Component, JsonElement>(comp, c));
                }
            if (node.TryGetProperty("children", out e))
                foreach (JsonElement child in e.EnumerateArray()) BuildNode(child, go.transform, components);
            return go;
        }

        static string Str(JsonElement e, string name)
        {
            JsonElement v;
            return e.ValueKind == JsonValueKind.Object && e.TryGetProperty(name, out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;
        }

        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static void SetMembers(object target, JsonElement obj, Context ctx)
        {
            foreach (JsonProperty p in obj.EnumerateObject())
            {
                if (p.Name.StartsWith("$")) continue;
                if (p.Name == "enabled" && target is Behaviour b) { b.SetEnabledRaw(p.Value.GetBoolean()); continue; }
                FieldInfo f = FindField(target.GetType(), p.Name);
                // Writable properties are also accepted here and set through their setters,
                // whereas Unity's serialized data fills fields only.
                PropertyInfo prop = f == null ? target.GetType().GetProperty(p.Name, Members) : null;
                if (f == null && (prop == null || !prop.CanWrite)) { Debug.LogError("Data: " + target.GetType().Name + " has no field " + p.Name); continue; }
                if (ctx != null && !ctx.resolving && HasReference(p.Value)) { ctx.refs.Add(new Pending { target = target, field = f, property = prop, value = p.Value.Clone() }); continue; }
                Type type = f != null ? f.FieldType : prop.PropertyType;
                object value = Convert(p.Value, type, ctx);
                if (f != null) f.SetValue(target, value); else prop.SetValue(target, value);
            }
        }

        static FieldInfo FindField(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Members | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            return null;
        }

        static bool HasReference(JsonElement v)
        {
            if (v.ValueKind == JsonValueKind.Object)
            {
                foreach (JsonProperty p in v.EnumerateObject()) if (p.Name == "$ref" || HasReference(p.Value)) return true;
            }
            else if (v.ValueKind == JsonValueKind.Array)
                foreach (JsonElement e in v.EnumerateArray()) if (HasReference(e)) return true;
            return false;
        }

        static object Resolve(JsonElement v, Type type, Context ctx) { return Convert(v, type, ctx); }

        static Object Reference(string path, Type type, Context ctx)
        {
            string[] parts = path.Split(new[] { '/' }, 2);
            GameObject root = ctx.roots.Find(r => r.name == parts[0]);
            Transform t = root == null ? null : parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform;
            if (t == null) { Debug.LogError("Data: no object " + path + " in " + ctx.file); return null; }
            return AsType(t.gameObject, type);
        }

        internal static Object AsType(GameObject go, Type type)
        {
            if (go == null) return null;
            if (type.IsAssignableFrom(typeof(GameObject))) return go;
            return go.GetComponent(type) as Object;
        }

        static object Convert(JsonElement v, Type type, Context ctx)
        {
            if (v.ValueKind == JsonValueKind.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (type == typeof(bool)) return v.ValueKind == JsonValueKind.True || (v.ValueKind == JsonValueKind.Number && v.GetDouble() != 0);
            if (type.IsEnum)
                return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString().Replace('|', ','), true) : Enum.ToObject(type, v.GetInt64());
            if (type.IsPrimitive) return System.Convert.ChangeType(v.GetDouble(), type, CultureInfo.InvariantCulture);
            if (type == typeof(decimal)) return v.GetDecimal();
            if (v.ValueKind == JsonValueKind.Array && Floats(v) is float[] n)
            {
                if (type == typeof(Vector3)) return new Vector3(At(n, 0), At(n, 1), At(n, 2));
                if (type == typeof(Vector2)) return new Vector2(At(n, 0), At(n, 1));
                if (type == typeof(Vector4)) return new Vector4(At(n, 0), At(n, 1), At(n, 2), At(n, 3));
                if (type == typeof(Quaternion)) return n.Length == 4 ? new Quaternion(n[0], n[1], n[2], n[3]) : Quaternion.Euler(At(n, 0), At(n, 1), At(n, 2));
                if (type == typeof(Color)) return new Color(At(n, 0), At(n, 1), At(n, 2), n.Length > 3 ? n[3] : 1f);
                if (type == typeof(Rect)) return new Rect(At(n, 0), At(n, 1), At(n, 2), At(n, 3));
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                string path = Str(v, "$ref");
                if (path != null) return Reference(path, Engine.FindType(Str(v, "$component")) ?? type, ctx);
                path = Str(v, "$prefab");
                if (path != null) return Resources.Load(path, type);
                Debug.LogError("Data: a " + type.Name + " needs {\"$ref\"} or {\"$prefab\"}");
                return null;
            }
            if (type.IsArray)
            {
                List<JsonElement> items = new List<JsonElement>(v.EnumerateArray());
                Array a = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) a.SetValue(Convert(items[i], type.GetElementType(), ctx), i);
                return a;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (JsonElement item in v.EnumerateArray()) list.Add(Convert(item, type.GetGenericArguments()[0], ctx));
                return list;
            }
            if (v.ValueKind == JsonValueKind.Object)
            {
                object obj = Cloner.CreateInstance(type);
                SetMembers(obj, v, ctx);
                return obj;
            }
            throw new FormatException("Data: cannot read " + v.GetRawText() + " as " + type.Name);
        }

        static float At(float[] n, int i) { return i < n.Length ? n[i] : 0f; }
        static float[] Floats(JsonElement v)
        {
            List<float> result = new List<float>();
            foreach (JsonElement e in v.EnumerateArray())
            {
                if (e.ValueKind != JsonValueKind.Number) return null;
                result.Add(e.GetSingle());
            }
            return result.ToArray();
        }
    }
}
