/*
 * Maps each scene name to a builder that creates that scene's objects, and runs the Intro scene's
 * timed hand-off to the prologue. Register has to run before any scene is loaded. The month loop
 * adds eleven builders, each bound to its own month number. The title screen's builder first makes
 * the objects shared by the scenes, copying the DebugMode flag into the GameManager. It then lays
 * out the menu, options, credits and new-game confirmation panels, wiring each button by method
 * name to the TitleScreenManager.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// The scenes in build order, each with the builder of the objects its scripts use (the absent Unity scenes):
    /// 0 TitleScreen, 1 DemoEnding, 2 Intro, 3 Prologue, 4..14 the months 1..11, 15 Epilogue.
    /// </summary>
    public static class Scenes
    {
        /// <summary>The --debug option: GameManager's isDebugModeOn, as a debug build's scene sets it.</summary>
        public static bool DebugMode;

        /// <summary>
        /// Registers the scenes in the build order given above: TitleScreen, DemoEnding, Intro,
        /// Prologue, Month1 to Month11, then Epilogue.
        /// </summary>
        public static void Register()
        {
            SceneManager.Register("TitleScreen", TitleScreen);
            // DemoEnding has no objects of its own, so its builder does nothing.
            SceneManager.Register("DemoEnding", () => { });
            SceneManager.Register("Intro", () => Ui.Make<IntroTimeline>("IntroTimeline"));
            SceneManager.Register("Prologue", PrologueScene.Build);
            for (int month = 1; month <= 11; month++)
            {
                // The copy matters: a lambda in a for loop captures the single loop variable,
                // which is 12 once the loop ends. Without turnNo every month scene would build
                // turn 12; with it, Month3's builder calls MonthScene.Build(3).
                int turnNo = month;
                SceneManager.Register("Month" + month, () => MonthScene.Build(turnNo));
            }
            SceneManager.Register("Epilogue", EpilogueScene.Build);
        }

        /// <summary>The objects that live through every scene, as their own Awake keeps them.</summary>
        static void PersistentObjects()
        {
            // These are made only by the title screen's builder, and this field is how the command
            // line's debug flag reaches the game.
            Ui.Make<GameManager>("GameManager").isDebugModeOn = DebugMode;
            GameObject persistenceManager = Ui.Make("PersistenceManager");
            persistenceManager.AddComponent<PersistenceManager>();
            persistenceManager.AddComponent<HotfixManager>();
            Ui.Make<VolumeManager>("VolumeManager");
        }

        static void TitleScreen()
        {
            PersistentObjects();
            Ui.Make<EventSystem>("EventSystem");

            QualityManager qualityManager = Ui.Make<QualityManager>("QualityManager");
            qualityManager.lowQuality = Asset<UniversalRenderPipelineAsset>("LowQuality");
            qualityManager.mediumQuality = Asset<UniversalRenderPipelineAsset>("MediumQuality");
            qualityManager.highQuality = Asset<UniversalRenderPipelineAsset>("HighQuality");

            GameObject canvas = Ui.Make("Canvas");
            TitleScreenManager title = Ui.Make<TitleScreenManager>("TitleScreenManager", canvas);
            title.qualityManager = qualityManager;
            title.musicAudioSource = Ui.Make("TitleMusic", canvas);
            title.musicAudioSource.AddComponent<AudioSource>();
            title.fade = Ui.Make<Animator>("Fade", canvas);

            title.menuPanel = Ui.Make("MenuPanel", canvas);
            // Only Continue is stored on the manager; the other menu buttons are reachable only
            // through their click listeners.
            title.continueButton = Ui.Button("Continue", title.menuPanel, "Continue", title, "Continue").gameObject;
            Ui.Button("NewGame", title.menuPanel, "New Game", title, "NewGame");
            Ui.Button("SkipPrologue", title.menuPanel, "Skip Prologue", title, "SkipPrologue");
            Ui.Button("Options", title.menuPanel, "Options", title, "Options");
            Ui.Button("Credits", title.menuPanel, "Credits", title, "Credits");
            Ui.Button("Exit", title.menuPanel, "Exit", title, "Exit");

            // The options, credits and confirmation panels start inactive, so the screen first
            // shows only the menu panel.
            title.optionsPanel = Ui.Make("OptionsPanel", canvas, false);
            title.masterVolumeSlider = Ui.Slider("MasterVolumeSlider", title.optionsPanel, title, "OnMasterVolumeChange");
            title.musicVolumeSlider = Ui.Slider("MusicVolumeSlider", title.optionsPanel, title, "OnMusicVolumeChange");
            title.soundEffectsVolumeSlider = Ui.Slider("SoundEffectsVolumeSlider", title.optionsPanel, title, "OnSoundEffectsVolumeChange");
            title.fullscreenToggle = Ui.Toggle("FullscreenToggle", title.optionsPanel, title, "SetFullscreen");
            // The graphics options are in the same Low, Medium, High order as the three quality
            // assets above. The resolution dropdown is created with no options.
            title.graphicsDropdown = Ui.Dropdown("GraphicsDropdown", title.optionsPanel, title, "SetQuality", "Low", "Medium", "High");
            title.resolutionDropdown = Ui.Dropdown("ResolutionDropdown", title.optionsPanel, title, "SetResolution");
            Ui.Button("Back", title.optionsPanel, "Back", title, "Back");

            title.creditsPanel = Ui.Make("CreditsPanel", canvas, false);
            Ui.Text("CreditsText", title.creditsPanel, "Suzerain");
            Ui.Button("Back", title.creditsPanel, "Back", title, "Back");

            title.newGameConfirmationPanel = Ui.Make("NewGameConfirmationPanel", canvas, false);
            Ui.Text("Question", title.newGameConfirmationPanel, "Start a new game? Your saved game will be lost.");
            Ui.Button("NewGameConfirmationYes", title.newGameConfirmationPanel, "Yes", title, "NewGameConfirmationYes");
            Ui.Button("NewGameConfirmationNo", title.newGameConfirmationPanel, "No", title, "NewGameConfirmationNo");

            title.versionText = Ui.Text("VersionText", canvas);
        }

        /// <summary>
        /// Creates an empty instance whose only setting is its name, which is what tells the three
        /// quality assets apart here.
        /// </summary>
        static T Asset<T>(string name) where T : ScriptableObject, new()
        {
            T asset = ScriptableObject.CreateInstance<T>();
            asset.name = name;
            return asset;
        }
    }

    /// <summary>The Intro scene's timeline (engine data in the real scene): after the intro it moves on to the prologue.</summary>
    public class IntroTimeline : MonoBehaviour
    {
        public float introSeconds = 6f;

        /// <summary>
        /// Runs as a coroutine: it waits introSeconds (6 by default) and then loads build index 3,
        /// the Prologue in Register's order.
        /// </summary>
        IEnumerator Start()
        {
            yield return new WaitForSeconds(introSeconds);
            SceneManager.LoadScene(3);
        }
    }
}
