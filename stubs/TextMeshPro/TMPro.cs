// Stand-in for TextMesh Pro (TMPro): text components keep their text, style and colour; the dropdown and the
// input field keep their value and call their listeners. Drawing is inert.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public enum FontStyles { Normal, Italic }

    public class TMP_FontAsset : ScriptableObject { }

    public class TMP_Text : MaskableGraphic
    {
        public string text = "";
        public FontStyles fontStyle;
        public TMP_FontAsset font;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        [SerializeField] int selected;

        public int value
        {
            get { return selected; }
            set
            {
                int newValue = Mathf.Clamp(value, 0, Math.Max(0, options.Count - 1));
                if (newValue == selected) return;
                selected = newValue;
                onValueChanged.Invoke(selected);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            selected = 0;
        }

        public void AddOptions(List<string> options)
        {
            foreach (string option in options) this.options.Add(new OptionData { text = option });
        }
    }

    public class TMP_InputField : Selectable
    {
        [Serializable]
        public class TextChangedEvent : UnityEvent<string> { }

        public TextChangedEvent onValueChanged = new TextChangedEvent();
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
    }
}

namespace TMPro.Examples
{
    /// <summary>
    /// The TextMesh Pro example script that the game modified to track the keyword links under the pointer in a
    /// conversation text. Finding the link under the pointer needs the rendered glyphs, so here the pointer is
    /// only over the text object (isHoveringObject) and never over a link of it.
    /// </summary>
    public class TMP_TextSelector_B : MonoBehaviour, UnityEngine.EventSystems.IPointerEnterHandler, UnityEngine.EventSystems.IPointerExitHandler
    {
        public bool isHoveringObject;
        public bool isOnKeyword;
        public string selectedKeyword = "";

        public void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData) { isHoveringObject = true; }

        public void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
        {
            isHoveringObject = false;
            isOnKeyword = false;
            selectedKeyword = "";
        }
    }
}
