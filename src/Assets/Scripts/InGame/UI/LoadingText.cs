/*
 * Pulses the attached text's alpha between 0 and 1, half a second each way, keeping its colour.
 */
using TMPro;
using UnityEngine;

public class LoadingText : MonoBehaviour
{
    private TextMeshProUGUI loadingText;

    void Start()
    {
        loadingText = GetComponent<TextMeshProUGUI>();
    }

    void Update()
    {
        loadingText.color = new Color(loadingText.color.r, loadingText.color.g, loadingText.color.b, Mathf.PingPong(Time.time * 2, 1));
    }
}
