using UnityEngine;

namespace PixelCrushers.DialogueSystem.SequencerCommands
{
	/// <summary>
	/// Sequencer command for unlocking Steam platform's achievment mapped from Lua.
	/// </summary>
	/// <remarks>Usage: UnlockSteamAchievement(achievementCodeName)</remarks>
	public class SequencerCommandUnlockSteamAchievement : SequencerCommand
	{
        /// <summary>
        /// Start this command.
        /// </summary>
        public void Start()
		{
			try
			{
				// With Steam disabled in the build configuration, nothing is unlocked but the
				// command still stops.
				if (PersistenceManager.instance.suzerainBuildConfiguration.isSteamEnabled)
				{
					string achievementCodeName = GetParameter(0, null);
					// The code name from the sequence is passed through unchanged.
					GameObject.Find("AchievementsManager").GetComponent<AchievementsManager>().UnlockSteamAchievement(achievementCodeName);
				}

				// Stop runs on both paths, so the sequence never waits here.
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
