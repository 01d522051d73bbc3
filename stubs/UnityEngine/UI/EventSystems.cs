// Stand-in for Unity's UnityEngine.EventSystems (uGUI event system): UIBehaviour, EventSystem, the pointer
// event data, the handler interfaces, ExecuteEvents, EventTrigger, the input module and raycaster bases.
// StandaloneInputModule hit-tests the first touch against the rectangles of the raycast-target Graphics under
// canvases with a GraphicRaycaster and sends pointer down/up/click to the handler up from the Graphic hit; a host
// may also set EventSystem.pointerOverUI itself and deliver events with ExecuteEvents.Execute (e.g.
// ExecuteEvents.Click(button.gameObject)).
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
        /// <summary>Whether the pointer is over a UI element now: set by the input module while a finger is down, or by a host.</summary>
        public bool pointerOverUI;

        public bool IsPointerOverGameObject() { return pointerOverUI; }

        protected override void OnEnable() { if (current == null) current = this; }
        protected override void OnDisable() { if (ReferenceEquals(current, this)) current = null; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { currentInputModule = eventSystem != null ? eventSystem.GetComponent<BaseInputModule>() : null; }
        public BaseInputModule currentInputModule { get; private set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
        public Vector2 screenPosition;
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public InputButton button { get; set; }
        public int clickCount { get; set; }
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

        public static EventFunction<IPointerDownHandler> pointerDownHandler = (h, d) => h.OnPointerDown((PointerEventData)d);
        public static EventFunction<IPointerUpHandler> pointerUpHandler = (h, d) => h.OnPointerUp((PointerEventData)d);
        public static EventFunction<IPointerClickHandler> pointerClickHandler = (h, d) => h.OnPointerClick((PointerEventData)d);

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

        /// <summary>The nearest object from root up the hierarchy with an active handler T.</summary>
        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (var t = root != null ? root.transform : null; t != null; t = t.parent)
                foreach (Component c in t.GetComponents<Component>())
                    if (c is T && !(c is Behaviour b && !b.isActiveAndEnabled)) return t.gameObject;
            return null;
        }

        /// <summary>Executes on the nearest handler from root up; returns the object that handled it, or null.</summary>
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            var go = GetEventHandler<T>(root);
            return go != null && Execute(go, eventData, functor) ? go : null;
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

    /// <summary>Each frame, for the first touch: the topmost Graphic under the finger sets the event system's pointer
    /// flag; Began sends pointer down, Ended pointer up and, when released over what it pressed, a click (up the hierarchy).</summary>
    public class StandaloneInputModule : PointerInputModule
    {
        PointerEventData m_Data;
        bool m_Touching;

        internal override void EngineTick(float deltaTime)
        {
            var es = GetComponent<EventSystem>();
            if (!enabled || es == null || !es.enabled) return;
            if (Input.touchCount == 0) { if (m_Touching) es.pointerOverUI = false; m_Touching = false; m_Data = null; return; }
            Touch touch = Input.GetTouch(0);
            GameObject over = Raycast(touch.position);
            es.pointerOverUI = over != null;
            m_Touching = true;
            if (touch.phase == TouchPhase.Began)
            {
                var hit = new RaycastResult { gameObject = over, screenPosition = touch.position };
                m_Data = new PointerEventData(es) { position = touch.position, pressPosition = touch.position, clickCount = 1, pointerCurrentRaycast = hit, pointerPressRaycast = hit };
                m_Data.pointerPress = ExecuteEvents.ExecuteHierarchy(over, m_Data, ExecuteEvents.pointerDownHandler) ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            }
            else if ((touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) && m_Data != null)
            {
                var data = m_Data;
                m_Data = null;
                data.position = touch.position;
                data.pointerCurrentRaycast = new RaycastResult { gameObject = over, screenPosition = touch.position };
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                if (data.pointerPress != null && data.pointerPress == ExecuteEvents.GetEventHandler<IPointerClickHandler>(over))
                    ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
            }
        }

        // The topmost raycast target whose screen rectangle holds p: canvases by camera depth (overlay above all) and
        // sorting order, within a canvas the later in the hierarchy (drawn later).
        static GameObject Raycast(Vector2 p)
        {
            GameObject best = null;
            float bestOrder = float.MinValue;
            var corners = new Vector3[4];
            foreach (var raycaster in Object.FindObjectsOfType<UI.GraphicRaycaster>())
            {
                var canvas = raycaster.GetComponent<Canvas>();
                if (!raycaster.isActiveAndEnabled || canvas == null || !canvas.isActiveAndEnabled) continue;
                Camera cam = canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera;
                float order = (cam != null ? cam.depth : 1e6f) * 1e4f + canvas.sortingOrder;
                foreach (var rt in canvas.GetComponentsInChildren<RectTransform>())
                {
                    if (order < bestOrder || !IsTarget(rt.gameObject)) continue;
                    rt.GetWorldCorners(corners);
                    Vector3 a = cam != null ? cam.WorldToScreenPoint(corners[0]) : corners[0], b = cam != null ? cam.WorldToScreenPoint(corners[2]) : corners[2];
                    if (p.x < Mathf.Min(a.x, b.x) || p.x > Mathf.Max(a.x, b.x) || p.y < Mathf.Min(a.y, b.y) || p.y > Mathf.Max(a.y, b.y)) continue;
                    best = rt.gameObject;
                    bestOrder = order;
                }
            }
            return best;
        }

        // As uGUI's GraphicRaycaster: only an active, enabled Graphic that is a raycast target is hit.
        static bool IsTarget(GameObject go)
        {
            var g = go.GetComponent<UI.Graphic>();
            return g != null && g.raycastTarget && g.isActiveAndEnabled;
        }
    }
    public abstract class BaseRaycaster : UIBehaviour { }
}
