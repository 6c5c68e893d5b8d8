using UnityEngine;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{
	/// <summary>
	/// Sequencer command for updating the population of a city mapped from Lua.
	/// </summary>
	/// <remarks>Usage: UpdateCityPopulation(cityName, population)</remarks>
	public class SequencerCommandUpdateCityPopulation : SequencerCommand
	{
        /// <summary>
        /// Start this command.
        /// </summary>
        public void Start()
		{
			try
			{
				string cityName = GetParameter(0, null);
				string population = GetParameter(1, null);
				// Population stays a string. The panel parses it with invariant culture when
				// ranking, so it needs a dot decimal like "2.4".
				GameObject.Find("CityInformationPanel").GetComponent<CityInformationPanel>().UpdateCityPopulation(cityName, population);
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
