/*
 * Gathers the scene's date text, fade-in and fade-out texts and images, turn and audio managers,
 * and music source as public fields.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class SceneContainer: MonoBehaviour
{
    public TextMeshProUGUI dateValue;
    public TextMeshProUGUI fadeOutDate;
    public TextMeshProUGUI fadeInDate;
    public Image fadeOutImage;
    public Image fadeInImage;

    // Script references.
    public TurnManager turnManager;
    public AudioManager audioManager;
    public AudioSource musicAudioSource;
}
