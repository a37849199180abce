/*
 * Tracks five Steam achievements. The constructor lists their Steamworks IDs and registers a stats
 * callback. CustomUpdate requests the current stats once and retries storing pending changes. When
 * stats arrive, the callback copies each achievement's state, name and description into the list,
 * and LoadStateToData mirrors them into the public flags. The Set methods unlock an achievement
 * and mark stats dirty, so CustomUpdate must keep being called for the request and the store to
 * happen.
 */
using System.Collections.Generic;
using UnityEngine;
using Steamworks;

public class Achievements
{
    /// <summary>
    /// One entry per Steam achievement. ID is the key passed to SteamUserStats; the other fields
    /// are filled from Steam when stats arrive.
    /// </summary>
    private class Achievement
    {
        public string ID;
        public string Name;
        public string Description;
        public bool isAchieved;

        public Achievement()
        {
        }
    }

    // Our GameID
    private CGameID m_GameID;

    // Do we need to store the stats?
    private bool storeStats;

    // Have we requested the stats?
    private bool statsRequested;

    private Callback<UserStatsReceived_t> m_UserStatsReceived;

    // The list of achievements we can receive
    private List<Achievement> achList = new List<Achievement>();

    /// <summary>
    /// Unlock flags, one per achievement. They start false, are overwritten from Steam data by
    /// LoadStateToData, and are set true by the matching Set method.
    /// </summary>
    public bool AchievementBarrom { get; private set; }
    public bool AchievementGatlin { get; private set; }
    public bool AchievementCynthia { get; private set; }
    public bool AchievementHalf { get; private set; }
    public bool AchievementCrazy { get; private set; }

    public Achievements()
    {
        AchievementBarrom = false;
        AchievementGatlin = false;
        AchievementCynthia = false;
        AchievementHalf = false;
        AchievementCrazy = false;

        // Initialize the achievements list.
        achList = new List<Achievement>();
        // STRING FOR AN ACHIEVEMENT MUST CORRESPOND TO THE STEAMWORKS STRING
        achList.Add(new Achievement() { ID = "BARROM_PLAYTHROUGH", Description = "", Name = "", isAchieved = false });
	achList.Add(new Achievement() { ID = "GATLIN_PLAYTHROUGH", Description = "", Name = "", isAchieved = false });
	achList.Add(new Achievement() { ID = "CYNTHIA_PLAYTHROUGH", Description = "", Name = "", isAchieved = false });
	achList.Add(new Achievement() { ID = "HALFWAY_THROUGH", Description = "", Name = "", isAchieved = false });
	achList.Add(new Achievement() { ID = "CRAZY_SLALOM", Description = "", Name = "", isAchieved = false });

        m_GameID = new CGameID(SteamUtils.GetAppID());

        m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
    }

    /// <summary>
    /// Runs when Steam answers a stats request. Results for a different game ID are ignored. On
    /// success it refreshes every list entry and then the flags; on failure it only logs the result
    /// code.
    /// </summary>
    private void OnUserStatsReceived(UserStatsReceived_t pCallback)
    {
        if (!SteamManager.Initialized)
            return;
        // we may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            if (EResult.k_EResultOK == pCallback.m_eResult)
            {
                Debug.Log("Received stats and achievements from Steam\n");

                foreach (Achievement ach in achList)
                {
                    // GetAchievement writes the unlocked state straight into the entry. When it
                    // returns false, the name and description are not read.
                    bool ret = SteamUserStats.GetAchievement(ach.ID, out ach.isAchieved);
                    if (ret)
                    {
                        ach.Name = SteamUserStats.GetAchievementDisplayAttribute(ach.ID, "name");
                        ach.Description = SteamUserStats.GetAchievementDisplayAttribute(ach.ID, "desc");
                        Debug.Log(ach.Name);
                    }
                    else
                    {
                        Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + ach.ID + "\nIs it registered in the Steam Partner site?");
                    }
                }

                LoadStateToData();
            }
            else
            {
                Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
            }
        }
    }

    /// <summary>
    /// Resets all five flags, then sets each one from the list entry with the matching ID, so an ID
    /// missing from the list leaves its flag false. The case strings must match the IDs added in
    /// the constructor.
    /// </summary>
    private void LoadStateToData()
    {
        AchievementBarrom = false;
        AchievementGatlin = false;
        AchievementCynthia = false;
        AchievementHalf = false;
        AchievementCrazy = false;
        foreach (Achievement ach in achList)
        {
            switch (ach.ID)
            {
                case "BARROM_PLAYTHROUGH":
                    AchievementBarrom = ach.isAchieved;
                    break;
                case "GATLIN_PLAYTHROUGH":
                    AchievementGatlin = ach.isAchieved;
                    break;
                case "CYNTHIA_PLAYTHROUGH":
                    AchievementCynthia = ach.isAchieved;
                    break;
                case "HALFWAY_THROUGH":
                    AchievementHalf = ach.isAchieved;
                    break;
                case "CRAZY_SLALOM":
                    AchievementCrazy = ach.isAchieved;
                    break;
            }
        }
    }

    /// <summary>
    /// Acts only while the flag is false, so repeated calls do not resend the unlock. Storing is
    /// deferred to CustomUpdate through storeStats. The other Set methods follow the same pattern
    /// with their own ID.
    /// </summary>
    public void SetBarromAch()
    {
        if (!AchievementBarrom)
        {
            AchievementBarrom = true;
            SteamUserStats.SetAchievement("BARROM_PLAYTHROUGH");
            storeStats = true;
        }
    }
    public void SetGatlinAch()
    {
        if (!AchievementGatlin)
        {
            AchievementGatlin = true;
            SteamUserStats.SetAchievement("GATLIN_PLAYTHROUGH");
            storeStats = true;
        }
    }
    public void SetCynthiaAch()
    {
        if (!AchievementCynthia)
        {
            AchievementCynthia = true;
            SteamUserStats.SetAchievement("CYNTHIA_PLAYTHROUGH");
            storeStats = true;
        }
    }
    public void SetHalfAch()
    {
        if (!AchievementHalf)
        {
            AchievementHalf = true;
            SteamUserStats.SetAchievement("HALFWAY_THROUGH");
            storeStats = true;
        }
    }
    public void SetCrazyAch()
    {
        if (!AchievementCrazy)
        {
            AchievementCrazy = true;
            SteamUserStats.SetAchievement("CRAZY_SLALOM");
            storeStats = true;
        }
    }

    /// <summary>
    /// First flushes pending achievement changes, then issues the one-time stats request.
    /// </summary>
    public void CustomUpdate()
    {
        if (storeStats)
        {
            // store stats
            bool ret = SteamUserStats.StoreStats();
            // A failed StoreStats leaves storeStats true, so the store is retried on the next
            // call.
            storeStats = !ret;
        }
        // If we haven't tried requesting stats, try requesting stats.
        if (!statsRequested)
        {
            if (!SteamManager.Initialized)
            {
                // Without an initialized Steam manager, the request is marked as done and is never
                // retried.
                statsRequested = true;
                return;
            }

            bool ret = SteamUserStats.RequestCurrentStats();
            // statsRequested stays false when the request call fails, so the next call tries
            // again.
            statsRequested = ret;
        }
    }
}
