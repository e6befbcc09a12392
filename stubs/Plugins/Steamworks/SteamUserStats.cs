// Stand-in for Steamworks.SteamUserStats: achievements kept in memory for the process; stores always succeed.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        private static readonly HashSet<string> s_Achieved = new HashSet<string>();
        private static readonly List<string> s_Unstored = new List<string>();

        private static ulong GameID => (ulong)new CGameID(SteamUtils.GetAppID());

        public static bool RequestCurrentStats()
        {
            SteamAPI.Post(new UserStatsReceived_t { m_nGameID = GameID, m_eResult = EResult.k_EResultOK });
            return true;
        }

        public static bool SetAchievement(string pchName)
        {
            if (string.IsNullOrEmpty(pchName))
            {
                return false;
            }
            if (s_Achieved.Add(pchName))
            {
                s_Unstored.Add(pchName);
            }
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = pchName != null && s_Achieved.Contains(pchName);
            return !string.IsNullOrEmpty(pchName);
        }

        // The stand-in has no achievement schema, so there are no display names or descriptions.
        public static string GetAchievementDisplayAttribute(string pchName, string pchKey)
        {
            return string.Empty;
        }

        public static bool StoreStats()
        {
            SteamAPI.Post(new UserStatsStored_t { m_nGameID = GameID, m_eResult = EResult.k_EResultOK });
            foreach (var name in s_Unstored)
            {
                SteamAPI.Post(new UserAchievementStored_t { m_nGameID = GameID, m_rgchAchievementName = name });
            }
            s_Unstored.Clear();
            return true;
        }
    }
}
