using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DisableSectionOption : MonoBehaviour
{
    public List<GameObject> sectionOptionsToDisable = new List<GameObject>(); //this section option sets the enabled state of whatever is in this list as opposite of whatever the toggle state is (aka, if this is on, then everything in the list is off, vice versa)

    /// <summary>
    /// Reads the Toggle on this same GameObject, so it must run after isOn has changed. An empty
    /// list does nothing.
    /// </summary>
    public void OnValueChanged()
    {
        foreach (var sectionOption in sectionOptionsToDisable)
        {
            sectionOption.SetActive(!GetComponent<Toggle>().isOn);
        }
    }
}
