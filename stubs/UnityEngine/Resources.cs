// Stand-in for the Unity engine's Resources (plain headless replacement): assets are files under Resources/ beside the assembly.
//
// Prefab format (Resources/<path>.json): one JSON object whose keys are the component type names on the root object
// (full name or simple name), each holding that component's serialized fields by name. The optional key "GameObject"
// holds {"name", "active", "tag", "layer"} for the object itself. A field of a component or GameObject type takes:
//   {...}            a new child object named after the field (list items: field name + index), with a component of
//                    the field's type set up by the nested fields; a nested key naming a component type adds that
//                    component to the child, "GameObject" sets the child's name/active/tag; a GameObject field's {...}
//                    uses the root format (component type names as keys);
//   "Child/Path"     the object at that path under the prefab root ("" = root; missing objects are created), with its
//                    component of the field's type (added if missing);
//   "@Other/Path"    another resource (prefab or asset) loaded with Resources.Load, not a child.
// Lists and arrays of such types take lists of these forms; other fields take plain JSON values.
// Loaded prefabs are inactive assets: nothing of them runs until Instantiate clones them into the scene.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        internal static int s_Loading;
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");
        internal static void ClearCache() => s_Cache.Clear();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(path)) return null;
            path = path.Replace('\\', '/').Trim('/');
            string file = Path.Combine(Root, path);
            bool prefab = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type.IsInterface;
            if (type == typeof(Object))
            {
                if (File.Exists(file + ".json")) { try { prefab = JToken.Parse(File.ReadAllText(file + ".json")) is JObject jo && jo.Properties().Any(p => p.Name == "GameObject" || PrefabBuilder.FindType(p.Name) != null); } catch { } }
                type = prefab ? typeof(GameObject) : File.Exists(file + ".png") && !File.Exists(file + ".json") ? typeof(Sprite) : typeof(TextAsset);
            }
            string key = (prefab ? "prefab" : type.FullName) + ":" + path;
            if (!s_Cache.TryGetValue(key, out var asset) || asset.m_Destroyed)
            {
                asset = LoadFile(path, file, prefab ? typeof(GameObject) : type, key);
                if (asset == null) { s_Cache.Remove(key); return null; }
                asset.m_ResourcePath = path;
                s_Cache[key] = asset;
            }
            if (prefab && type != typeof(GameObject)) return ((GameObject)asset).GetComponent(type);
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        static Object LoadFile(string path, string file, Type type, string key)
        {
            string name = Path.GetFileName(path);
            if (type == typeof(Sprite)) return File.Exists(file + ".png") ? new Sprite { name = name } : null;
            if (type == typeof(TextAsset))
            {
                var f = new[] { ".json", ".txt", ".xml", ".bytes", ".csv" }.Select(e => file + e).FirstOrDefault(File.Exists);
                return f == null ? null : new TextAsset(File.ReadAllText(f)) { name = name };
            }
            if (!File.Exists(file + ".json")) return null;
            var json = JToken.Parse(File.ReadAllText(file + ".json"));
            if (type == typeof(U2D.SpriteAtlas)) return new U2D.SpriteAtlas(json.Values<string>()) { name = name };
            if (type == typeof(GameObject))
            {
                s_Loading++;
                try
                {
                    var root = new GameObject(name);
                    s_Cache[key] = root;
                    new PrefabBuilder(root).Build(root, (JObject)json);
                    return root;
                }
                finally { s_Loading--; }
            }
            if (type.IsAbstract || json is not JObject data) return null;
            var obj = (Object)Activator.CreateInstance(type, true);
            obj.name = name;
            s_Cache[key] = obj;
            Serializer.Populate(obj, data, null);
            if (obj is ScriptableObject) { Engine.Call(obj, "Awake"); Engine.Call(obj, "OnEnable"); }
            return obj;
        }
    }

    /// <summary>Builds a prefab asset from the JSON format described at the top of this file.</summary>
    internal sealed class PrefabBuilder
    {
        readonly GameObject m_Root;
        internal PrefabBuilder(GameObject root) { m_Root = root; }

        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
        internal static Type FindType(string name)
        {
            if (s_Types.TryGetValue(name, out var t)) return t;
            var asms = AppDomain.CurrentDomain.GetAssemblies();
            t = asms.Select(a => a.GetType(name)).FirstOrDefault(x => x != null && IsComp(x))
                ?? asms.SelectMany(Types).FirstOrDefault(x => x.Name == name && IsComp(x));
            return s_Types[name] = t;
        }
        static bool IsComp(Type t) => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract;
        static IEnumerable<Type> Types(Assembly a) { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); } }

        /// <summary>Root format: component type names as keys.</summary>
        internal void Build(GameObject go, JObject o)
        {
            foreach (var p in o.Properties())
            {
                if (p.Name == "GameObject") { SetObject(go, p.Value); continue; }
                var type = FindType(p.Name);
                if (type == null) { Debug.LogWarning($"Prefab {m_Root.name}: unknown component type '{p.Name}'"); continue; }
                var c = go.GetComponent(type) ?? go.AddComponent(type);
                if (p.Value is JObject fields) Serializer.Populate(c, fields, this);
            }
        }

        static void SetObject(GameObject go, JToken v)
        {
            if (v is not JObject o) return;
            if (o["name"] != null) go.name = (string)o["name"];
            if (o["active"] != null) go.m_Active = (bool)o["active"];
            if (o["tag"] != null) go.tag = (string)o["tag"];
            if (o["layer"] != null) go.layer = (int)o["layer"];
        }

        /// <summary>A key of a nested component object that is not a field: the object's settings or another component.</summary>
        internal void Extra(GameObject go, JProperty p)
        {
            if (p.Name == "GameObject") { SetObject(go, p.Value); return; }
            var type = FindType(p.Name);
            if (type == null) { Debug.LogWarning($"Prefab {m_Root.name}: no field or component '{p.Name}' on {go.name}"); return; }
            var c = go.GetComponent(type) ?? go.AddComponent(type);
            if (p.Value is JObject fields) Serializer.Populate(c, fields, this);
        }

        internal GameObject Path(string path)
        {
            var t = m_Root.transform;
            foreach (var part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                var next = t.Find(part);
                if (next == null) { var g = new GameObject(part); g.transform.SetParent(t, false); next = g.transform; }
                t = next;
            }
            return t.gameObject;
        }

        internal Object At(GameObject go, Type t) =>
            t == typeof(GameObject) ? go : go.GetComponent(t) ?? (t.IsAbstract || t.IsInterface ? null : go.AddComponent(t));

        internal Object Child(string name, JObject o, Type t)
        {
            var go = new GameObject(name);
            go.transform.SetParent(m_Owner ?? m_Root.transform, false);
            if (t == typeof(GameObject)) { Nest(go, () => Build(go, o)); return go; }
            var c = At(go, t);
            if (c != null) Nest(go, () => Serializer.Populate(c, o, this));
            return c is Transform ? go.transform : c; // a UI component added meanwhile swaps the Transform for a RectTransform
        }

        Transform m_Owner;
        void Nest(GameObject go, Action a)
        {
            var prev = m_Owner;
            m_Owner = go.transform;
            try { a(); } finally { m_Owner = prev; }
        }
    }
}
