using UnityEngine;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{
	/// <summary>
	/// Sequencer command for updating the GDP of a city mapped from Lua.
	/// </summary>
	/// <remarks>Usage: UpdateCityGdp(cityName, GDP)</remarks>
	public class SequencerCommandUpdateCityGdp : SequencerCommand
	{
        /// <summary>
        /// Start this command.
        /// </summary>
        public void Start()
		{
			try
			{
				string cityName = GetParameter(0, null);
				string gdp = GetParameter(1, null);
				// GDP stays a string here. The panel later parses it with invariant culture for
				// ranking, so it needs a dot decimal like "1.5".
				GameObject.Find("CityInformationPanel").GetComponent<CityInformationPanel>().UpdateCityGdp(cityName, gdp);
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
