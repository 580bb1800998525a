// Stand-in for Steamworks.NET: SteamManager (the scene's Steam connection) and SteamUserStats,
// which keeps the achievements in memory in place of the Steam service.
using System.Collections.Generic;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    // Upstream keeps it protected; the game's modified copy makes it public.
    public static SteamManager s_instance;

    void Awake()
    {
        if (s_instance != null && s_instance != this) { Destroy(gameObject); return; }
        s_instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void OnDestroy() { if (s_instance == this) s_instance = null; }
}

namespace Steamworks
{
    public static class SteamUserStats
    {
        static readonly HashSet<string> achieved = new HashSet<string>();
        static readonly HashSet<string> stored = new HashSet<string>();

        public static bool SetAchievement(string pchName) { achieved.Add(pchName); return true; }
        public static bool GetAchievement(string pchName, out bool pbAchieved) { pbAchieved = achieved.Contains(pchName); return true; }
        /// <summary>Sends the set achievements to the service: they become stored.</summary>
        public static bool StoreStats() { stored.UnionWith(achieved); return true; }

        /// <summary>The achievements the service holds after the last StoreStats (for a host or test).</summary>
        public static IReadOnlyCollection<string> StoredAchievements { get { return stored; } }
        /// <summary>Forgets every achievement (a fresh Steam account, for a host or test).</summary>
        public static void ClearAchievements() { achieved.Clear(); stored.Clear(); }
    }
}
