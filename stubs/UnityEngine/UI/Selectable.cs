// Stand-in for Unity UI (UnityEngine.UI): Selectable with ColorBlock and Navigation, and Button — a click runs onClick's listeners.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color selectedColor { get; set; }
        public Color disabledColor { get; set; }
        public float colorMultiplier { get; set; }
    }

    [Serializable]
    public struct Navigation
    {
        public enum Mode { None = 0, Automatic = 3 }
        public Mode mode { get; set; }
    }

    public class Selectable : UIBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; } = new ColorBlock
        {
            normalColor = new Color32(255, 255, 255, 255), highlightedColor = new Color32(245, 245, 245, 255),
            pressedColor = new Color32(200, 200, 200, 255), selectedColor = new Color32(245, 245, 245, 255),
            disabledColor = new Color32(200, 200, 200, 128), colorMultiplier = 1f
        };
        public Navigation navigation { get; set; } = new Navigation { mode = Navigation.Mode.Automatic };
        public Graphic targetGraphic { get; set; }

        public virtual void Select() => EventSystem.current?.SetSelectedGameObject(gameObject);

        /// <summary>
        /// These do nothing in this stub, so hovering, pressing or selecting never tints
        /// targetGraphic, whereas Unity's Selectable moves it between the ColorBlock colors.
        /// </summary>
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && interactable) onClick.Invoke();
        }
    }
}
