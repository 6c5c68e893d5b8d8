using UnityEngine;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{
	/// <summary>
	/// Sequencer command for updating the population of a country mapped from Lua.
	/// </summary>
	/// <remarks>Usage: UpdateCountryPopulation(countryName, population)</remarks>
	public class SequencerCommandUpdateCountryPopulation : SequencerCommand
	{
        /// <summary>
        /// Start this command.
        /// </summary>
        public void Start()
		{
			try
			{
				string countryName = GetParameter(0, null);
				string population = GetParameter(1, null);
				// Population is forwarded as a raw string. Any parsing or formatting happens in
				// the panel.
				GameObject.Find("CountryInformationPanel").GetComponent<CountryInformationPanel>().UpdateCountryPopulation(countryName, population);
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
