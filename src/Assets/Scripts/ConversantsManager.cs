/*
 * Builds at Start a list pairing each conversant from VariableManager with a sprite loaded from
 * Resources by its image path, and lets callers change a character's title in both lists, then
 * save.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[System.Serializable]
public class ConversantWithSprite
{
    public Conversant conversant;
    public Sprite conversantSprite;
}

public class ConversantsManager : MonoBehaviour
{
    public VariableManager variableManager;

    List<Conversant> conversantList;

    public List<ConversantWithSprite> conversantsWithSpriteList;

    void Start()
    {
        conversantList = variableManager.LoadConversants();
        foreach (var conversant in conversantList)
        {
            conversantsWithSpriteList.Add(new ConversantWithSprite
            {
                conversant = conversant,
                conversantSprite = Resources.Load<Sprite>(conversant.conversantImage)
            });
        }
    }


    /// <summary>
    /// Stops at the first exact name match; index i is shared with conversantsWithSpriteList, which
    /// lines up only if that list was empty before Start. With no match nothing is saved.
    /// </summary>
    public void UpdateCharacterTitle(string characterName, string updatedTitle)
    {
        for (int i = 0; i < conversantList.Count; i++)
        {
            if (conversantList[i].conversantName == characterName)
            {
                conversantList[i].conversantTitle = updatedTitle;
                conversantsWithSpriteList[i].conversant.conversantTitle = updatedTitle;
                variableManager.SaveConversants(conversantList);
                return;
            }
        }
    }
}
