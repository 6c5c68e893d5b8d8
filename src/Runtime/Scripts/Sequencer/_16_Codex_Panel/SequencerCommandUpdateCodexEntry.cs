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
				
				Stop();
			}
			catch (System.Exception e)
			{
				Log.Error(e.StackTrace);
			}
		}
	}
}
