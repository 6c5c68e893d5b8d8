using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class NotepadPanel : MonoBehaviour
{
    /// <summary>
    /// The text field the player writes notes in.
    /// </summary>
    public TMP_InputField notepadInputField;

    /// <summary>
    /// True while the player is typing in the notepad, so keyboard shortcuts, map scrolling and space-to-continue are off.
    /// </summary>
    public bool isNotepadTextFocused
    {
        get { return EventSystem.current.currentSelectedGameObject == notepadInputField.gameObject; }
    }

    void Start()
    {
        try
        {
            notepadInputField.text = PersistenceManager.instance.suzerainUserSettings[0].playerNotepadNotes;
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// Method that keeps the player's notes in the save as they are typed (the input field's On Value Changed).
    /// </summary>
    public void SaveNotes(string notes)
    {
        try
        {
            PersistenceManager.instance.suzerainUserSettings[0].playerNotepadNotes = notes;
            PersistenceManager.instance.Save(PersistenceManager.instance.suzerainUserSettingsBasePath, PersistenceManager.instance.suzerainUserSettings);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
}
