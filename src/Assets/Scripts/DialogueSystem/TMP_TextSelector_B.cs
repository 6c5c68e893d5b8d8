using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TMPro.Examples
{
    /// <summary>
    /// TextMesh Pro's example text selector, modified to follow the codex keyword links of a text: it tells whether the
    /// pointer is over the text and over one of its links, and a click on a link opens the codex entry of that keyword.
    /// </summary>
    public class TMP_TextSelector_B : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        public bool isHoveringObject;
        public bool isOnKeyword;
        public string selectedKeyword = "";

        public RightPanel rightPanel;
        public CodexMain codexMain;
        public CodexPanel codexPanel;

        private TMP_Text m_TextMeshPro;

        void Awake()
        {
            m_TextMeshPro = GetComponent<TMP_Text>();
        }

        void LateUpdate()
        {
            // Links are only looked up while the pointer is over this text.
            if (!isHoveringObject) return;

            //check if the pointer is on a link of the text
            int linkIndex = TMP_TextUtilities.FindIntersectingLink(m_TextMeshPro, Input.mousePosition, null);
            if (linkIndex != -1)
            {
                isOnKeyword = true;
                // GetLinkText returns the visible characters of the link, which are the keyword
                // itself.
                selectedKeyword = m_TextMeshPro.textInfo.linkInfo[linkIndex].GetLinkText();
            }
            else
            {
                isOnKeyword = false;
                selectedKeyword = "";
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            isHoveringObject = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            isHoveringObject = false;
            // Leaving the text clears the keyword, so a click elsewhere cannot use a stale one.
            isOnKeyword = false;
            selectedKeyword = "";
        }

        /// <summary>
        /// Opens the codex entry that holds the clicked keyword.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            try
            {
                if (!isOnKeyword) return;

                // The lookup is case-insensitive in the current culture and considers only enabled
                // entries; the first matching entry wins.
                CodexEntry codexEntry = codexPanel.allCodexEntries.Find(c => c.isEnabled && c.keywords.Any(k => string.Equals(k, selectedKeyword, StringComparison.CurrentCultureIgnoreCase)));
                if (codexEntry == null) return;

                if (!rightPanel.isCodexPanelActive) rightPanel.OpenCodexPanel();
                codexMain.GoToCodexEntry(codexEntry.title);
                codexPanel.isCodexPanelOn = true;
            }
            catch (Exception e)
            {
                Log.Error(e.StackTrace);
            }
        }
    }
}
