/*
 * Plays background music in two layers: turn music on a source driven by turnMusicAnimator, and
 * scene music played on clones of a template object, each fading through its own Animator.
 * PlaySceneMusic looks a clip up by name in musicLibrary and ignores it if it is missing or
 * already playing. Otherwise it fades out the turn music and every live clone, schedules each old
 * clone for destruction, and spawns a new clone that fades in. StopSceneMusic does the same
 * teardown but fades the turn music back in. Mute and Unmute only flip isMuted; Update then pauses
 * or resumes every animator and ramps the global AudioListener volume each frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

public class AudioManager : MonoBehaviour
{
    public AudioSource musicAudioSource;
    public GameObject templateSceneMusicAudioSource;
    /// <summary>
    /// Seconds an outgoing scene-music clone keeps running its fade-out before it is destroyed, so
    /// old and new clones overlap for this long.
    /// </summary>
    public float changeAlreadyPlayingSceneMusicClipIn = 1f;

    /// <summary>
    /// Change in global volume per second; at 0.1 a full ramp between 1 and 0 takes about ten
    /// seconds whatever the frame rate, since Update scales it by Time.deltaTime.
    /// </summary>
    public float muteVolumeChangeSpeed = 0.1f;


    GameObject newAudioSource; //for creating a new audio

    public AudioClip currentTurnMusicAudioClip;

    public AudioClip currentSceneMusicAudioClip;

    /// <summary>
    /// Clones treated as live scene music; the list is cleared as soon as their fade-out starts, so
    /// clones still fading out are no longer listed.
    /// </summary>
    public List<GameObject> instantiatedSceneMusicAudioSources = new();

    public bool isPlayingSceneMusic;

    public bool isMuted;

    public List<AudioClip> musicLibrary;

    public Animator turnMusicAnimator;

    void Update()
    {
        if (isMuted)
        {
            if (turnMusicAnimator != null)
            {
                turnMusicAnimator.enabled = false;
            }


            foreach (GameObject sceneMusicAudioSource in instantiatedSceneMusicAudioSources)
            {
                // Each clone must carry an Animator, or GetComponent returns null and this loop
                // throws every frame.
                sceneMusicAudioSource.GetComponent<Animator>().enabled = false;
            }


            if (AudioListener.volume >= 0f)
            {
                // At 60 fps and speed 0.1, each frame takes about 0.0017 off the listener volume.
                AudioListener.volume -= muteVolumeChangeSpeed * Time.deltaTime;
            }
        }



        else
        {
            if (turnMusicAnimator != null)
            {
                turnMusicAnimator.enabled = true;
            }


            foreach (GameObject sceneMusicAudioSource in instantiatedSceneMusicAudioSources)
            {
                sceneMusicAudioSource.GetComponent<Animator>().enabled = true;
            }


            if (AudioListener.volume < 1)
            {
                AudioListener.volume += muteVolumeChangeSpeed * Time.deltaTime;
            }
        }
    }

    public void PlaySceneMusic(string trackName)
    {
        try
        {
            // Overwritten on every call; holds null when no clip name matches exactly.
            currentSceneMusicAudioClip = musicLibrary.Find(a => a.name == trackName);


            if (currentSceneMusicAudioClip == null)
            {
                return;
            }


            // Comparing clips rather than names means asking for the track already playing does
            // nothing, so it neither restarts nor fades.
            if (instantiatedSceneMusicAudioSources.Any(audioSource => audioSource.GetComponent<AudioSource>().clip == currentSceneMusicAudioClip))
            {
                return;
            }


            if (musicAudioSource.volume > 0)
            {
                if (turnMusicAnimator != null)
                {
                    turnMusicAnimator.SetTrigger("FadeOut");
                }
            }

            if (instantiatedSceneMusicAudioSources.Count > 0)
            {
                foreach (var instantiatedSceneMusicAudioSource in instantiatedSceneMusicAudioSources)
                {
                    // Each old clone gets its own coroutine, so they fade and are destroyed
                    // independently while the new clone starts at once.
                    StartCoroutine(WaitAndDestroyInstantiatedSceneMusicAudioSource(instantiatedSceneMusicAudioSource));
                }


                // Cleared after the loop because the list cannot change during foreach; the
                // coroutines keep their own references.
                instantiatedSceneMusicAudioSources.Clear();
            }
            PlayNewSceneMusic(currentSceneMusicAudioClip);
        }
        catch (System.Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    void PlayNewSceneMusic(AudioClip audioClip)
    {
        var newAudioSource = Instantiate(templateSceneMusicAudioSource);
        newAudioSource.transform.SetParent(templateSceneMusicAudioSource.transform.parent);
        newAudioSource.SetActive(true);
        // Added to the list before the fade starts, so a later PlaySceneMusic or StopSceneMusic
        // finds and fades it.
        instantiatedSceneMusicAudioSources.Add(newAudioSource);
        newAudioSource.GetComponent<Animator>().SetTrigger("FadeIn");
        newAudioSource.GetComponent<AudioSource>().clip = audioClip;
        newAudioSource.GetComponent<AudioSource>().Play();
    }

    public void StopSceneMusic()
    {
        try
        {
            if (turnMusicAnimator != null)
            {
                // Reverses the turn-music fade-out that PlaySceneMusic triggers.
                turnMusicAnimator.SetTrigger("FadeIn");
            }


            if (instantiatedSceneMusicAudioSources.Count > 0)
            {
                foreach (var instantiatedSceneMusicAudioSource in instantiatedSceneMusicAudioSources)
                {
                    StartCoroutine(WaitAndDestroyInstantiatedSceneMusicAudioSource(instantiatedSceneMusicAudioSource));
                }


                instantiatedSceneMusicAudioSources.Clear();
            }


            isPlayingSceneMusic = false;
        }
        catch (System.Exception e)
        {
            Log.Error(e.StackTrace);
        }

    }

    IEnumerator WaitAndDestroyInstantiatedSceneMusicAudioSource(GameObject audioSource)
    {
        audioSource.GetComponent<Animator>().SetTrigger("FadeOut");
        yield return new WaitForSeconds(changeAlreadyPlayingSceneMusicClipIn);
        DestroyImmediate(audioSource);
    }

    public void Mute()
    {
        // Only sets the flag; Update does the gradual fade.
        isMuted = true;
    }

    public void Unmute()
    {
        isMuted = false;
    }
}
