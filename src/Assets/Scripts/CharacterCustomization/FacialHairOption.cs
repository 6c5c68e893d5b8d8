/*
 * Cycles a facial hair image and its label through the list that CustomizationPanel assigns,
 * wrapping around at both ends. Entries whose sprite is null still show their name but hide the
 * image. The panel later saves currentOptionIndex.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FacialHairOption : MonoBehaviour
{
    public Image facialHair;
    public TextMeshProUGUI optionLabel;
    public List<CustomizationFacialHair> customizationFacialHairs;

    public int currentOptionIndex;

    public void NextOption()
    {
        if (customizationFacialHairs.Count == 0) return;
         
         // With 4 entries, index 3 wraps forward to 0.
         if (currentOptionIndex + 1 == customizationFacialHairs.Count)
         {
             currentOptionIndex = 0;
         }
         else
         {
             currentOptionIndex++;
         }
         
         optionLabel.text = customizationFacialHairs[currentOptionIndex].facialHairName;

         // A null sprite disables the Image and returns early. The previous sprite stays assigned
         // but unseen until a later entry with a sprite enables the Image again.
         if (customizationFacialHairs[currentOptionIndex].facialHairSprite == null)
         {
            facialHair.enabled = false;
            return;
         }
         else
         {
            facialHair.enabled = true;
         }

         facialHair.sprite = customizationFacialHairs[currentOptionIndex].facialHairSprite;
    }

    public void PreviousOption()
    {
        if (customizationFacialHairs.Count == 0) return;
         
         // Index 0 wraps back to Count - 1.
         if (currentOptionIndex - 1 < 0)
         {
             currentOptionIndex = customizationFacialHairs.Count - 1;
         }
         else
         {
             currentOptionIndex--;
         }
         
        optionLabel.text = customizationFacialHairs[currentOptionIndex].facialHairName;

        if (customizationFacialHairs[currentOptionIndex].facialHairSprite == null)
        {
            facialHair.enabled = false;
            return;
        }
        else
        {
            facialHair.enabled = true;
        }

        facialHair.sprite = customizationFacialHairs[currentOptionIndex].facialHairSprite;
    }
}
