using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The objects of the Prologue scene (build index 3): the narrated conversation in the Dialogue System's stock
    /// dialogue UI, with the background, the date header, the timeline and the hand-over to month 1.
    /// </summary>
    public static class PrologueScene
    {
        public static void Build()
        {
            Ui.Make<EventSystem>("EventSystem");
            GameObject audio = Ui.Make("Audio");
            AudioManager audioManager = audio.AddComponent<AudioManager>();
            audioManager.musicAudioSource = audio.AddComponent<AudioSource>();
            AchievementsManager achievementsManager = Ui.Make<AchievementsManager>("AchievementsManager");
            achievementsManager.steamAchievementsManager = achievementsManager.gameObject.AddComponent<SteamAchievementsManager>();

            GameObject canvas = Ui.Make("Canvas");
            List<Sprite> backgroundImages = new List<Sprite> { new Sprite { name = "Palace" }, new Sprite { name = "Revolution" } };
            GameObject backgroundImage = Background(canvas, backgroundImages);

            // The timeline of the years along the top: its second slot is empty.
            PrologueTimeline timeline = Ui.Make<PrologueTimeline>("PrologueTimeline", canvas);
            timeline.timelineObjects = new List<GameObject> { Ui.Make<Animator>("Year1953", timeline.gameObject, false).gameObject, null, Ui.Make<Animator>("Year1956", timeline.gameObject, false).gameObject };

            GameObject dialogueUI = Ui.Make<Animator>("DialogueUI", canvas, false).gameObject;
            GameObject fade = Ui.Make<Animator>("Fade", canvas).gameObject;

            PrologueManager prologueManager = Ui.Make<PrologueManager>("PrologueManager");
            prologueManager.conversationToStart = "Prologue";
            prologueManager.audioManager = audioManager;
            prologueManager.achievementsManager = achievementsManager;
            prologueManager.inGameMenu = IngameMenuBuilder.Build(canvas);

            // The Dialogue Manager with the stock dialogue UI and the prologue's listener to the conversation's messages.
            PrologueDialogueUI prologueDialogueUI = StockDialogueUI<PrologueDialogueUI>(dialogueUI, "Continue", out GameObject responsePanel);
            prologueDialogueUI.responsePanel = responsePanel;
            prologueDialogueUI.prologueManager = prologueManager;
            prologueDialogueUI.dialogueUI = dialogueUI;
            prologueDialogueUI.fade = fade;
            prologueDialogueUI.backgroundImage = backgroundImage;
            prologueDialogueUI.backgroundImages = backgroundImages;
            prologueDialogueUI.dateHeader = Ui.Text("DateHeader", canvas);
        }

        /// <summary>The background image of a narrated scene, showing the first of its images; its Animator fades it when a dialogue entry changes it.</summary>
        public static GameObject Background(GameObject canvas, List<Sprite> backgroundImages)
        {
            GameObject backgroundImage = Ui.Make<Animator>("BackgroundImage", canvas).gameObject;
            backgroundImage.AddComponent<Image>().sprite = backgroundImages[0];
            return backgroundImage;
        }

        /// <summary>
        /// The Dialogue Manager with the scene's listener T to the conversation's messages (beside it, with its Animator)
        /// and the stock dialogue UI in dialoguePanel, whose continue button calls the listener's continueMethod and
        /// whose response buttons its OnResponseClick.
        /// </summary>
        public static T StockDialogueUI<T>(GameObject dialoguePanel, string continueMethod, out GameObject responsePanel) where T : MonoBehaviour
        {
            GameObject dialogueManager = Ui.Make("Dialogue Manager");
            dialogueManager.AddComponent<DialogueSystemController>();
            dialogueManager.AddComponent<Animator>();
            T listener = dialogueManager.AddComponent<T>();
            StandardDialogueUI standardDialogueUI = dialogueManager.AddComponent<StandardDialogueUI>();
            standardDialogueUI.dialoguePanel = dialoguePanel;
            standardDialogueUI.subtitleText = Ui.Text("SubtitleText", dialoguePanel);
            standardDialogueUI.continueButton = Ui.Button("ContinueButton", dialoguePanel, "Continue", listener, continueMethod).gameObject;
            standardDialogueUI.responsePanel = responsePanel = Ui.Make<CanvasGroup>("ResponsePanel", dialoguePanel, false).gameObject;
            standardDialogueUI.responseButtonTemplate = Ui.Button("ResponseButton", responsePanel, "", listener, "OnResponseClick", false);
            return listener;
        }
    }
}
