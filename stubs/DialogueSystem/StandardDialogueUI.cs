// Stand-in for the Dialogue System's stock dialogue UI (StandardDialogueUI), put beside the Dialogue Manager:
// its panel shows while a conversation is open, with the line's text and continue button; the player's responses
// are copies of a button template (keeping the template's own click wiring) that hand the response to the runner.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace PixelCrushers.DialogueSystem
{
    public class StandardDialogueUI : MonoBehaviour, IDialogueUI
    {
        public GameObject dialoguePanel;
        public TextMeshProUGUI subtitleText;
        public GameObject continueButton;
        public GameObject responsePanel;
        public Button responseButtonTemplate;
        readonly List<GameObject> responseButtons = new List<GameObject>();

        public void Open() { dialoguePanel.SetActive(true); }

        public void Close()
        {
            HideResponses();
            dialoguePanel.SetActive(false);
        }

        public void ShowSubtitle(Subtitle subtitle)
        {
            subtitleText.text = subtitle.formattedText.text;
            continueButton.SetActive(true);
        }

        /// <summary>
        /// The timeout argument is ignored here, so no response timer runs; the Dialogue System's
        /// own UI starts one when the timeout is above zero.
        /// </summary>
        public void ShowResponses(Subtitle subtitle, Response[] responses, float timeout)
        {
            continueButton.SetActive(false);
            responsePanel.SetActive(true);
            for (int i = 0; i < responses.Length; i++)
            {
                Response response = responses[i];
                Button button = Instantiate(responseButtonTemplate, responsePanel.transform);
                button.gameObject.name = "Response" + (i + 1);
                button.gameObject.SetActive(true);
                button.GetComponentInChildren<TextMeshProUGUI>().text = response.formattedText.text;
                button.onClick.AddListener(() => DialogueManager.Instance.OnResponseSelected(response));
                responseButtons.Add(button.gameObject);
            }
        }

        public void HideResponses()
        {
            foreach (GameObject button in responseButtons) Destroy(button);
            responseButtons.Clear();
            responsePanel.SetActive(false);
        }
    }
}
