/*
 * Builds a list pairing codex entry titles with sprites that are loaded from Resources by each
 * entry's image name. Entries with no image name are skipped.
 */
using System.Collections.Generic;
using UnityEngine;

public class CodexEntryImages : MonoBehaviour
{
    public List<CodexEntryImageMapping> mapping = new List<CodexEntryImageMapping>();

    public void InitializeCodexEntryImages(List<CodexEntry> codexEntries)
    {
        foreach (var entry in codexEntries)
        {
            if (string.IsNullOrEmpty(entry.codexImageName)) continue;
            // The list is never cleared here, so a second call appends duplicate mappings.
            mapping.Add(new CodexEntryImageMapping()
            {
                title = entry.title,
                image = Resources.Load<Sprite>(entry.codexImageName)
            });
        }
    }
}

[System.Serializable]
public class CodexEntryImageMapping
{
    public string title;
    public Sprite image;
}
