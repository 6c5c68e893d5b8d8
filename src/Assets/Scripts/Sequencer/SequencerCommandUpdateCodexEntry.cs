/*
 * Matches codex entries by category and title, sets each one's enabled state from its Lua
 * condition variable, adds or removes it on the codex panel, then saves the full entry list.
 */
using UnityEngine;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{
	/// <summary>
	/// Sequencer command for updating a codex panel entry mapped from Lua.
	/// </summary>
	/// <remarks>Usage: UpdateCodexEntry(codexCategory, entry)</remarks>
	public class SequencerCommandUpdateCodexEntry : SequencerCommand
	{
        /// <summary>
        /// Start this command.
        /// </summary>
        public void Start()
		{
			try
			{

				string codexCategory = GetParameter(0, null);
				string entry = GetParameter(1, null);

				CodexPanel codexPanel = GameObject.Find("CodexPanel").GetComponent<CodexPanel>();
				// Entries without a condition variable are never touched, and if nothing matches,
				// only the save runs.
				foreach (CodexEntry cE in codexPanel.allCodexEntries.FindAll(c => c.categoryName == codexCategory && c.title == entry && !string.IsNullOrEmpty(c.conditionVariable)))
				{
					bool condition = DialogueLua.GetVariable(cE.conditionVariable).AsBool;
					// The panel changes only when the state flips, so repeating the call with the
					// same condition does nothing.
					if (!cE.isEnabled && condition) codexPanel.AddCodexEntry(cE);
					else if (cE.isEnabled && !condition) codexPanel.RemoveCodexEntry(cE);
					cE.isEnabled = condition;
				}
				codexPanel.variableManager.SaveCodexEntries(codexPanel.allCodexEntries);

				Stop();
			}
			catch (System.Exception e)
			{
				Log.Error(e.StackTrace);
				Stop();
			}
		}
	}
}
