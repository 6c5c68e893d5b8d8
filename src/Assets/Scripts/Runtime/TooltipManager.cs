/*
 * Shows or hides a hover tooltip that follows the mouse: the three public methods only set the
 * text, the show flag and the LayoutElement state, and the next Update call applies them by
 * toggling and positioning the tooltip object.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class TooltipManager : MonoBehaviour
{
    public GameObject tooltip;
    public bool isShowingTooltip;
    public string tooltipText;
    public float tooltipOffsetX;
    public float tooltipOffsetY;

    void Update()
    {
        if (isShowingTooltip)
        {
            tooltip.SetActive(true);
            tooltip.GetComponent<TextMeshProUGUI>().text = tooltipText;
            // Within the right eighth of the screen the tooltip is shifted left by its own width;
            // at width 1920 this starts past x 1680.
            if (Input.mousePosition.x > Screen.width - (Screen.width / 8))
            {
                tooltip.GetComponent<RectTransform>().position = new Vector2(Input.mousePosition.x - tooltip.GetComponent<RectTransform>().rect.width, Input.mousePosition.y + tooltipOffsetY);
            }
            else
            {
                tooltip.GetComponent<RectTransform>().position = new Vector2(Input.mousePosition.x + tooltipOffsetX, Input.mousePosition.y + tooltipOffsetY);
            }
            // Integer division gives the bottom eighth (1080 high: 1080 - 945 = 135); only y is
            // replaced, keeping x from above.
            if (Input.mousePosition.y < Screen.height - ((Screen.height / 8) * 7))
            {
                tooltip.GetComponent<RectTransform>().position = new Vector2(tooltip.GetComponent<RectTransform>().position.x, Input.mousePosition.y - (tooltipOffsetY * 2) - 10);
            }
        }
        else
        {
            tooltip.SetActive(false);
        }
    }

    public void ShowTooltipOnHover(string text)
    {
        tooltipText = text;
        isShowingTooltip = true;
        tooltip.GetComponent<LayoutElement>().enabled = false;
    }

    public void ShowTooltipOnHoverWithPreferredWidth(string text)
    {
        tooltipText = text;
        isShowingTooltip = true;
        // Enabling the LayoutElement applies its layout settings; the other two methods disable
        // it.
        tooltip.GetComponent<LayoutElement>().enabled = true;
    }
    public void HideTooltipOnExit()
    {
        tooltipText = "";
        isShowingTooltip = false;
        tooltip.GetComponent<LayoutElement>().enabled = false;
    }
}
