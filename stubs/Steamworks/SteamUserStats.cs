// Stand-in for the Steam client API's user stats (Steamworks.SteamUserStats): achievements and
// stats kept in memory only, and the stats callbacks queued for SteamAPI.RunCallbacks.
using System.Collections.Generic;

namespace Steamworks
{
    public enum EResult { k_EResultOK = 1 }

    public struct UserStatsReceived_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserStatsStored_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
        public string m_rgchAchievementName;
        public uint m_nCurProgress;
        public uint m_nMaxProgress;
    }

    public struct GameOverlayActivated_t
    {
        public byte m_bActive;
    }

    public static class SteamUserStats
    {
        private class Achievement
        {
            public string name;
            public string desc;
            public bool achieved;
            public bool stored;
        }

        private static readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();
        private static readonly Dictionary<string, double> stats = new Dictionary<string, double>();

        private static ulong GameID { get { return (ulong)new CGameID(SteamUtils.GetAppID()); } }

        // host: adds an achievement to the app's table (what the partner site holds), locked
        public static void DefineAchievement(string apiName, string name, string desc)
        {
            achievements[apiName] = new Achievement { name = name, desc = desc };
        }

        /// <summary>
        /// Stats and achievement calls here work before this callback arrives; Steam fails them
        /// until it has come back OK.
        /// </summary>
        public static bool RequestCurrentStats()
        {
            SteamAPI.Post(new UserStatsReceived_t { m_nGameID = GameID, m_eResult = EResult.k_EResultOK });
            return true;
        }

        public static bool GetAchievement(string name, out bool achieved)
        {
            Achievement a;
            achieved = achievements.TryGetValue(name, out a) && a.achieved;
            return a != null;
        }

        public static string GetAchievementDisplayAttribute(string name, string key)
        {
            Achievement a;
            if (!achievements.TryGetValue(name, out a)) return "";
            // Steam also answers "hidden" with "0" or "1"; this stub gives an empty string for it.
            if (key == "name") return a.name;
            return key == "desc" ? a.desc : "";
        }

        public static bool SetAchievement(string name)
        {
            Achievement a;
            if (!achievements.TryGetValue(name, out a)) return false;
            a.achieved = true;
            return true;
        }

        public static bool GetStat(string name, out int data)
        {
            double value;
            bool found = stats.TryGetValue(name, out value);
            data = (int)value;
            return found;
        }

        public static bool GetStat(string name, out float data)
        {
            double value;
            bool found = stats.TryGetValue(name, out value);
            data = (float)value;
            return found;
        }

        /// <summary>
        /// Any name returns true here; Steam returns false for a stat the app doesn't define or one
        /// of the other type.
        /// </summary>
        public static bool SetStat(string name, int data)
        {
            stats[name] = data;
            return true;
        }

        public static bool SetStat(string name, float data)
        {
            stats[name] = data;
            return true;
        }

        // each achievement unlocked since the last store is reported once, then the store itself
        public static bool StoreStats()
        {
            foreach (KeyValuePair<string, Achievement> entry in achievements)
            {
                if (!entry.Value.achieved || entry.Value.stored) continue;
                entry.Value.stored = true;
                SteamAPI.Post(new UserAchievementStored_t { m_nGameID = GameID, m_rgchAchievementName = entry.Key });
            }
            SteamAPI.Post(new UserStatsStored_t { m_nGameID = GameID, m_eResult = EResult.k_EResultOK });
            return true;
        }

        public static bool ResetAllStats(bool bAchievementsToo)
        {
            stats.Clear();
            if (bAchievementsToo)
            {
                foreach (Achievement a in achievements.Values)
                {
                    a.achieved = false;
                    a.stored = false;
                }
            }
            return true;
        }
    }
}
