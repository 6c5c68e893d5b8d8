// Stand-in for UnityEngine.UI: the state of the UI controls (texts, colours, sprites, button clicks, toggles
// and their groups, sliders, input fields, scroll views). Layout and drawing are inert.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float alphaHitTestMinimumThreshold;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;

        public void Select() { EventSystem.current?.SetSelectedGameObject(gameObject); }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && isActiveAndEnabled) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        [SerializeField] bool on;

        public bool isOn
        {
            get { return on; }
            set
            {
                if (!value && group != null && group.isActiveAndEnabled && isActiveAndEnabled && !group.allowSwitchOff
                    && !group.ActiveToggles().Any(t => t != this)) return;
                if (on == value) return;
                on = value;
                if (on && group != null)
                {
                    foreach (Toggle other in group.ActiveToggles().Where(t => t != this).ToList()) other.isOn = false;
                }
                onValueChanged.Invoke(on);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && isActiveAndEnabled) isOn = !isOn;
        }
    }

    public class ToggleGroup : Behaviour
    {
        public bool allowSwitchOff;

        public IEnumerable<Toggle> ActiveToggles()
        {
            return Object.FindObjectsOfType<Toggle>().Where(t => t.group == this && t.isOn && t.enabled);
        }

        public bool AnyTogglesOn() { return ActiveToggles().Any(); }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue;
        public float maxValue = 1f;
        public bool wholeNumbers;
        [SerializeField] float sliderValue;

        public float value
        {
            get { return sliderValue; }
            set
            {
                float newValue = Mathf.Clamp(wholeNumbers ? (float)Math.Round(value) : value, minValue, maxValue);
                if (newValue == sliderValue) return;
                sliderValue = newValue;
                onValueChanged.Invoke(sliderValue);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        /// <summary>
        /// This is a plain field here, while Unity's Scrollbar.value is a property that is clamped
        /// to 0 through 1 and raises onValueChanged.
        /// </summary>
        public float value;
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
        public bool vertical = true;
        public bool horizontal;
        public Scrollbar verticalScrollbar;
        /// <summary>
        /// This is a plain field, so setting it moves no content, unlike the property of the same
        /// name in Unity.
        /// </summary>
        public float verticalNormalizedPosition = 1f;
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        public SubmitEvent onValueChanged = new SubmitEvent();
        [SerializeField] string fieldText = "";

        public string text
        {
            get { return fieldText; }
            set
            {
                if (fieldText == (value ?? "")) return;
                fieldText = value ?? "";
                onValueChanged.Invoke(fieldText);
            }
        }

        public void ActivateInputField() { Select(); }
    }

    public class LayoutElement : Behaviour
    {
        public float preferredWidth = -1f;
        public float preferredHeight = -1f;
    }

    public class LayoutGroup : Behaviour
    {
        public RectOffset padding = new RectOffset();
    }

    public class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

}
