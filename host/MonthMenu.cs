/*
 * Builds the month scene's audio object and debug console, and fills the references of the in-game
 * menu and small effects. Audio makes a single AudioManager object holding the turn music's loop
 * and intro sources and a scene music template. It puts a SoundEffectManager on that same object
 * and returns it through an out parameter. Every clip comes from Clips, which only names new empty
 * AudioClips. DebugConsole makes the console panel. MenuAndEffects then fills the menu's and
 * console's references from objects already under the canvas.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The month scene's audio (music library with its scene music template, sound effect library: blank
    /// placeholder clips), the debug console, and the wiring of the in-game menu and the small effects.
    /// </summary>
    public static partial class MonthScene
    {
        /// <summary>The object "AudioManager" that dialogue sequences send PlaySceneMusic, StopSceneMusic, Mute and Unmute to.</summary>
        public static AudioManager Audio(out SoundEffectManager soundEffectManager)
        {
            GameObject audio = Ui.Make("AudioManager");
            AudioManager audioManager = audio.AddComponent<AudioManager>();
            // The month's music: its intro, then its loop, on the source that the scene music fades out and in.
            GameObject turnMusic = Ui.Make("TurnMusic", audio);
            audioManager.musicAudioSource = turnMusic.AddComponent<AudioSource>();
            audioManager.turnMusicAnimator = turnMusic.AddComponent<Animator>();
            // One assignment makes the first TurnMusic clip both the source's clip and the
            // manager's current turn music clip, so the two start out equal.
            audioManager.currentTurnMusicAudioClip = audioManager.musicAudioSource.clip = Clips("TurnMusic")[0];
            audioManager.musicAudioSource.loop = true;
            // The cross fade uses the looping music source as its loop and a separate
            // TurnMusicIntro source as its intro.
            CrossFadeMusicLoop crossFadeMusicLoop = turnMusic.AddComponent<CrossFadeMusicLoop>();
            crossFadeMusicLoop.loopAudioSource = audioManager.musicAudioSource;
            crossFadeMusicLoop.introAudioSource = Ui.Make<AudioSource>("TurnMusicIntro", audio);
            crossFadeMusicLoop.introAudioSource.clip = Clips("TurnMusicIntro")[0];
            crossFadeMusicLoop.introAudioSource.clip.samples *= 2;
            crossFadeMusicLoop.dspOffset = 0.1f;
            // The scene music source is kept as a template GameObject; its looping is set and an
            // Animator is added through that object.
            audioManager.templateSceneMusicAudioSource = Ui.Make<AudioSource>("SceneMusic", audio, false).gameObject;
            audioManager.templateSceneMusicAudioSource.GetComponent<AudioSource>().loop = true;
            audioManager.templateSceneMusicAudioSource.AddComponent<Animator>();
            audioManager.musicLibrary = Clips("Tension", "Resolve");

            // The sound effect manager sits on the same AudioManager object, keeps a reference
            // back to the manager, and reaches the caller through the out parameter.
            soundEffectManager = audio.AddComponent<SoundEffectManager>();
            soundEffectManager.audioManager = audioManager;
            soundEffectManager.soundEffectAudioSource = Ui.Make<AudioSource>("SoundEffects", audio);
            soundEffectManager.notificationAudioSource = Ui.Make<AudioSource>("NotificationSound", audio);
            soundEffectManager.soundEffectLibrary = Clips("MapClick", "Timeline");
            soundEffectManager.clickSoundEffect = Clips("Click")[0];
            soundEffectManager.notificationSoundEffect = Clips("Notification")[0];
            return audioManager;
        }

        /// <summary>
        /// Each name yields one new AudioClip carrying that name, in the order given. With no names
        /// the list would be empty and the callers' [0] would throw, so every call passes at least
        /// one name.
        /// </summary>
        static List<AudioClip> Clips(params string[] names)
        {
            return names.Select(name => new AudioClip { name = name }).ToList();
        }

        /// <summary>The console that Backquote opens in debug mode: input field, submit button, log, and its log template.</summary>
        static DebugConsolePanel DebugConsole(GameObject canvas)
        {
            DebugConsolePanel debugConsolePanel = Ui.Make<DebugConsolePanel>("DebugConsolePanel", canvas);
            // The console is a child of the panel, and the panel's new Animator ties
            // isDebugConsolePanelOn to it.
            GameObject console = Ui.Make("DebugConsole", debugConsolePanel.gameObject, false);
            debugConsolePanel.gameObject.AddComponent<Animator>().Switch("isDebugConsolePanelOn", console, true);
            debugConsolePanel.inputField = Ui.Make<InputField>("DebugConsoleInput", console);
            debugConsolePanel.submitButton = Ui.Button("DebugConsoleSubmit", console, "Submit", debugConsolePanel, "ProcessDebugCommand");
            debugConsolePanel.logContent = Ui.Make("DebugConsoleLog", console);
            // The log template sits under the panel itself, not under DebugConsoleLog, and carries
            // one Text child.
            debugConsolePanel.templateLog = Ui.Make("Log", debugConsolePanel.gameObject, false);
            Ui.Make<Text>("Text", debugConsolePanel.templateLog);
            return debugConsolePanel;
        }

        /// <summary>What the in-game menu closes, what the debug console works on, and the effects' objects.</summary>
        static void MenuAndEffects(GameObject canvas, IngameMenu inGameMenu, DebugConsolePanel debugConsolePanel, InputManager inputManager, SceneLoader sceneLoader, TurnManager turnManager, VariableUpdateManager variableUpdateManager)
        {
            // Each lookup passes true, so inactive panels under the canvas are found too; the two
            // constitutional panels come from the parents of the InputManager's references
            // instead.
            inGameMenu.dialoguePanel = canvas.GetComponentInChildren<DialoguePanel>(true);
            inGameMenu.newsPanel = canvas.GetComponentInChildren<NewsPanel>(true);
            inGameMenu.overviewPanel = canvas.GetComponentInChildren<OverviewPanel>(true);
            inGameMenu.politicalConnectionsPanel = canvas.GetComponentInChildren<PoliticalConnectionsPanel>(true);
            inGameMenu.reformistConstitutionalChangesPanel = inputManager.reformistConstitutionalChangesPanel.transform.parent.GetComponent<ConstitutionalChangesPanel>();
            inGameMenu.dictatorConstitutionalChangesPanel = inputManager.dictatorConstitutionalChangesPanel.transform.parent.GetComponent<ConstitutionalChangesPanel>();
            inGameMenu.emergencyActPanel = canvas.GetComponentInChildren<EmergencyActPanel>(true);
            inGameMenu.presidentialPowersPanel = canvas.GetComponentInChildren<PresidentialPowersPanel>(true);
            inGameMenu.budgetPanel = canvas.GetComponentInChildren<BudgetPanel>(true);
            inGameMenu.billPanel = canvas.GetComponentInChildren<BillPanel>(true);
            inGameMenu.bottomLeftPanel = canvas.GetComponentInChildren<BottomLeftPanel>(true);
            inGameMenu.inputManager = inputManager;

            debugConsolePanel.turnManager = turnManager;
            debugConsolePanel.topLeftPanel = canvas.GetComponentInChildren<TopLeftPanel>(true);
            debugConsolePanel.promisesPanel = canvas.GetComponentInChildren<PromisesPanel>(true);
            // The console shares the dialogue panel the menu has just found.
            debugConsolePanel.dialoguePanel = inGameMenu.dialoguePanel;
            debugConsolePanel.variableUpdateManager = variableUpdateManager;
            // Each of the four HUD objects gets a new CanvasGroup, and the console keeps all four
            // in allCanvasGroups.
            foreach (GameObject hud in new[] { debugConsolePanel.topLeftPanel.gameObject, inGameMenu.bottomLeftPanel.gameObject, inputManager.notepadPanel.gameObject, sceneLoader.rightPanelButtonContainer })
            {
                debugConsolePanel.allCanvasGroups.Add(hud.AddComponent<CanvasGroup>());
            }

            // The save icon's animation calls SaveIcon.Show and Hide from its events; they show and hide its image.
            SaveIcon saveIcon = turnManager.saveIcon.gameObject.AddComponent<SaveIcon>();
            GameObject saveIconImage = Ui.Make("SaveIconImage", saveIcon.gameObject);
            GameObject saving = Ui.Text("Saving", saveIconImage, "Saving...").gameObject;
            saving.SetActive(false);
            Ui.ShowHide(saveIconImage, saving);
            saveIcon.grainEffect = saveIconImage.AddComponent<GrainEffect>();
            turnManager.saveIcon.Event("SaveIcon", saveIcon, "Show", 0f);
            turnManager.saveIcon.Event("SaveIcon", saveIcon, "Hide", 1f);
            sceneLoader.loadingText.AddComponent<LoadingText>();
            inputManager.tooltipManager.tooltip.AddComponent<LayoutElement>();
            // The first ScrollRect under the dialogue panel, inactive ones included, gets a Slider
            // child. The slider's value changes go to the FakeScrollbar's PassThrough, and the
            // FakeScrollbar is pointed back at that same scroll rect.
            ScrollRect conversationScrollView = inGameMenu.dialoguePanel.GetComponentInChildren<ScrollRect>(true);
            Slider slider = Ui.Make<Slider>("ConversationScrollbar", conversationScrollView.gameObject);
            FakeScrollbar scrollbar = slider.gameObject.AddComponent<FakeScrollbar>();
            slider.onValueChanged.AddPersistentListener(scrollbar, "PassThrough");
            scrollbar.MyScrollRect = conversationScrollView;
        }
    }
}
