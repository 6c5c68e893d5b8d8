/*
 * Plays short clips through two audio sources. Named effects and the click go through
 * soundEffectAudioSource with PlayOneShot, so several can overlap. The notification uses its own
 * source and is not restarted while it is already playing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SoundEffectManager : MonoBehaviour
{
    public AudioSource soundEffectAudioSource;
    public AudioSource notificationAudioSource;
    public AudioManager audioManager;
    public AudioClip currentSoundEffectAudioClip;
    public AudioClip clickSoundEffect;
    public AudioClip notificationSoundEffect;
    public List<AudioClip> soundEffectLibrary;

    public void PlaySoundEffect(string audio)
    {
        try
        {
            // Takes the first clip whose asset name equals the string exactly; an unknown name
            // leaves this field null and plays nothing.
            currentSoundEffectAudioClip = soundEffectLibrary.Find(a => a.name == audio);
            if (currentSoundEffectAudioClip == null)
            {
                return;
            }
            soundEffectAudioSource.PlayOneShot(currentSoundEffectAudioClip);
        }
        catch (Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    public void PlayClickSound()
    {
        try
        {
            soundEffectAudioSource.PlayOneShot(clickSoundEffect);
        }
        catch (Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    public void PlayNotificationSound()
    {
        try
        {
            if (notificationAudioSource.clip != notificationSoundEffect)
            {
                notificationAudioSource.clip = notificationSoundEffect;
            }
            // Calls made while the notification is still playing are ignored, so they neither
            // restart nor stack it.
            if (!notificationAudioSource.isPlaying)
            {
                notificationAudioSource.Play();
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }
}
