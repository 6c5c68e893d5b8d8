using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AttireOption : MonoBehaviour
{
    // References
    public Image attire;
    public TextMeshProUGUI optionLabel;

    // List of available attires
    public List<CustomizationAttire> customizationAttires;

    // Current option index
    public int currentOptionIndex;

    public void NextOption()
    {
        // Prevent action happening if customization list is empty
        if (customizationAttires.Count == 0) { return; }

        // Check if current option index + 1 is the last item
        if (currentOptionIndex + 1 == customizationAttires.Count)
        {
            // Loop around to the first item
            currentOptionIndex = 0;
        }
        else
        {
            currentOptionIndex++;
        }

        optionLabel.text = customizationAttires[currentOptionIndex].attireName;
        attire.sprite = customizationAttires[currentOptionIndex].attireSprite;
    }

    public void PreviousOption()
    {
        // Prevent action happening if customization list is empty
        if (customizationAttires.Count == 0) { return; }

        // Check if current option index is the first index (0)
        if (currentOptionIndex - 1 < 0)
        {
            // Loop around to the last item in the list
            currentOptionIndex = customizationAttires.Count - 1;
        }
        else
        {
            currentOptionIndex--;
        }

        optionLabel.text = customizationAttires[currentOptionIndex].attireName;
        attire.sprite = customizationAttires[currentOptionIndex].attireSprite;
    }
}
