// Stand-in for the Unity engine's UnityEngine.EventSystems (plain headless replacement; the host says when the pointer is over UI).
using System;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem s_Current;
        /// <summary>Set by the host: the pointer is over a UI element.</summary>
        public static bool PointerOverUI { get; set; }

        /// <summary>The scene's event system; one is created on first use.</summary>
        public static EventSystem current
        {
            get
            {
                if (s_Current == null) s_Current = FindObjectOfType<EventSystem>();
                if (s_Current == null)
                {
                    var go = new GameObject("EventSystem");
                    s_Current = go.AddComponent<EventSystem>();
                    go.AddComponent<StandaloneInputModule>();
                }
                return s_Current;
            }
        }
        internal static void Reset() { s_Current = null; PointerOverUI = false; }

        public BaseInputModule currentInputModule => GetComponent<BaseInputModule>();
        public bool IsPointerOverGameObject() => PointerOverUI;
        public bool IsPointerOverGameObject(int pointerId) => PointerOverUI;
    }

    public abstract class BaseInputModule : UIBehaviour { }
    public class StandaloneInputModule : BaseInputModule { }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
}
