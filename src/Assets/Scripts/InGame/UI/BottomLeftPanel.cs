using System;
using System.Collections.Generic;
using UnityEngine;

public class BottomLeftPanel : MonoBehaviour
{
    /// <summary>
    /// The buttons of the bottom left panel (their Animators run the button transitions).
    /// </summary>
    public List<GameObject> buttons = new List<GameObject>();

    /// <summary>
    /// Method that puts every button back to its normal state, e.g. a button left highlighted when the in-game menu opens.
    /// </summary>
    public void ResetAllButtonsToNormal()
    {
        try
        {
            foreach (GameObject button in buttons)
            {
                // Each button needs an Animator with a "Normal" trigger. A button without an
                // Animator throws and ends the loop, so the buttons after it are left as they
                // were.
                button.GetComponent<Animator>().SetTrigger("Normal");
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
}
