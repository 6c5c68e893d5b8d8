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
}
