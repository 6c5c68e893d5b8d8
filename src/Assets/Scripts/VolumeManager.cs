using UnityEngine;
using UnityEngine.Audio;

public class VolumeManager : MonoBehaviour
{
    [SerializeField] private AudioMixer audioMixer;
    [SerializeField] public float masterVolume;
    [SerializeField] public float musicVolume;
    [SerializeField] public float soundEffectsVolume;

    public static VolumeManager instance;

    private void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }  
        audioMixer = Resources.Load("AudioMixer") as AudioMixer;
    }

    void Start()
    {
        // Load saved values from PlayerPrefs
        masterVolume = PlayerPrefs.GetFloat("MasterVolume", 1f); // Default to 1 if no value is saved
        AdjustMasterVolume(masterVolume); // Apply the saved volume

        musicVolume = PlayerPrefs.GetFloat("MusicVolume", 1f);
        AdjustMusicVolume(musicVolume);

        soundEffectsVolume = PlayerPrefs.GetFloat("SoundEffectsVolume", 1f);
        AdjustSoundEffectsVolume(soundEffectsVolume);
    }

    public void AdjustMasterVolume(float masterVolume)
    {
        // Set the volume in the AudioMixer
        this.masterVolume = masterVolume;
        audioMixer.SetFloat("MasterVolume", Mathf.Clamp(Mathf.Log(masterVolume) * 20, -80, 0)); // Convert to decibels

        // Save the new volume to PlayerPrefs
        PlayerPrefs.SetFloat("MasterVolume", masterVolume);

        // Save PlayerPrefs immediately
        PlayerPrefs.Save();
    }

    public void AdjustMusicVolume(float musicVolume)
    {
        this.musicVolume = musicVolume;
        audioMixer.SetFloat("MusicVolume", Mathf.Clamp(Mathf.Log(musicVolume) * 20, -80, 0));

        // Save the new volume to PlayerPrefs
        PlayerPrefs.SetFloat("MusicVolume", musicVolume);

        // Save PlayerPrefs immediately
        PlayerPrefs.Save();
    }

    public void AdjustSoundEffectsVolume(float soundEffectsVolume)
    {
        // Record the input value and set new volume
        this.soundEffectsVolume = soundEffectsVolume;
        audioMixer.SetFloat("SoundEffectsVolume", Mathf.Clamp(Mathf.Log(soundEffectsVolume) * 20, -80, 0));

        // Save the new volume to PlayerPrefs
        PlayerPrefs.SetFloat("SoundEffectsVolume", soundEffectsVolume);

        // Save PlayerPrefs immediately
        PlayerPrefs.Save();
    }
}
