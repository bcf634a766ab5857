// Stand-in for UnityEngine.UI (uGUI; Unity is not here): graphics keep colour and text;
// selectables know whether they can be used (their own flag and the CanvasGroups above them), take
// the EventSystem's selection, and a Button invokes onClick when clicked or submitted.
// Host: click a button as a player would with
// `ExecuteEvents.Execute(button.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler)`
// or `EventSystem.current.HostPointerClick(go)` (both do nothing when it cannot be used), or force it with `button.onClick.Invoke()`.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract partial class Graphic : UIBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;
        public virtual Color color { get => m_Color; set => m_Color = value; }
        protected Material m_Material;
        public virtual Material material { get => m_Material; set => m_Material = value; }
    }

    public abstract partial class MaskableGraphic : Graphic { }

    public partial class Image : MaskableGraphic { }

    public partial class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    [RequireComponent(typeof(RectTransform))]
    public partial class Selectable : UIBehaviour, IPointerDownHandler, ISelectHandler, IDeselectHandler
    {
        [SerializeField] bool m_Interactable = true;
        public bool hasSelection { get; private set; }

        public bool interactable
        {
            get => m_Interactable;
            set
            {
                m_Interactable = value;
                var es = EventSystem.current;
                if (!value && es != null && es.currentSelectedGameObject == gameObject) es.SetSelectedGameObject(null);
            }
        }

        // Its own flag and every CanvasGroup above it (up to one that ignores its parents) allow use.
        public virtual bool IsInteractable() => m_Interactable && CanvasGroup.AllowsInteraction(gameObject);

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
            var es = EventSystem.current;
            if (es != null) es.SetSelectedGameObject(gameObject, eventData);
        }

        public virtual void OnSelect(BaseEventData eventData) => hasSelection = true;
        public virtual void OnDeselect(BaseEventData eventData) => hasSelection = false;

        protected override void OnDisable()
        {
            var es = EventSystem.current;
            if (hasSelection && es != null && es.currentSelectedGameObject == gameObject) es.SetSelectedGameObject(null);
        }
    }

    public partial class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public partial class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) Press();
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract partial class LayoutGroup : UIBehaviour { }

    public abstract partial class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
    }

    // Lays its active children out left to right, centred, spacing apart (each frame, as a canvas rebuild would).
    public partial class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        void LateUpdate() => SetLayoutHorizontal();

        public virtual void SetLayoutHorizontal()
        {
            float total = 0f;
            int count = 0;
            for (int i = 0; i < transform.childCount; i++)
            {
                if (!(transform.GetChild(i) is RectTransform rt) || !rt.gameObject.activeSelf) continue;
                total += rt.sizeDelta.x;
                count++;
            }
            if (count == 0) return;
            float x = -(total + spacing * (count - 1)) * 0.5f;
            for (int i = 0; i < transform.childCount; i++)
            {
                if (!(transform.GetChild(i) is RectTransform rt) || !rt.gameObject.activeSelf) continue;
                rt.anchoredPosition = new Vector2(x + rt.sizeDelta.x * 0.5f, rt.anchoredPosition.y);
                x += rt.sizeDelta.x + spacing;
            }
        }
    }
}
