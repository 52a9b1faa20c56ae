// Stand-in for UnityEngine.EventSystems: event data, handler interfaces, ExecuteEvents and the selection.
// Pointer.Click/Enter/Exit/Drag are the device: they send a pointer's events to a GameObject as Unity's
// input module does; a press elsewhere than the selected object clears the selection.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Imitates Unity's pointer and selection events: handler interfaces, event data, ExecuteEvents
    /// dispatch and one shared EventSystem holding the selection. Pointer sends a target's down,
    /// up, click, enter, exit and drag events through ExecuteEvents in the input module's order;
    /// pressing anything but the selected object clears the selection.
    /// </summary>
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left,
            Right,
            Middle
        }

        /// <summary>
        /// The event system argument is ignored here, while Unity's event data keeps it and reaches
        /// the current input module and the selection through it.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) { }

        public InputButton button { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public GameObject pointerPress { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem
    {
        /// <summary>
        /// One static instance that is never null, unlike Unity, where current is the active
        /// EventSystem component and is null when there is none.
        /// </summary>
        static readonly EventSystem s_Current = new EventSystem();
        GameObject m_Selected;

        public static EventSystem current => s_Current;

        public GameObject currentSelectedGameObject => m_Selected;

        /// <summary>How far, in pixels, a pointer moves before it drags, 10 as in Unity.</summary>
        public int pixelDragThreshold { get; set; } = 10;

        /// <summary>The UI under a screen point, front-most first: active graphics that take rays and hold the point.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            // Unlike Unity, which asks each active raycaster and sorts hits by sort order and
            // depth, this walks all components and puts each later match in front, testing each
            // graphic with no camera, as a screen-space overlay.
            foreach (var c in Engine.AllComponents())
            {
                if (c is UI.Graphic g && g.raycastTarget && g.isActiveAndEnabled && g.rectTransform != null
                    && RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, eventData.position, null))
                {
                    raycastResults.Insert(0, new RaycastResult { gameObject = g.gameObject });
                }
            }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            // Unity also refuses, with an error, a selection change made while one is still being
            // sent; this stub has no such guard.
            if (m_Selected == selected) return;
            var data = new BaseEventData();
            if (m_Selected != null) ExecuteEvents.Execute<IDeselectHandler>(m_Selected, data, (h, d) => h.OnDeselect(d));
            m_Selected = selected;
            if (selected != null) ExecuteEvents.Execute<ISelectHandler>(selected, data, (h, d) => h.OnSelect(d));
        }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T>(T handler, BaseEventData eventData);

        // Runs the handler on every active, enabled component of the object that implements T; a handler's
        // exception is logged.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy) return false;
            bool any = false;
            foreach (var c in target.GetComponents<T>())
            {
                if (c is Behaviour b && !b.isActiveAndEnabled) continue;
                try
                {
                    functor(c, eventData);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                any = true;
            }
            return any;
        }

        // Sends to the object or its nearest parent that handles T; returns the one that did.
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            GameObject handler = GetEventHandler<T>(root);
            return Execute(handler, eventData, functor) ? handler : null;
        }

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (Transform t = root == null ? null : root.transform; t != null; t = t.parent)
            {
                foreach (var c in t.gameObject.GetComponents<T>())
                {
                    if (!(c is Behaviour b) || b.isActiveAndEnabled) return t.gameObject;
                }
            }
            return null;
        }

        public static readonly EventFunction<IPointerEnterHandler> pointerEnterHandler = (h, d) => h.OnPointerEnter((PointerEventData)d);
        public static readonly EventFunction<IPointerExitHandler> pointerExitHandler = (h, d) => h.OnPointerExit((PointerEventData)d);
        public static readonly EventFunction<IPointerDownHandler> pointerDownHandler = (h, d) => h.OnPointerDown((PointerEventData)d);
        public static readonly EventFunction<IPointerUpHandler> pointerUpHandler = (h, d) => h.OnPointerUp((PointerEventData)d);
        public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, d) => h.OnPointerClick((PointerEventData)d);
        public static readonly EventFunction<IInitializePotentialDragHandler> initializePotentialDrag = (h, d) => h.OnInitializePotentialDrag((PointerEventData)d);
        public static readonly EventFunction<IBeginDragHandler> beginDragHandler = (h, d) => h.OnBeginDrag((PointerEventData)d);
        public static readonly EventFunction<IDragHandler> dragHandler = (h, d) => h.OnDrag((PointerEventData)d);
        public static readonly EventFunction<IEndDragHandler> endDragHandler = (h, d) => h.OnEndDrag((PointerEventData)d);
    }

    /// <summary>The pointer device: sends one pointer's events to a GameObject the way Unity's input module does.</summary>
    public static class Pointer
    {
        public static PointerEventData Data(GameObject target, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            return new PointerEventData(EventSystem.current)
            {
                button = button,
                position = Input.mousePosition,
                pointerCurrentRaycast = new RaycastResult { gameObject = target }
            };
        }

        public static void Enter(GameObject target) => ExecuteEvents.ExecuteHierarchy(target, Data(target), ExecuteEvents.pointerEnterHandler);

        public static void Exit(GameObject target) => ExecuteEvents.ExecuteHierarchy(target, Data(target), ExecuteEvents.pointerExitHandler);

        /// <summary>Press: pointer-down on the object (or the parent that handles it), which selects it, and
        /// the potential drag on its drag handler.</summary>
        public static PointerEventData Down(GameObject target, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            Deselect(target);
            var d = Data(target, button);
            GameObject press = ExecuteEvents.ExecuteHierarchy(target, d, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(ExecuteEvents.GetEventHandler<IDragHandler>(target), d, ExecuteEvents.initializePotentialDrag);
            d.pointerPress = press ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            return d;
        }

        /// <summary>Release over the same object: pointer-up, then the click.</summary>
        public static void Up(PointerEventData d)
        {
            GameObject target = d.pointerCurrentRaycast.gameObject;
            ExecuteEvents.Execute(d.pointerPress, d, ExecuteEvents.pointerUpHandler);
            if (d.pointerPress != null && d.pointerPress == ExecuteEvents.GetEventHandler<IPointerClickHandler>(target))
            {
                ExecuteEvents.Execute(d.pointerPress, d, ExecuteEvents.pointerClickHandler);
            }
        }

        /// <summary>A press of the mouse at a screen point: what it is over decides the selection.</summary>
        internal static void PressAt(Vector2 position)
        {
            var hits = new List<RaycastResult>();
            EventSystem.current.RaycastAll(new PointerEventData(EventSystem.current) { position = position }, hits);
            Deselect(hits.Count > 0 ? hits[0].gameObject : null);
        }

        // As Unity's input module: a press on anything but the selected object clears the selection.
        static void Deselect(GameObject pressed)
        {
            if (ExecuteEvents.GetEventHandler<ISelectHandler>(pressed) != EventSystem.current.currentSelectedGameObject)
            {
                EventSystem.current.SetSelectedGameObject(null);
            }
        }

        public static void Click(GameObject target, PointerEventData.InputButton button = PointerEventData.InputButton.Left) => Up(Down(target, button));

        /// <summary>A drag from the pointer's place by a delta, in steps: begin, drag, end.</summary>
        public static void Drag(GameObject target, Vector2 delta, int steps = 1)
        {
            var d = Data(target);
            GameObject drag = ExecuteEvents.GetEventHandler<IDragHandler>(target) ?? target;
            ExecuteEvents.Execute(drag, d, ExecuteEvents.beginDragHandler);
            for (int i = 0; i < steps; i++)
            {
                d.delta = delta / steps;
                d.position += d.delta;
                ExecuteEvents.Execute(drag, d, ExecuteEvents.dragHandler);
            }
            ExecuteEvents.Execute(drag, d, ExecuteEvents.endDragHandler);
        }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }
}
