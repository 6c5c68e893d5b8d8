/*
 * Parses the progress, passes it with the project name to the construction panel, then shows a
 * completed or an updated notification.
 */
using System.Globalization;
using UnityEngine;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{
	/// <summary>
	/// Sequencer command for updating a construction project progress mapped from Lua.
	/// </summary>
	/// <remarks>Usage: UpdateConstructionProgress(constructionName, constructionProgress)</remarks>
	public class SequencerCommandUpdateConstructionProgress : SequencerCommand
	{
        /// <summary>
        /// Start this command.
        /// </summary>
        public void Start()
		{
			try
			{
				string constructionName = GetParameter(0, null);
				// Invariant culture reads "0.5" as one half on any locale, and a null or malformed
				// value throws into the catch, skipping the panel update.
				float constructionProgress = float.Parse(GetParameter(1, null), CultureInfo.InvariantCulture);
				GameObject.Find("ConstructionPanel").GetComponent<ConstructionPanel>().UpdateConstructionProgress(constructionName, constructionProgress);
				// An exact match is needed, so "1" or "1.0" completes the project while "0.999"
				// only reports progress.
				if (constructionProgress == 1f)
				{
					GameObject.Find("NotificationPanel").GetComponent<NotificationPanel>().ShowNotification("Construction Completed", constructionName);
				}
				else
				{
					GameObject.Find("NotificationPanel").GetComponent<NotificationPanel>().ShowNotification("Construction Progress Updated", constructionName);
				}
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
