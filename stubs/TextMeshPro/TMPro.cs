// Stand-in for TextMesh Pro (TMPro): text components keep their text, style and colour, and give their <link>s;
// the dropdown and the input field keep their value and call their listeners. Drawing is inert: the link under
// the pointer is the one the host points at.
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

        /// <summary>The links of the text, in order, as the text's mesh would give them.</summary>
        public TMP_TextInfo textInfo
        {
            get
            {
                List<TMP_LinkInfo> links = new List<TMP_LinkInfo>();
                foreach (System.Text.RegularExpressions.Match link in System.Text.RegularExpressions.Regex.Matches(text ?? "", "<link[^>]*>(.*?)</link>"))
                {
                    links.Add(new TMP_LinkInfo { linkText = System.Text.RegularExpressions.Regex.Replace(link.Groups[1].Value, "<[^>]*>", "") });
                }
                return new TMP_TextInfo { linkInfo = links.ToArray() };
            }
        }
    }

    public class TMP_TextInfo
    {
        public TMP_LinkInfo[] linkInfo;
    }

    public struct TMP_LinkInfo
    {
        public string linkText;

        public string GetLinkText() { return linkText; }
    }

    public static class TMP_TextUtilities
    {
        /// <summary>The link the host's pointer is on (its text), over the object the pointer is on; null when none.</summary>
        public static string PointedLink { get; set; }

        /// <summary>The index of the text's link under the pointer, or -1.</summary>
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            if (PointedLink == null || UnityEngine.EventSystems.EventSystem.PointedObject != text.gameObject) return -1;
            return Array.FindIndex(text.textInfo.linkInfo, link => string.Equals(link.GetLinkText(), PointedLink, StringComparison.OrdinalIgnoreCase));
        }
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
