/*
 * Cycles a background image and its label through a list of backgrounds, wrapping around at both
 * ends. The chosen index is read elsewhere when customization is saved.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BackgroundOption : MonoBehaviour
{
    public Image background;
    public TextMeshProUGUI optionLabel;
    public List<CustomizationBackground> customizationBackgrounds;

    /// <summary>
    /// Position in customizationBackgrounds now shown. For a list of 3, stepping forward from 2
    /// gives 0, and stepping back from 0 gives 2.
    /// </summary>
    public int currentOptionIndex;

    public void NextOption()
    {
        // With an empty list nothing changes, not even the label.
        if (customizationBackgrounds.Count == 0) return;
        
        if (currentOptionIndex + 1 == customizationBackgrounds.Count)
        {
            currentOptionIndex = 0;
        }
        else
        {
            currentOptionIndex++;
        }
         
         optionLabel.text = customizationBackgrounds[currentOptionIndex].backgroundName;

         background.sprite = customizationBackgrounds[currentOptionIndex].backgroundSprite;
    }

    public void PreviousOption()
    {
        if (customizationBackgrounds.Count == 0) return;

        if (currentOptionIndex - 1 < 0)
        {
            currentOptionIndex = customizationBackgrounds.Count - 1;
        }
        else
        {
            currentOptionIndex--;
        }

        optionLabel.text = customizationBackgrounds[currentOptionIndex].backgroundName;

        background.sprite = customizationBackgrounds[currentOptionIndex].backgroundSprite;
    }

}
