using UnityEngine;

namespace Host
{
    /// <summary>
    /// The in-game menu of the month, prologue and epilogue scenes (Escape): its container that the Animator's
    /// ShowInGameMenu and HideInGameMenu switch, the volume sliders, the buttons, the grain and the loading panel.
    /// The scene sets the panels that opening the menu closes.
    /// </summary>
    public static class IngameMenuBuilder
    {
        public static IngameMenu Build(GameObject canvas)
        {
            IngameMenu menu = Ui.Make<IngameMenu>("InGameMenu", canvas);
            GameObject container = Ui.Make("InGameMenuContainer", menu.gameObject, false);
            Animator animator = menu.gameObject.AddComponent<Animator>();
            animator.Switch("ShowInGameMenu", container, true);
            animator.Switch("HideInGameMenu", container, false);
            menu.masterVolumeSlider = Ui.Slider("MasterVolumeSlider", container, menu, "OnMasterVolumeChange");
            menu.musicVolumeSlider = Ui.Slider("MusicVolumeSlider", container, menu, "OnMusicVolumeChange");
            menu.soundEffectsVolumeSlider = Ui.Slider("SoundEffectsVolumeSlider", container, menu, "OnSoundEffectsVolumeChange");
            Ui.Button("LoadLastCheckpoint", container, "Load Last Checkpoint", menu, "LoadLastCheckpoint");
            Ui.Button("ExitToMainMenu", container, "Exit to Main Menu", menu, "ExitToMainMenu");
            Ui.Button("ExitToDesktop", container, "Exit to Desktop", menu, "ExitToDesktop");
            Ui.Button("CloseInGameMenu", container, "Close", menu, "CloseInGameMenu");
            menu.grainEffect = Ui.Make("InGameMenuGrain", menu.gameObject, false);
            menu.loadingPanel = Ui.Make<Animator>("LoadingPanel", menu.gameObject, false).gameObject;
            menu.loadingText = Ui.Text("LoadingPanelText", menu.loadingPanel, "Loading...");
            return menu;
        }
    }
}
