// Stand-in for the Unity engine's Object, ScriptableObject, asset types and attributes (plain headless replacement).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        int m_Id = ++s_NextId;
        string m_Name = "";
        internal bool m_Destroyed;
        internal string m_ResourcePath;

        public virtual string name { get => m_Name; set => m_Name = value ?? ""; }
        public override string ToString() => $"{name} ({GetType().FullName})";
        public override bool Equals(object o) => ReferenceEquals(this, o) || (o == null && m_Destroyed);
        public override int GetHashCode() => m_Id;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        internal Object CloneShallow() { var c = (Object)MemberwiseClone(); c.m_Id = ++s_NextId; c.m_ResourcePath = null; return c; }

        public static void Destroy(Object obj) => Engine.ScheduleDestroy(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.m_DontDestroy = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, true);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object => (T)Engine.Clone(original, parent, instantiateInWorldSpace);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type, bool includeInactive = false) => Engine.FindAll(type, includeInactive).FirstOrDefault();
        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object => Engine.FindAll(typeof(T), includeInactive).Cast<T>().ToArray();
    }

    public class ScriptableObject : Object { }

    public class TextAsset : Object
    {
        readonly string m_Text;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Text = text ?? ""; }
        public string text => m_Text;
    }

    public class Sprite : Object { }
    public class AnimationClip : Object { }

    /// <summary>A bundle of named assets; headless bundles read from a Resources folder or a given set.</summary>
    public class AssetBundle : Object
    {
        readonly string m_Folder;
        readonly Dictionary<string, Object> m_Assets;
        /// <summary>
        /// Unity's AssetBundle has no public constructor and is loaded from a bundle file; here a
        /// name missing from the given set, or holding the wrong type, falls back to Resources.Load
        /// under the folder, and with a null folder it gives null.
        /// </summary>
        public AssetBundle(string resourcesFolder, IDictionary<string, Object> assets = null)
        {
            m_Folder = resourcesFolder;
            m_Assets = assets != null ? new Dictionary<string, Object>(assets) : new Dictionary<string, Object>();
        }
        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;
        public Object LoadAsset(string name, Type type)
        {
            if (m_Assets.TryGetValue(name, out var a) && type.IsInstanceOfType(a)) return a;
            return m_Folder == null ? null : Resources.Load(string.IsNullOrEmpty(m_Folder) ? name : m_Folder.TrimEnd('/') + "/" + name, type);
        }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    /// <summary>
    /// The header and tooltip text are dropped here, while Unity keeps them in public header and
    /// tooltip fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ContextMenu : Attribute
    {
        public readonly string menuItem;
        public ContextMenu(string itemName) { menuItem = itemName; }
    }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute { }
    /// <summary>
    /// Only one required type is kept here; Unity also has constructors for two and three types,
    /// which fill m_Type1 and m_Type2.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
