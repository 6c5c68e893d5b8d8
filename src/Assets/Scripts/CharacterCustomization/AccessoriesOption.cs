using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AccessoriesOption : MonoBehaviour
{
    // References
    public Image accessories;
    public TextMeshProUGUI optionLabel;

    // List of available accessories
    public List<CustomizationAccessories> customizationAccessories;

    // Current option index
    public int currentOptionIndex;

    public void NextOption()
    {
        // Prevent action happening if customization list is empty
        if (customizationAccessories.Count == 0) { return; }

        // Check if current option index + 1 is the last item
        if (currentOptionIndex + 1 == customizationAccessories.Count)
        {
            // Loop around to the first item
            currentOptionIndex = 0;
        }
        else
        {
            currentOptionIndex++;
        }

        optionLabel.text = customizationAccessories[currentOptionIndex].accessoriesName;
        accessories.enabled = currentOptionIndex != 0;
        accessories.sprite = customizationAccessories[currentOptionIndex].accessoriesSprite;
    }

    public void PreviousOption()
    {
        // Prevent action happening if customization list is empty
        if (customizationAccessories.Count == 0) { return; }

        // Check if current option index is the first index (0)
        if (currentOptionIndex - 1 < 0)
        {
            // Loop around to the last item in the list
            currentOptionIndex = customizationAccessories.Count - 1;
        } 
        else 
        {
            currentOptionIndex--;
        }

        optionLabel.text = customizationAccessories[currentOptionIndex].accessoriesName;
        accessories.enabled = currentOptionIndex != 0;
        accessories.sprite = customizationAccessories[currentOptionIndex].accessoriesSprite;

    }
}
