// Stand-in for UnityEngine.EventSystems (Unity is not here): the EventSystem keeps the selection and
// sends select/deselect; ExecuteEvents calls the handler interfaces on a GameObject's components.
// Host: hover with `EventSystem.current.HostPointerMove(target, screenPos)` (exit/enter/move as the
// pointer leaves and enters objects and their parents; target null = over nothing) and click with
// `EventSystem.current.HostPointerClick(target)` (down, up, click, bubbling up to the first handler).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract partial class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public abstract partial class AbstractEventData { }

    public partial class BaseEventData : AbstractEventData
    {
        /// <summary>
        /// The event system argument is dropped here; Unity's BaseEventData keeps it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public partial class PointerEventData : BaseEventData
    {
        /// <summary>
        /// Only Left exists here; Unity's InputButton also has Right and Middle.
        /// </summary>
        public enum InputButton { Left = 0 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public GameObject pointerEnter;
        public GameObject pointerPress;
        public GameObject pointerClick;
        public List<GameObject> hovered = new List<GameObject>();
        public Vector2 position;
        public Vector2 delta;
        public Vector2 pressPosition;
        public int clickCount;
        public float clickTime;
        public bool eligibleForClick;
        public InputButton button = InputButton.Left;
        public bool IsPointerMoving() => delta.sqrMagnitude > 0f;
    }

    public partial interface IEventSystemHandler { }
    public partial interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public partial interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public partial interface IPointerMoveHandler : IEventSystemHandler { void OnPointerMove(PointerEventData eventData); }
    public partial interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public partial interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public partial interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public partial interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public partial interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public partial interface ISubmitHandler : IEventSystemHandler { }

    public static partial class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, d) => h.OnPointerEnter((PointerEventData)d);
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, d) => h.OnPointerExit((PointerEventData)d);
        public static EventFunction<IPointerMoveHandler> pointerMoveHandler { get; } = (h, d) => h.OnPointerMove((PointerEventData)d);
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown((PointerEventData)d);
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp((PointerEventData)d);
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick((PointerEventData)d);
        public static EventFunction<ISelectHandler> selectHandler { get; } = (h, d) => h.OnSelect(d);
        public static EventFunction<IDeselectHandler> deselectHandler { get; } = (h, d) => h.OnDeselect(d);

        static List<T> Handlers<T>(GameObject go) where T : IEventSystemHandler
        {
            var list = new List<T>();
            if (go == null || !go.activeInHierarchy) return list;
            foreach (var c in go.GetComponents<Component>())
            {
                if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled)) list.Add(h);
            }
            return list;
        }

        // Calls the handler on every active component of the target that implements T; true if any did.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            var handlers = Handlers<T>(target);
            // An exception from a handler propagates here and skips the remaining handlers;
            // Unity's Execute catches it per handler and logs it.
            foreach (var h in handlers) functor(h, eventData);
            return handlers.Count > 0;
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler => Handlers<T>(go).Count > 0;

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
                if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
            return null;
        }

        // Sends to the first object from root upwards that handles T and returns it.
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            GameObject handler = GetEventHandler<T>(root);
            if (handler != null) Execute(handler, eventData, callbackFunction);
            return handler;
        }
    }

    public partial class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_Systems = new List<EventSystem>();
        static EventSystem() { Engine.OnReset += () => s_Systems.Clear(); }

        // The most recently enabled EventSystem.
        public static EventSystem current
        {
            // Unity returns the first system in its list instead, the earliest enabled unless
            // current was set; here the latest enabled or set one wins.
            get => s_Systems.Count > 0 ? s_Systems[s_Systems.Count - 1] : null;
            set { s_Systems.Remove(value); if (value != null) s_Systems.Add(value); }
        }

        public GameObject firstSelectedGameObject;
        GameObject m_Selected;
        PointerEventData m_Pointer;
        public GameObject currentSelectedGameObject => m_Selected;
        public bool alreadySelecting { get; private set; }

        protected override void OnEnable() { s_Systems.Remove(this); s_Systems.Add(this); }
        protected override void OnDisable() { s_Systems.Remove(this); }
        protected override void Start() { if (m_Selected == null && firstSelectedGameObject != null) SetSelectedGameObject(firstSelectedGameObject); }

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));

        // Deselects the old object and selects the new one, sending OnDeselect and OnSelect to their handlers.
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (alreadySelecting) { Debug.LogError("Attempting to select " + selected + " while already selecting an object."); return; }
            if (selected == m_Selected) return;
            alreadySelecting = true;
            ExecuteEvents.Execute(m_Selected, pointer, ExecuteEvents.deselectHandler);
            m_Selected = selected;
            ExecuteEvents.Execute(m_Selected, pointer, ExecuteEvents.selectHandler);
            alreadySelecting = false;
        }

        public PointerEventData HostPointer => m_Pointer ??= new PointerEventData(this);

        // Host: the pointer is now over target (null = nothing) at screen position.
        public void HostPointerMove(GameObject target, Vector2 position)
        {
            var p = HostPointer;
            p.delta = position - p.position;
            p.position = position;
            if (p.pointerEnter != target)
            {
                var newChain = new List<GameObject>();
                for (Transform t = target != null ? target.transform : null; t != null; t = t.parent) newChain.Add(t.gameObject);
                for (int i = 0; i < p.hovered.Count; i++)
                {
                    if (p.hovered[i] == null || newChain.Contains(p.hovered[i])) continue;
                    ExecuteEvents.Execute(p.hovered[i], p, ExecuteEvents.pointerExitHandler);
                }
                var old = p.hovered;
                p.hovered = new List<GameObject>();
                p.pointerEnter = target;
                for (int i = newChain.Count - 1; i >= 0; i--)
                {
                    if (!old.Contains(newChain[i])) ExecuteEvents.Execute(newChain[i], p, ExecuteEvents.pointerEnterHandler);
                    p.hovered.Add(newChain[i]);
                }
            }
            if (p.IsPointerMoving())
                foreach (var go in p.hovered) ExecuteEvents.Execute(go, p, ExecuteEvents.pointerMoveHandler);
        }

        // Host: a left click on target: pointer down, up, then click on the first handler up its parents.
        public void HostPointerClick(GameObject target)
        {
            var p = HostPointer;
            p.button = PointerEventData.InputButton.Left;
            p.pressPosition = p.position;
            p.eligibleForClick = true;
            p.pointerPress = ExecuteEvents.ExecuteHierarchy(target, p, ExecuteEvents.pointerDownHandler);
            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            ExecuteEvents.Execute(p.pointerPress, p, ExecuteEvents.pointerUpHandler);
            p.clickCount = 1;
            p.clickTime = Time.unscaledTime;
            p.pointerClick = clickHandler;
            ExecuteEvents.Execute(clickHandler, p, ExecuteEvents.pointerClickHandler);
            p.eligibleForClick = false;
            p.pointerPress = null;
        }
    }
}
