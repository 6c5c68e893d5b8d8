using UnityEngine;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{
	/// <summary>
	/// Sequencer command for updating the GDP of a country mapped from Lua.
	/// </summary>
	/// <remarks>Usage: UpdateCountryGdp(countryName, GDP)</remarks>
	public class SequencerCommandUpdateCountryGdp : SequencerCommand
	{
        /// <summary>
        /// Start this command.
        /// </summary>
        public void Start()
		{
			try
			{
				string countryName = GetParameter(0, null);
				string gdp = GetParameter(1, null);
				// GDP is forwarded as a raw string. Any parsing or formatting happens in the
				// panel.
				GameObject.Find("CountryInformationPanel").GetComponent<CountryInformationPanel>().UpdateCountryGdp(countryName, gdp);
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
