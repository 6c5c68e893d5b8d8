using UnityEngine;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{
	/// <summary>
	/// Sequencer command for updating the relationship between the player and a country mapped from Lua.
	/// </summary>
	/// <remarks>Usage: UpdateCountryRelationship(countryName, relationship)</remarks>
	public class SequencerCommandUpdateCountryRelationship : SequencerCommand
	{
        /// <summary>
        /// Start this command.
        /// </summary>
        public void Start()
		{
			try
			{
				string countryName = GetParameter(0, null);
				string relationship = GetParameter(1, null);
				// The relationship is forwarded as a string. If the panel update throws, the
				// notification is skipped and the error logged.
				GameObject.Find("CountryInformationPanel").GetComponent<CountryInformationPanel>().UpdateCountryRelationship(countryName, relationship);
				GameObject.Find("NotificationPanel").GetComponent<NotificationPanel>().ShowNotification("Country Relationship Updated", countryName);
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
