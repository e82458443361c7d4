// Stand-in for the Unity engine's serialization: JsonUtility, field copying for Instantiate, field reading for Resources (plain headless replacement).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) =>
            obj == null ? "" : Serializer.WriteObject(obj).ToString(prettyPrint ? Formatting.Indented : Formatting.None);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrWhiteSpace(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + "'.");
            return Serializer.Read(JToken.Parse(json), type, null, null, null);
        }
    }

    /// <summary>The engine's rules: public or [SerializeField] instance fields, nested [Serializable] classes, lists, arrays, enums; also dictionaries.</summary>
    internal static class Serializer
    {
        const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly Corlib = typeof(object).Assembly;

        static bool IsEngineBase(Type t) => t == null || t == typeof(object) || t.Assembly == Corlib || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform);
        static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (var t = type; !IsEngineBase(t); t = t.BaseType)
                foreach (var f in t.GetFields(Inst)) yield return f;
        }
        static IEnumerable<FieldInfo> SerializedFields(Type type) => AllFields(type).Where(f =>
            !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !typeof(Delegate).IsAssignableFrom(f.FieldType));
        /// <summary>A field by name (any access; engine classes also by property name, e.g. "text" for m_Text).</summary>
        static FieldInfo FindField(Type type, string name)
        {
            string alias = name.Length > 0 ? "m_" + char.ToUpperInvariant(name[0]) + name.Substring(1) : name;
            for (var t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(MonoBehaviour) && t.Assembly != Corlib; t = t.BaseType)
            {
                var f = t.GetField(name, Inst) ?? t.GetField(alias, Inst);
                if (f != null && !f.IsInitOnly) return f;
            }
            return null;
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static Type DictBase(Type t)
        {
            if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(t)) return null;
            for (; t != null; t = t.BaseType) if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>)) return t;
            return null;
        }
        internal static object Create(Type t) =>
            t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        // ---- writing ----
        internal static JToken Write(object v, Type t)
        {
            if (v == null) return JValue.CreateNull();
            // Engine objects are written as "@" followed by their resource path, or as null when
            // they have none or are destroyed; Unity's JsonUtility writes an object holding an
            // instance ID instead.
            if (v is Object o) return o.m_ResourcePath != null && !o.m_Destroyed ? new JValue("@" + o.m_ResourcePath) : JValue.CreateNull();
            var vt = v.GetType();
            if (vt.IsEnum) return new JValue(Convert.ToInt64(v));
            if (v is string || vt.IsPrimitive || v is decimal) return new JValue(v);
            if (vt.IsArray || IsList(vt))
            {
                var et = vt.IsArray ? vt.GetElementType() : vt.GetGenericArguments()[0];
                return new JArray(((IEnumerable)v).Cast<object>().Select(e => Write(e, et)));
            }
            // Dictionaries become JSON objects keyed by each key's invariant-culture string;
            // Unity's JsonUtility skips dictionary fields altogether.
            if (DictBase(vt) is Type db)
            {
                var jo = new JObject(); var vtype = db.GetGenericArguments()[1];
                foreach (DictionaryEntry e in (IDictionary)v) jo[Convert.ToString(e.Key, CultureInfo.InvariantCulture)] = Write(e.Value, vtype);
                return jo;
            }
            return WriteObject(v);
        }

        internal static JObject WriteObject(object v)
        {
            if (v is ISerializationCallbackReceiver r) r.OnBeforeSerialize();
            var obj = new JObject();
            foreach (var f in SerializedFields(v.GetType())) obj[f.Name] = Write(f.GetValue(v), f.FieldType);
            return obj;
        }

        // ---- reading ----
        /// <summary>Reads a value of type t; ctx is the prefab being built (null for plain data).</summary>
        internal static object Read(JToken tok, Type t, object existing, PrefabBuilder ctx, string name)
        {
            if (typeof(Object).IsAssignableFrom(t)) return ReadRef(tok, t, ctx, name);
            if (tok == null || tok.Type == JTokenType.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return tok.Type == JTokenType.String ? (string)tok : tok.ToString(Formatting.None);
            if (t.IsEnum) return tok.Type == JTokenType.String ? Enum.Parse(t, (string)tok, true) : Enum.ToObject(t, (long)tok);
            if (t.IsPrimitive || t == typeof(decimal) || t == typeof(object)) return tok.ToObject(t);
            if (t.IsArray || IsList(t))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = tok is JArray a ? a.Select((e, i) => Read(e, et, null, ctx, name + i)).ToList() : new List<object>();
                if (t.IsArray) { var arr = Array.CreateInstance(et, items.Count); for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i); return arr; }
                var list = (IList)Activator.CreateInstance(t);
                foreach (var i in items) list.Add(i);
                return list;
            }
            // Dictionaries are rebuilt from JSON objects, with keys parsed back from the property
            // names; Unity's JsonUtility does not read dictionaries.
            if (DictBase(t) is Type db && tok is JObject dj)
            {
                var d = (IDictionary)Create(t);
                Type kt = db.GetGenericArguments()[0], vt = db.GetGenericArguments()[1];
                foreach (var p in dj.Properties())
                    d[kt.IsEnum ? Enum.Parse(kt, p.Name, true) : Convert.ChangeType(p.Name, kt, CultureInfo.InvariantCulture)] = Read(p.Value, vt, null, ctx, p.Name);
                return d;
            }
            if (tok is JObject jo)
            {
                var target = existing ?? Create(t);
                Populate(target, jo, ctx);
                return target;
            }
            return tok.ToObject(t);
        }

        /// <summary>Sets the fields named in o, then calls OnAfterDeserialize.</summary>
        internal static void Populate(object target, JObject o, PrefabBuilder ctx)
        {
            var type = target.GetType();
            foreach (var p in o.Properties())
            {
                var f = FindField(type, p.Name);
                if (f != null) { f.SetValue(target, Read(p.Value, f.FieldType, f.FieldType.IsValueType ? null : f.GetValue(target), ctx, p.Name)); continue; }
                if (ctx != null && target is Component c) ctx.Extra(c.gameObject, p);
            }
            if (target is ISerializationCallbackReceiver r) r.OnAfterDeserialize();
        }

        static Object ReadRef(JToken tok, Type t, PrefabBuilder ctx, string name)
        {
            if (tok == null || tok.Type == JTokenType.Null) return null;
            bool sceneType = t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
            if (tok.Type == JTokenType.String)
            {
                var s = (string)tok;
                if (s.StartsWith("@")) return Resources.Load(s.Substring(1), t);
                if (ctx == null || !sceneType) return Resources.Load(s, t);
                return ctx.At(ctx.Path(s), t);
            }
            if (tok is JObject jo && ctx != null && sceneType) return ctx.Child(name, jo, t);
            return null;
        }

        // ---- copying (Instantiate) ----
        internal static void CopyComponent(Component src, Component dst, Dictionary<object, object> map)
        {
            if (src is ISerializationCallbackReceiver r) r.OnBeforeSerialize();
            if (src is Behaviour b) ((Behaviour)dst).m_Enabled = b.m_Enabled;
            CopyFields(src, dst, map);
            if (dst is ISerializationCallbackReceiver r2) r2.OnAfterDeserialize();
        }

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            // Every instance field is copied, including private ones without [SerializeField];
            // Unity's Instantiate copies only serialized fields and leaves the others with the
            // values the clone starts with.
            foreach (var f in AllFields(src.GetType()))
                if (!f.IsInitOnly && !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                    f.SetValue(dst, Copy(f.GetValue(src), map));
        }

        /// <summary>Deep copy of serializable data; engine objects inside the clone map to their clones, others stay shared.</summary>
        static object Copy(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Object) return v;
            var t = v.GetType();
            if (t.IsValueType || v is string || v is Delegate || v is Type) return v;
            // An event in the clone starts with no listeners; Unity's Instantiate keeps persistent
            // listeners and drops only those added at runtime.
            if (v is Events.UnityEventBase) return map[v] = Activator.CreateInstance(t, true);
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map), i);
                return na;
            }
            bool coll = v is IList || v is IDictionary;
            // Objects of classes without [Serializable] are shared with the source rather than
            // copied; in Unity such fields are not serialized, so the clone does not get the
            // source's object.
            if (!coll && (t.Assembly == Corlib || !t.IsDefined(typeof(SerializableAttribute), true))) return v;
            if (v is ISerializationCallbackReceiver r) r.OnBeforeSerialize();
            var n = Create(t);
            map[v] = n;
            if (v is IList l && n is IList nl) foreach (var e in l) nl.Add(Copy(e, map));
            else if (v is IDictionary d && n is IDictionary nd) foreach (DictionaryEntry e in d) nd[Copy(e.Key, map)] = Copy(e.Value, map);
            CopyFields(v, n, map);
            if (n is ISerializationCallbackReceiver r2) r2.OnAfterDeserialize();
            return n;
        }
    }
}
