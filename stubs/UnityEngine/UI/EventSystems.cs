// Stand-in for Unity's UnityEngine.EventSystems (uGUI event system): UIBehaviour, EventSystem, the pointer
// event data, the handler interfaces, ExecuteEvents, EventTrigger, the input module and raycaster bases.
// Nothing is raycast: the host decides what the pointer is over (EventSystem.pointerOverUI) and delivers
// pointer events to an object with ExecuteEvents.Execute (e.g. ExecuteEvents.Click(button.gameObject)).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        public int pixelDragThreshold = 10;
        /// <summary>Host-set: whether the pointer is over a UI element now (nothing is raycast here).</summary>
        public bool pointerOverUI;
        public GameObject currentSelectedGameObject { get; private set; }

        public bool IsPointerOverGameObject() { return pointerOverUI; }
        public bool IsPointerOverGameObject(int pointerId) { return pointerOverUI; }
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }

        protected override void OnEnable() { if (current == null) current = this; }
        protected override void OnDisable() { if (ReferenceEquals(current, this)) current = null; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { currentInputModule = eventSystem != null ? eventSystem.GetComponent<BaseInputModule>() : null; }
        public BaseInputModule currentInputModule { get; private set; }
        public GameObject selectedObject { get; set; }
        public bool used { get; private set; }
        public void Use() { used = true; }
        public void Reset() { used = false; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public float distance;
        public Vector3 worldPosition;
        public Vector2 screenPosition;
        public bool isValid { get { return gameObject != null; } }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 delta { get; set; }
        public InputButton button { get; set; }
        public int clickCount { get; set; }
        public bool dragging { get; set; }
        public GameObject pointerPress { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler = (h, d) => h.OnPointerEnter((PointerEventData)d);
        public static EventFunction<IPointerExitHandler> pointerExitHandler = (h, d) => h.OnPointerExit((PointerEventData)d);
        public static EventFunction<IPointerDownHandler> pointerDownHandler = (h, d) => h.OnPointerDown((PointerEventData)d);
        public static EventFunction<IPointerUpHandler> pointerUpHandler = (h, d) => h.OnPointerUp((PointerEventData)d);
        public static EventFunction<IPointerClickHandler> pointerClickHandler = (h, d) => h.OnPointerClick((PointerEventData)d);
        public static EventFunction<IBeginDragHandler> beginDragHandler = (h, d) => h.OnBeginDrag((PointerEventData)d);
        public static EventFunction<IDragHandler> dragHandler = (h, d) => h.OnDrag((PointerEventData)d);
        public static EventFunction<IEndDragHandler> endDragHandler = (h, d) => h.OnEndDrag((PointerEventData)d);

        /// <summary>Calls the handler on every active and enabled component of target that implements T;
        /// true when at least one was called.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy) return false;
            bool any = false;
            foreach (Component c in target.GetComponents<Component>())
            {
                if (!(c is T handler) || (c is Behaviour b && !b.enabled)) continue;
                functor(handler, eventData);
                any = true;
            }
            return any;
        }

        /// <summary>Host helper: a full tap on target (pointer down, up, then click), as a touch would give.</summary>
        public static void Click(GameObject target, Vector2 position = default(Vector2))
        {
            var data = new PointerEventData(EventSystem.current) { position = position, pressPosition = position, pointerPress = target, clickCount = 1 };
            Execute(target, data, pointerDownHandler);
            Execute(target, data, pointerUpHandler);
            Execute(target, data, pointerClickHandler);
        }
    }

    public enum EventTriggerType
    {
        PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected,
        Select, Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel
    }

    /// <summary>Calls the callbacks of its entries whose eventID matches an event delivered to it.</summary>
    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler,
        IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] private List<Entry> m_Delegates;

        public List<Entry> triggers
        {
            get { if (m_Delegates == null) m_Delegates = new List<Entry>(); return m_Delegates; }
            set { m_Delegates = value; }
        }

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            // A copy, so a callback that adds entries does not break the loop.
            foreach (Entry e in triggers.ToArray())
                if (e != null && e.eventID == id && e.callback != null)
                    e.callback.Invoke(eventData);
        }

        public virtual void OnPointerEnter(PointerEventData eventData) { Execute(EventTriggerType.PointerEnter, eventData); }
        public virtual void OnPointerExit(PointerEventData eventData) { Execute(EventTriggerType.PointerExit, eventData); }
        public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
        public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
        public virtual void OnBeginDrag(PointerEventData eventData) { Execute(EventTriggerType.BeginDrag, eventData); }
        public virtual void OnDrag(PointerEventData eventData) { Execute(EventTriggerType.Drag, eventData); }
        public virtual void OnEndDrag(PointerEventData eventData) { Execute(EventTriggerType.EndDrag, eventData); }
    }

    public abstract class BaseInputModule : UIBehaviour { }
    public abstract class PointerInputModule : BaseInputModule { }
    public class StandaloneInputModule : PointerInputModule { }
    public abstract class BaseRaycaster : UIBehaviour { }
}
