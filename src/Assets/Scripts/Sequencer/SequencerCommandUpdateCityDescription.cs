using UnityEngine;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{
	/// <summary>
	/// Sequencer command for updating the description of a city mapped from Lua.
	/// </summary>
	/// <remarks>Usage: UpdateCityDescription(cityName, cityDescription)</remarks>
	public class SequencerCommandUpdateCityDescription : SequencerCommand
	{
        /// <summary>
        /// Start this command.
        /// </summary>
        public void Start()
		{
			try
			{
				string cityName = GetParameter(0, null);
				string cityDescription = GetParameter(1, null);
				// The description is passed as given. CityInformationPanel writes it to the token
				// and saved city details, then saves.
				GameObject.Find("CityInformationPanel").GetComponent<CityInformationPanel>().UpdateCityDescription(cityName, cityDescription);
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
