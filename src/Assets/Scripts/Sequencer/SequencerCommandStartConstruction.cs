using UnityEngine;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{
	/// <summary>
	/// Sequencer command for starting a construction project in a city.
	/// </summary>
	/// <remarks>Usage: StartConstruction(cityName, constructionName)</remarks>
	public class SequencerCommandStartConstruction : SequencerCommand
	{
        /// <summary>
        /// Start this command.
        /// </summary>
        public void Start()
		{
			// Missing parameters fall back to null. GameObject.Find sees only active objects, so
			// an inactive panel throws and is logged.
			try
			{
				string cityName = GetParameter(0, null);
				string constructionName = GetParameter(1, null);
				GameObject.Find("ConstructionPanel").GetComponent<ConstructionPanel>().StartConstruction(cityName, constructionName);
				// Stop runs on both paths, so the sequence never hangs on this command.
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
