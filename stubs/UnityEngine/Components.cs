// Stand-in for the Unity engine's Camera, Physics, colliders, renderers, Animator, Canvas and CanvasGroup (plain headless replacement).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main => Engine.FindAll(typeof(Camera), false).Cast<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        /// <summary>A ray from the camera position offset by the screen point, along +z.</summary>
        public Ray ScreenPointToRay(Vector3 pos) => new Ray(transform.position + new Vector3(pos.x, pos.y, 0), Vector3.forward);
    }

    public static class Physics
    {
        /// <summary>The nearest active, enabled collider whose bounds the ray crosses.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            float best = float.MaxValue;
            foreach (Collider c in Engine.FindAll(typeof(Collider), false))
            {
                // Only each collider's axis-aligned bounds are tested and no layer is skipped,
                // whereas Unity tests the collider's real shape and by default ignores the Ignore
                // Raycast layer.
                if (!c.enabled || !c.gameObject.activeInHierarchy || !c.bounds.IntersectRay(ray, out var d) || d >= best) continue;
                best = d;
                hitInfo = new RaycastHit { collider = c };
            }
            return hitInfo.collider != null;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        /// <summary>The world axis-aligned box around the transformed corners.</summary>
        public override Bounds bounds
        {
            get
            {
                var t = transform; var e = size * 0.5f;
                var b = new Bounds(t.TransformPoint(center - e), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    b.Encapsulate(t.TransformPoint(center + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
                return b;
            }
        }
    }

    public class Renderer : Component { }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    [Serializable]
    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    /// <summary>Plays a state's clip on the engine clock (defaultState once live): events go to the object's scripts by method name; at its end the clip shows/hides the named children. The host reads CurrentState and Triggers.</summary>
    public class Animator : Behaviour
    {
        [Serializable]
        public class Clip
        {
            public string name;
            public float length;
            public List<AnimationEvent> events = new List<AnimationEvent>();
            public List<string> show = new List<string>(), hide = new List<string>();
        }

        internal static readonly List<Animator> s_All = new List<Animator>();
        public float speed = 1f;
        public string defaultState;
        public List<Clip> clips = new List<Clip>();
        Clip m_Clip;
        List<AnimationEvent> m_Events;
        float m_Time;
        int m_Next;
        public string CurrentState { get; private set; }
        public List<string> Triggers { get; } = new List<string>();
        public Animator() { s_All.Add(this); }
        public void Play(string stateName) => Play(stateName, -1, 0f);
        /// <summary>
        /// The layer argument is ignored and the state is looked up only by clip name in the clips
        /// list, whereas Unity plays a state of its controller on the given layer.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime = 0f)
        {
            CurrentState = stateName;
            m_Clip = clips?.Find(c => c.name == stateName);
            m_Events = m_Clip?.events?.OrderBy(e => e.time).ToList();
            m_Time = m_Clip == null ? 0f : normalizedTime * m_Clip.length;
            m_Next = 0;
        }
        /// <summary>
        /// The name is only appended to Triggers, so no transition ever fires and the trigger is
        /// never consumed; in Unity a trigger parameter drives controller transitions and resets
        /// when one uses it.
        /// </summary>
        public void SetTrigger(string name) => Triggers.Add(name);

        internal static void UpdateAll(float deltaTime)
        {
            s_All.RemoveAll(a => a.m_Destroyed);
            foreach (var a in s_All.ToArray())
                if (a.m_Enabled && a.gameObject.IsLive) a.Advance(deltaTime);
        }

        void Advance(float deltaTime)
        {
            if (CurrentState == null && !string.IsNullOrEmpty(defaultState)) Play(defaultState);
            var clip = m_Clip;
            if (clip == null) return;
            m_Time += deltaTime * speed;
            while (m_Clip == clip && m_Events != null && m_Next < m_Events.Count && m_Events[m_Next].time <= m_Time + 1e-5f && !m_Destroyed)
                Send(m_Events[m_Next++].functionName, clip.name);
            if (m_Clip != clip || m_Time < clip.length) return;
            m_Clip = null;
            foreach (var p in clip.show ?? new List<string>()) transform.Find(p)?.gameObject.SetActive(true);
            foreach (var p in clip.hide ?? new List<string>()) transform.Find(p)?.gameObject.SetActive(false);
        }

        void Send(string method, string clip)
        {
            bool received = false;
            foreach (var mb in gameObject.GetComponents<MonoBehaviour>())
                if (Engine.FindMethod(mb.GetType(), method) != null) { received = true; Engine.Call(mb, method); }
            if (!received) Debug.LogError($"'{name}' AnimationEvent '{method}' on animation '{clip}' has no receiver! Are you missing a component?");
        }
    }


    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public bool interactable = true;
    }
}
