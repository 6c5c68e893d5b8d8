using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;

/// <summary>
/// Handles its own hover and click through the EventSystem. This object needs a TextMeshProUGUI
/// component for the hover underline to work.
/// </summary>
public class TemplateOverviewItem : MonoBehaviour, IPointerEnterHandler, IPointerClickHandler, IPointerExitHandler
{
    //Grabs the parent container of the name and description fields.
    public OverviewCategoryPanel overviewCategoryPanel;

    //Grabs the notification icon for new changes.
    public GameObject notificationIcon;

    //Grabs the selected icon when clicked.
    public GameObject selectedIcon;

    //The name of the overview item.
    public string overviewItemName;

    //The description of the overview item.
    public string overviewItemDescription;

    //Method that lets us show the corresponding detail for the policy or situation.
    public void OnClick()
    {
        //Clear all previous selections first.
        overviewCategoryPanel.ClearAllOverviewItemSelections();

        //Show new selection.
        overviewCategoryPanel.SetDescription(overviewItemName, overviewItemDescription);

        //Hide notification icon.
        notificationIcon.SetActive(false);

        //Show the selected icon.
        selectedIcon.SetActive(true);
    }

    //Method that underlines text when hovered on.
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Wraps the name in TextMeshPro's <u> rich-text tags. This overwrites the whole text with
        // the item name.
        GetComponent<TextMeshProUGUI>().text = "<u>" + overviewItemName + "</u>";
    }

    //Method that allows you to click the overview item.
    public void OnPointerClick(PointerEventData eventData)
    {
        // A pointer click takes the same path as OnClick. Other selections are cleared before this
        // item shows as selected.
        OnClick();
    }

    //Method that removes the underline when not hovered on.
    public void OnPointerExit(PointerEventData eventData)
    {
        // Writes back the plain name. Any text set by anything else is lost.
        GetComponent<TextMeshProUGUI>().text = overviewItemName;
    }

    /// <summary>
    /// Hides only the selected icon. The notification icon keeps whatever state it has.
    /// </summary>
    public void ClearSelection()
    {
        //Hide the selected icon.
        selectedIcon.SetActive(false);
    }
}
