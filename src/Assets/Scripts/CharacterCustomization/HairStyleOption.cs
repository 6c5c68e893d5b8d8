/*
 * Cycles a hair image and its label through the list that CustomizationPanel assigns, wrapping
 * around at both ends. The panel later stores currentOptionIndex as a Lua variable. Entries with a
 * null sprite still set the label but hide the image.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HairStyleOption : MonoBehaviour
{
    public Image hairStyle;
    public TextMeshProUGUI optionLabel;
    public List<CustomizationHair> customizationHairs;

    /// <summary>
    /// Both methods index the list with this value after one step, so it is expected to stay within
    /// 0..Count-1 of customizationHairs.
    /// </summary>
    public int currentOptionIndex;

    public void NextOption()
    {
        if (customizationHairs.Count == 0) return;
         
         if (currentOptionIndex + 1 == customizationHairs.Count)
         {
             currentOptionIndex = 0;
         }
         else
         {
             currentOptionIndex++;
         }
         
         optionLabel.text = customizationHairs[currentOptionIndex].hairName;

         // Hiding the Image instead of assigning null leaves the old sprite on it. That sprite is
         // replaced the next time an entry with a sprite is shown.
         if (customizationHairs[currentOptionIndex].hairSprite == null)
         {
            hairStyle.enabled = false;
            return;
         }
         else
         {
            hairStyle.enabled = true;
         }

         hairStyle.sprite = customizationHairs[currentOptionIndex].hairSprite;
    }

    public void PreviousOption()
    {
        if (customizationHairs.Count == 0) return;
         
         if (currentOptionIndex - 1 < 0)
         {
             currentOptionIndex = customizationHairs.Count - 1;
         }
         else
         {
             currentOptionIndex--;
         }
         
        optionLabel.text = customizationHairs[currentOptionIndex].hairName;

        if (customizationHairs[currentOptionIndex].hairSprite == null)
        {
            hairStyle.enabled = false;
            return;
        }
        else
        {
            hairStyle.enabled = true;
        }

        hairStyle.sprite = customizationHairs[currentOptionIndex].hairSprite;
    }
}
