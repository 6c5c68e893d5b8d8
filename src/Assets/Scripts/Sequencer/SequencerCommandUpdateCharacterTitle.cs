using UnityEngine;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{
	/// <summary>
	/// Sequencer command for updating a character title mapped from Lua.
	/// </summary>
	/// <remarks>Usage: UpdateCharacterTitle(characterName, characterTitle)</remarks>
	public class SequencerCommandUpdateCharacterTitle : SequencerCommand
	{
        /// <summary>
        /// Start this command.
        /// </summary>
        public void Start()
		{
			try
			{
				string characterName = GetParameter(0, null);
				string characterTitle = GetParameter(1, null);

				// The manager and panel are updated before the notification. A failure in either
				// skips the notification and is logged. The notification shows the character name,
				// not the title.
				GameObject.Find("ConversantsManager").GetComponent<ConversantsManager>().UpdateCharacterTitle(characterName, characterTitle);
				GameObject.Find("ConversantsPanel").GetComponent<ConversantsPanel>().UpdateCharacterTitle(characterName, characterTitle);
				GameObject.Find("NotificationPanel").GetComponent<NotificationPanel>().ShowNotification("Character Title Updated", characterName);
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
