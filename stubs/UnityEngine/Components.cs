// Stand-in for the Unity engine's Camera, Physics, colliders, renderers, Animator, Canvas and CanvasGroup (plain headless replacement).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f, fieldOfView = 60f;
        /// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main => Engine.FindAll(typeof(Camera), false).Cast<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
        /// <summary>A ray from the camera position offset by the screen point, along +z.</summary>
        public Ray ScreenPointToRay(Vector3 pos) => new Ray(transform.position + new Vector3(pos.x, pos.y, 0), Vector3.forward);
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, Mathf.Infinity);
        /// <summary>The nearest active, enabled collider whose bounds the ray crosses.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            float best = float.MaxValue;
            foreach (Collider c in Engine.FindAll(typeof(Collider), false))
            {
                if (!c.enabled || !c.gameObject.activeInHierarchy || !c.bounds.IntersectRay(ray, out var d) || d > maxDistance || d >= best) continue;
                best = d;
                hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
            }
            return hitInfo.collider != null;
        }
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity) => Raycast(ray, out _, maxDistance);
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

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    /// <summary>Records what was asked of it: the host reads CurrentState and Triggers.</summary>
    public class Animator : Behaviour
    {
        public float speed = 1f;
        public string CurrentState { get; private set; }
        public List<string> Triggers { get; } = new List<string>();
        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer, float normalizedTime = 0f) => CurrentState = stateName;
        public void SetTrigger(string name) => Triggers.Add(name);
    }


    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true, blocksRaycasts = true;
    }
}
