/*
 * Builds a character portrait from saved customization choices by reading integer indices from
 * Dialogue System Lua variables under CustomizationVar. InitializePortrait uses each index to pick
 * an entry from the matching inspector list and assigns that entry's sprite to a layered UI Image.
 * Hair, facial hair and accessories layers are hidden when the chosen entry has no sprite, while
 * attire and background are always assigned.
 */
using UnityEngine;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using UnityEngine.UI;

/// <summary>
/// Serializable so lists of these name and sprite pairs can be filled in the inspector.
/// </summary>
[System.Serializable]
public class CustomizationBackground
{
    public string backgroundName;
    public Sprite backgroundSprite;
}

[System.Serializable]
public class CustomizationAttire
{
    public string attireName;
    public Sprite attireSprite;
}

[System.Serializable]
public class CustomizationHair
{
    public string hairName;
    public Sprite hairSprite;
}

[System.Serializable]
public class CustomizationFacialHair
{
    public string facialHairName;
    public Sprite facialHairSprite;
}

[System.Serializable]
public class CustomizationAccessories
{
    public string accessoriesName;
    public Sprite accessoriesSprite;
}

public class CharacterCustomizationManager : MonoBehaviour
{
    public Image portraitHairStyle;
    public Image portraitFacialHair;
    public Image portraitAttire;
    public Image portraitAccessories;
    public Image portraitBackground;

    /// <summary>
    /// A list position is the value stored in the matching CustomizationVar Lua variable, so
    /// reordering a list changes what saved indices show.
    /// </summary>
    public List<CustomizationBackground> customizationBackgrounds;
    public List<CustomizationAttire> customizationAttires;
    public List<CustomizationHair> customizationHairs;
    public List<CustomizationFacialHair> customizationFacialHair;
    public List<CustomizationAccessories> customizationAccessories;


    /// <summary>
    /// Every stored index must fall inside its list's range, or the indexing throws.
    /// </summary>
    public void InitializePortrait()
    {
        // An empty list skips its layer, leaving that Image as it was.
        if (customizationHairs.Count > 0)
        {
            // A null sprite entry acts as a none option: with HairStyle 2 and a null sprite at
            // entry 2, the hair layer is disabled.
            if (customizationHairs[DialogueLua.GetVariable("CustomizationVar.HairStyle").AsInt].hairSprite != null)
            {
                portraitHairStyle.enabled = true;
                portraitHairStyle.sprite = customizationHairs[DialogueLua.GetVariable("CustomizationVar.HairStyle").AsInt].hairSprite;
            }
            else
            {
                portraitHairStyle.enabled = false;
            }
        }


        if (customizationAttires.Count > 0)
        {
            // Without a null check, a null sprite is assigned and the Image keeps its enabled
            // state.
            portraitAttire.sprite = customizationAttires[DialogueLua.GetVariable("CustomizationVar.Attire").AsInt].attireSprite;
        }


        if (customizationBackgrounds.Count > 0)
        {
            portraitBackground.sprite = customizationBackgrounds[DialogueLua.GetVariable("CustomizationVar.Background").AsInt].backgroundSprite;
        }


        if (customizationFacialHair.Count > 0)
        {
            // Same none handling as hair.
            if (customizationFacialHair[DialogueLua.GetVariable("CustomizationVar.FacialHair").AsInt].facialHairSprite != null)
            {
                portraitFacialHair.enabled = true;
                portraitFacialHair.sprite = customizationFacialHair[DialogueLua.GetVariable("CustomizationVar.FacialHair").AsInt].facialHairSprite;
            }
            else
            {
                portraitFacialHair.enabled = false;
            }
        }


        if (customizationAccessories.Count > 0)
        {
            if (customizationAccessories[DialogueLua.GetVariable("CustomizationVar.Accessories").AsInt].accessoriesSprite != null)
            {
                portraitAccessories.enabled = true;
                portraitAccessories.sprite = customizationAccessories[DialogueLua.GetVariable("CustomizationVar.Accessories").AsInt].accessoriesSprite;
            }
            else
            {
                portraitAccessories.enabled = false;
            }
        }
    }
}
