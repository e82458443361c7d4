// Stand-in for the Unity engine's player loop, Time and coroutines (plain headless replacement); Engine is the host's clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Host-facing clock: runs frames of fixed step and resets the scene between runs.</summary>
    public static class Engine
    {
        public const float FixedStep = 1f / 30f;
        public static bool QuitRequested { get; set; }

        internal static readonly List<GameObject> s_Roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Object> s_Pending = new List<Object>();
        internal static double s_Time;
        internal static float s_DeltaTime;
        internal static int s_Frame;

        /// <summary>Runs frames of FixedStep until that much time has passed.</summary>
        public static void Tick(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / FixedStep - 1e-4);
            for (int i = 0; i < n; i++) Frame();
        }

        /// <summary>One frame: Start, FixedUpdate, Update, coroutines, LateUpdate, then pending destroys.</summary>
        public static void Frame()
        {
            s_Frame++;
            // Every frame lasts exactly FixedStep, one thirtieth of a second, so Time.deltaTime
            // never varies, unlike Unity, which measures each frame's length.
            s_DeltaTime = FixedStep;
            s_Time += s_DeltaTime;
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            var list = s_Behaviours.ToArray();
            foreach (var b in list)
                if (b.m_EnableCalled && !b.m_Started && !b.m_Destroyed)
                {
                    b.m_Started = true;
                    if (Call(b, "Start") is IEnumerator e && b.gameObject.IsLive) b.StartCoroutine(e);
                }
            // FixedUpdate runs exactly once per frame on the same step as Update, whereas Unity
            // runs it zero or more times per frame on its own fixed timestep.
            Run(list, "FixedUpdate");
            Run(list, "Update");
            s_Coroutines.RemoveAll(c => c.m_Done);
            foreach (var c in s_Coroutines.ToArray())
            {
                if (c.m_Done || c.m_Frame == s_Frame) continue;
                if (c.m_Owner.m_Destroyed || !c.m_Owner.gameObject.IsLive) { c.m_Done = true; continue; }
                if (c.m_Wait != null && c.m_Wait()) continue;
                c.Step();
            }
            Animator.UpdateAll(s_DeltaTime);
            Run(list, "LateUpdate");
            var pending = s_Pending.ToArray();
            s_Pending.Clear();
            foreach (var p in pending) DestroyNow(p);
            Input.EndFrame();
        }

        static void Run(MonoBehaviour[] list, string method)
        {
            foreach (var b in list) if (b.m_Started && b.m_EnableCalled && !b.m_Destroyed) Call(b, method);
        }

        /// <summary>Ends the run as the player leaves: OnApplicationQuit to every behaviour, then PlayerPrefs saved.</summary>
        public static void Quit()
        {
            foreach (var b in s_Behaviours.ToArray()) if (!b.m_Destroyed) Call(b, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        /// <summary>Destroys the scene and clears the clock, PlayerPrefs in memory, Input, Screen and Random.</summary>
        public static void Reset()
        {
            foreach (var r in s_Roots.ToArray()) DestroyNow(r);
            s_Roots.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear(); s_Pending.Clear(); Animator.s_All.Clear();
            s_Time = 0; s_DeltaTime = 0; s_Frame = 0;
            QuitRequested = false;
            PlayerPrefs.Unload(); Input.Reset(); Screen.Reset(); Random.Reset(); Resources.ClearCache();
            UnityEngine.EventSystems.EventSystem.Reset();
        }

        // ---- lifecycle ----
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return s_Methods[(type, name)] = m;
        }

        /// <summary>Calls a message method if the object has one; an exception is logged and swallowed.</summary>
        internal static object Call(Object target, string name)
        {
            var m = FindMethod(target.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(target, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target); }
            catch (Exception e) { Debug.LogException(e, target); }
            return null;
        }

        internal static void Activate(MonoBehaviour mb)
        {
            if (mb.m_Destroyed || !mb.gameObject.IsLive) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                s_Behaviours.Add(mb);
                Call(mb, "Awake");
                if (mb.m_Destroyed || !mb.gameObject.IsLive) return;
            }
            if (mb.m_Enabled && !mb.m_EnableCalled) { mb.m_EnableCalled = true; Call(mb, "OnEnable"); }
        }

        internal static void Deactivate(MonoBehaviour mb, bool stopCoroutines)
        {
            if (mb.m_EnableCalled) { mb.m_EnableCalled = false; Call(mb, "OnDisable"); }
            if (stopCoroutines) StopCoroutines(mb);
        }

        internal static void StopCoroutines(MonoBehaviour mb) { foreach (var c in s_Coroutines) if (c.m_Owner == mb) c.m_Done = true; }

        /// <summary>Runs activation or deactivation over a subtree whose active-in-hierarchy state changed.</summary>
        internal static void Propagate(GameObject g, bool now, bool top)
        {
            if (!top && !g.m_Active) return;
            foreach (var c in g.m_Components.ToArray())
                if (c is MonoBehaviour mb) { if (now) Activate(mb); else Deactivate(mb, true); }
            foreach (var ch in g.m_Transform.m_Children.ToArray())
                if (ch.m_Parent == g.m_Transform) Propagate(ch.gameObject, now, false);
        }

        internal static void ScheduleDestroy(Object obj)
        {
            if (obj is null || obj.m_Destroyed) return;
            s_Pending.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.m_Destroyed) return;
            if (obj is GameObject g)
            {
                var all = new List<GameObject>();
                Collect(g, all);
                foreach (var o in all)
                    foreach (var c in o.m_Components.ToArray()) if (c is MonoBehaviour mb) Deactivate(mb, true);
                foreach (var o in all)
                    foreach (var c in o.m_Components.ToArray()) { if (c is MonoBehaviour mb && mb.m_Awoken) Call(mb, "OnDestroy"); c.m_Destroyed = true; }
                var t = g.m_Transform;
                if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t); else s_Roots.Remove(g);
                foreach (var o in all) o.m_Destroyed = true;
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb) { Deactivate(mb, true); if (mb.m_Awoken) Call(mb, "OnDestroy"); }
                c.m_Destroyed = true;
                c.gameObject?.m_Components.Remove(c);
            }
            else
            {
                if (obj is ScriptableObject) { Call(obj, "OnDisable"); Call(obj, "OnDestroy"); }
                obj.m_Destroyed = true;
            }
        }

        static void Collect(GameObject g, List<GameObject> all)
        {
            all.Add(g);
            foreach (var c in g.m_Transform.m_Children) Collect(c.gameObject, all);
        }

        // ---- queries ----
        internal static IEnumerable<GameObject> AllObjects(bool includeInactive)
        {
            var result = new List<GameObject>();
            void Walk(GameObject g) { if (!includeInactive && !g.m_Active) return; result.Add(g); foreach (var c in g.m_Transform.m_Children) Walk(c.gameObject); }
            foreach (var r in s_Roots) Walk(r);
            return result;
        }
        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            if (type == typeof(GameObject)) return AllObjects(includeInactive).Where(g => !g.m_Destroyed).ToList();
            return AllObjects(includeInactive).SelectMany(g => g.m_Components).Where(c => type.IsInstanceOfType(c) && !c.m_Destroyed).ToList();
        }
        internal static IEnumerable<Component> InTree(GameObject g, Type type, bool includeInactive)
        {
            var result = new List<Component>();
            void Walk(GameObject o)
            {
                if (!includeInactive && !o.activeInHierarchy) return;
                foreach (var c in o.m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) result.Add(c);
                foreach (var ch in o.m_Transform.m_Children) Walk(ch.gameObject);
            }
            Walk(g);
            return result;
        }

        internal static Func<bool> WaitFor(object y)
        {
            switch (y)
            {
                case WaitForSeconds ws: { double until = s_Time + ws.m_Seconds; return () => s_Time < until - 1e-6; }
                case Coroutine co: return () => !co.m_Done;
                // Any other yielded value, null included, resumes the routine on the next frame,
                // whereas Unity resumes WaitForFixedUpdate and WaitForEndOfFrame at other points
                // of the frame.
                default: return null;
            }
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent, bool worldStays)
        {
            if (original is null || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null) return CloneAsset(original);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component src, Component dst)>();
            var root = CloneTree(srcGo, null, map, pairs);
            foreach (var (s, d) in pairs) Serializer.CopyComponent(s, d, map);
            root.name = srcGo.name + "(Clone)";
            var rt = root.m_Transform; var st = srcGo.m_Transform;
            if (parent == null || worldStays) { Vector3 p = st.position, s = st.lossyScale; Quaternion r = st.rotation; rt.SetParent(parent, false); rt.position = p; rt.rotation = r; rt.m_LocalScale = s; if (parent != null) rt.m_LocalScale = Vector3.Scale(s, new Vector3(1 / NZ(parent.lossyScale.x), 1 / NZ(parent.lossyScale.y), 1 / NZ(parent.lossyScale.z))); }
            else rt.SetParent(parent, false);
            root.SetActive(srcGo.m_Active);
            return (Object)map[original];
        }
        static float NZ(float f) => f == 0 ? 1 : f;

        static GameObject CloneTree(GameObject src, GameObject parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(src.name) { layer = src.layer, tag = src.tag };
            if (parent == null) g.m_Active = false;
            else { g.m_Active = src.m_Active; g.m_Transform.SetParent(parent.m_Transform, false); }
            map[src] = g;
            foreach (var c in src.m_Components)
            {
                if (c is Transform t) { var nt = (Transform)g.AddRaw(t.GetType()); nt.CopyLocal(t); map[t] = nt; continue; }
                var nc = g.AddRaw(c.GetType());
                map[c] = nc;
                pairs.Add((c, nc));
            }
            foreach (var ch in src.m_Transform.m_Children) CloneTree(ch.gameObject, g, map, pairs);
            return g;
        }

        static Object CloneAsset(Object original)
        {
            if (original is ScriptableObject so)
            {
                var n = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [so] = n };
                Serializer.CopyFields(so, n, map);
                n.name = so.name + "(Clone)";
                Call(n, "Awake"); Call(n, "OnEnable");
                return n;
            }
            var c = original.CloneShallow();
            c.name = original.name + "(Clone)";
            return c;
        }
    }

    public static class Time
    {
        public static float time => (float)Engine.s_Time;
        public static float deltaTime => Engine.s_DeltaTime;
        /// <summary>
        /// Real time here is the simulated clock, unlike Unity, where it is wall-clock time since
        /// startup, so WaitForSecondsRealtime also advances only as frames run.
        /// </summary>
        public static float realtimeSinceStartup => (float)Engine.s_Time;
        public static float fixedDeltaTime => Engine.FixedStep;
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal Func<bool> m_Wait;
        internal int m_Frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_Owner = owner; m_Stack.Push(routine); }

        /// <summary>Runs the routine up to its next wait; nested enumerators run in place.</summary>
        internal void Step()
        {
            m_Frame = Engine.s_Frame;
            m_Wait = null;
            while (!m_Done && m_Stack.Count > 0)
            {
                var e = m_Stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex, m_Owner); break; }
                if (!more) { m_Stack.Pop(); continue; }
                var y = e.Current;
                if (y is IEnumerator nested) { m_Stack.Push(nested); continue; }
                m_Wait = Engine.WaitFor(y);
                return;
            }
            m_Done = true;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        float m_Until = -1;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_Until < 0) m_Until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < m_Until - 1e-5f) return true;
                m_Until = -1;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => m_Predicate();
    }
}
