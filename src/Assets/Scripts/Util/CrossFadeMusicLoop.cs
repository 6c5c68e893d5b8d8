/*
 * Plays the intro clip, then starts the loop clip at the intro's end, using the DSP clock.
 */
using UnityEngine;

public class CrossFadeMusicLoop : MonoBehaviour
{
    public AudioSource introAudioSource;
    public AudioSource loopAudioSource;
    public float dspOffset;


    // Start is called before the first frame update
    void Start()
    {
        // Clip length is samples divided by frequency; for example, 88200 samples at 44100 Hz is 2
        // seconds.
        double introDuration = (double)introAudioSource.clip.samples / introAudioSource.clip.frequency;

        double startTime = AudioSettings.dspTime + dspOffset;

        introAudioSource.PlayScheduled(startTime);

        loopAudioSource.PlayScheduled(startTime + introDuration);
    }
}
