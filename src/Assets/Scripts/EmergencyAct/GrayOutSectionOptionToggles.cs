using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GrayOutSectionOptionToggles : MonoBehaviour
{
    public List<Toggle> sectionOptionTogglesToGrayOut = new List<Toggle>(); //this section option sets the interactable state of whatever is in this list as opposite of whatever the toggle state is (aka, if this is on, then everything in the list is not interactable, vice versa)

    public void OnValueChanged()
    {
        foreach (var sectionOptionToggle in sectionOptionTogglesToGrayOut)
        {
            // Also forces each listed toggle off, whether this toggle was turned on or off.
            // Changing isOn raises their own onValueChanged events.
            sectionOptionToggle.interactable = !GetComponent<Toggle>().isOn;
            sectionOptionToggle.isOn = false;
        }
    }
}
