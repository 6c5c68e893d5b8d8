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
            GameObject backgroundImage = Ui.Make<Animator>("BackgroundImage", canvas).gameObject;
            List<Sprite> backgroundImages = new List<Sprite> { new Sprite { name = "Palace" }, new Sprite { name = "Revolution" } };
            backgroundImage.AddComponent<Image>().sprite = backgroundImages[0];

            // The timeline of the years along the top: its second slot is empty.
            PrologueTimeline timeline = Ui.Make<PrologueTimeline>("PrologueTimeline", canvas);
            timeline.timelineObjects = new List<GameObject> { Ui.Make<Animator>("Year1953", timeline.gameObject, false).gameObject, null, Ui.Make<Animator>("Year1956", timeline.gameObject, false).gameObject };

            GameObject dialogueUI = Ui.Make<Animator>("DialogueUI", canvas, false).gameObject;
            GameObject fade = Ui.Make<Animator>("Fade", canvas).gameObject;

            PrologueManager prologueManager = Ui.Make<PrologueManager>("PrologueManager");
            prologueManager.conversationToStart = "Prologue";
            prologueManager.audioManager = audioManager;
            prologueManager.achievementsManager = achievementsManager;

            // The Dialogue Manager with the stock dialogue UI and the prologue's listener to the conversation's messages.
            GameObject dialogueManager = Ui.Make("Dialogue Manager");
            dialogueManager.AddComponent<DialogueSystemController>();
            dialogueManager.AddComponent<Animator>();
            PrologueDialogueUI prologueDialogueUI = dialogueManager.AddComponent<PrologueDialogueUI>();
            prologueDialogueUI.prologueManager = prologueManager;
            prologueDialogueUI.dialogueUI = dialogueUI;
            prologueDialogueUI.fade = fade;
            prologueDialogueUI.backgroundImage = backgroundImage;
            prologueDialogueUI.backgroundImages = backgroundImages;
            prologueDialogueUI.dateHeader = Ui.Text("DateHeader", canvas);
            StandardDialogueUI standardDialogueUI = dialogueManager.AddComponent<StandardDialogueUI>();
            standardDialogueUI.dialoguePanel = dialogueUI;
            standardDialogueUI.subtitleText = Ui.Text("SubtitleText", dialogueUI);
            standardDialogueUI.continueButton = Ui.Button("ContinueButton", dialogueUI, "Continue", prologueDialogueUI, "Continue").gameObject;
            standardDialogueUI.responsePanel = prologueDialogueUI.responsePanel = Ui.Make<CanvasGroup>("ResponsePanel", dialogueUI, false).gameObject;
            standardDialogueUI.responseButtonTemplate = Ui.Button("ResponseButton", standardDialogueUI.responsePanel, "", prologueDialogueUI, "OnResponseClick", false);
        }
    }
}
