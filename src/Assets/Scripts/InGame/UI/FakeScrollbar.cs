/*
 * Ties a Slider to a ScrollRect. The slider's value sets the vertical scroll position, and each
 * frame the slider is reset to match that position clamped to 0..1, with 1 at the top.
 */
using UnityEngine;
using UnityEngine.UI;

public class FakeScrollbar : MonoBehaviour
{
    public ScrollRect MyScrollRect;
    public float scrollSpeed = 0.5f;

    public void PassThrough(float scrollValue)
    {
        MyScrollRect.verticalNormalizedPosition = scrollValue;
    }

    void Start()
    {
        GetComponent<Slider>().value = 1f;
    }

    void Update()
    {
        GetComponent<Slider>().value -= Input.GetAxis("Mouse ScrollWheel") * -scrollSpeed;
        GetComponent<Slider>().value = Mathf.Clamp(MyScrollRect.verticalNormalizedPosition, 0.0f, 1.0f);
    }
}
