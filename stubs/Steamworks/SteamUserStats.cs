// Stand-in for Steamworks.NET's SteamUserStats (Steam user statistics and achievements). No Steam client is
// involved: SetAchievement records the achievement's API name in memory, where a test can read it back.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        /// <summary>API names of the achievements set so far (in the order they were first set).</summary>
        public static readonly List<string> UnlockedAchievements = new List<string>();

        public static bool SetAchievement(string pchName)
        {
            if (!UnlockedAchievements.Contains(pchName))
            {
                UnlockedAchievements.Add(pchName);
                System.Console.Error.WriteLine("Steam achievement unlocked: " + pchName);
            }
            return true;
        }

        /// <summary>
        /// Always returns true here and uploads nothing; in Steamworks.NET this sends the changed
        /// stats and achievements to Steam.
        /// </summary>
        public static bool StoreStats()
        {
            return true;
        }
    }
}
