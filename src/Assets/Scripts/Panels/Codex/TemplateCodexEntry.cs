/*
 * Opens the codex entry whose title is this row's GameObject name.
 */
using UnityEngine;

public class TemplateCodexEntry : MonoBehaviour
{
	public CodexMain codexMain;
	public CodexPanel codexPanel;

	public void GoToCodexEntry()
	{
		codexMain.GoToCodexEntry(gameObject.name);
	}
}
