using System;
using Steamworks;
using UnityEngine;

public class SteamAchievementsManager : MonoBehaviour
{
    /// <summary>
    /// Unlocks the Steam achievement with the given API name (e.g. "Prologue_Finish") and stores it on Steam
    /// </summary>
    public void UnlockSteamAchievement(string achievementID)
    {
        try
        {
            SteamUserStats.SetAchievement(achievementID);
            // SetAchievement only changes local state. StoreStats uploads it to Steam.
            SteamUserStats.StoreStats();
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
}
