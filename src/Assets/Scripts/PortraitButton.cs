/*
 * Opens the codex entry named by codexEntryName through the political connections panel when
 * clicked; an empty name does nothing.
 */
using UnityEngine;

public class PortraitButton : MonoBehaviour
{
    public string codexEntryName;
    public PoliticalConnectionsPanel politicalConnectionsPanel;

    public void OnClick()
    {
        if (string.IsNullOrEmpty(codexEntryName))
        {
            return;
        }

        politicalConnectionsPanel.GoToCodexEntry(codexEntryName);
    }
}
