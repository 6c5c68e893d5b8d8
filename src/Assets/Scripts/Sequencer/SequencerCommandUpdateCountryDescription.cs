using UnityEngine;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{
	/// <summary>
	/// Sequencer command for updating the description of a country mapped from Lua.
	/// </summary>
	/// <remarks>Usage: UpdateCountryDescription(countryName, countryDescription)</remarks>
	public class SequencerCommandUpdateCountryDescription : SequencerCommand
	{
        /// <summary>
        /// Start this command.
        /// </summary>
        public void Start()
		{
			try
			{
				string countryName = GetParameter(0, null);
				string countryDescription = GetParameter(1, null);
				// The description is forwarded unchanged. The panel decides how it is matched and
				// stored.
				GameObject.Find("CountryInformationPanel").GetComponent<CountryInformationPanel>().UpdateCountryDescription(countryName, countryDescription);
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
