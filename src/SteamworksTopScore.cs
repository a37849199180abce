/*
 * Wraps the Steam leaderboard named Highscore: the constructor asks Steam to find or create it,
 * and no upload or download is sent until that answer marks it found. UpdateScore uploads a score
 * and reports the outcome through the caller's done callback. UpdateCompleteTop10 sends three
 * downloads whose answers refill the global list, the friend list and the player's own rank and
 * best score. Every answer arrives later, when Steam runs its callbacks, so the public fields keep
 * their old values until then.
 */
using System;
using System.Collections.Generic;
using Steamworks;

namespace SteamworksTopScore
{
    public class LeaderboardEntry
    {
        public string name;
        public int score;
        public bool isYou;
    }

    // The game's one Steam leaderboard: highest score first, each player's best kept.
    // The lists hold the best entry LAST, as Highscorescreen draws rank 1 from the end.
    public class GlobalLeaderboard
    {
        public List<LeaderboardEntry> globalTop10 = new List<LeaderboardEntry>();
        public List<LeaderboardEntry> friendTop10 = new List<LeaderboardEntry>();
        /// <summary>
        /// Stays 0 when the player has no entry on the board or the last own-entry download failed.
        /// </summary>
        public int ownGlobalRank;
        public string ownName = "";
        public int ownBestScore;

        private SteamLeaderboard_t leaderboard;
        private bool leaderboardFound;
        /// <summary>
        /// Holds the callback of the latest upload only.
        /// </summary>
        private Action<bool> uploadDone;

        private CallResult<LeaderboardFindResult_t> m_FindResult;
        private CallResult<LeaderboardScoreUploaded_t> m_UploadResult;
        private CallResult<LeaderboardScoresDownloaded_t> m_GlobalDownload;
        private CallResult<LeaderboardScoresDownloaded_t> m_FriendDownload;
        private CallResult<LeaderboardScoresDownloaded_t> m_OwnDownload;

        public GlobalLeaderboard()
        {
            m_FindResult = CallResult<LeaderboardFindResult_t>.Create(OnLeaderboardFound);
            m_UploadResult = CallResult<LeaderboardScoreUploaded_t>.Create(OnScoreUploaded);
            m_GlobalDownload = CallResult<LeaderboardScoresDownloaded_t>.Create(delegate (LeaderboardScoresDownloaded_t r, bool ioFailure)
            {
                // On an I/O failure the old list is kept as it was.
                if (!ioFailure) globalTop10 = ReadEntries(r);
            });
            m_FriendDownload = CallResult<LeaderboardScoresDownloaded_t>.Create(delegate (LeaderboardScoresDownloaded_t r, bool ioFailure)
            {
                if (!ioFailure) friendTop10 = ReadEntries(r);
            });
            m_OwnDownload = CallResult<LeaderboardScoresDownloaded_t>.Create(OnOwnEntryDownloaded);

            // Without Steam no find is sent, so leaderboardFound stays false: UpdateScore answers
            // false at once and UpdateCompleteTop10 does nothing.
            if (SteamManager.Initialized)
            {
                m_FindResult.Set(SteamUserStats.FindOrCreateLeaderboard("Highscore", ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending, ELeaderboardDisplayType.k_ELeaderboardDisplayTypeNumeric));
            }
        }

        public void UpdateScore(int score, Action<bool> done)
        {
            // Here done runs before UpdateScore returns; after a successful send it runs later,
            // from OnScoreUploaded.
            if (!leaderboardFound)
            {
                done(false);
                return;
            }
            uploadDone = done;
            m_UploadResult.Set(SteamUserStats.UploadLeaderboardScore(leaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, score, null, 0));
        }

        public void UpdateCompleteTop10()
        {
            if (!leaderboardFound)
                return;
            m_GlobalDownload.Set(SteamUserStats.DownloadLeaderboardEntries(leaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 1, 10));
            m_FriendDownload.Set(SteamUserStats.DownloadLeaderboardEntries(leaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends, 1, 10));
            // A range of 0 to 0 around the user asks for the user's own row alone.
            m_OwnDownload.Set(SteamUserStats.DownloadLeaderboardEntries(leaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser, 0, 0));
        }

        private void OnLeaderboardFound(LeaderboardFindResult_t r, bool ioFailure)
        {
            leaderboardFound = !ioFailure && r.m_bLeaderboardFound != 0;
            leaderboard = r.m_hSteamLeaderboard;
        }

        private void OnScoreUploaded(LeaderboardScoreUploaded_t r, bool ioFailure)
        {
            // True only when the upload got through; under KeepBest a score below the stored best
            // still succeeds without replacing it.
            uploadDone(!ioFailure && r.m_bSuccess != 0);
        }

        private void OnOwnEntryDownloaded(LeaderboardScoresDownloaded_t r, bool ioFailure)
        {
            ownName = SteamFriends.GetPersonaName();
            // Reset before reading, so a failed or empty download leaves rank 0 and score 0, while
            // the name is still refreshed.
            ownGlobalRank = 0;
            ownBestScore = 0;
            LeaderboardEntry_t entry;
            if (!ioFailure && r.m_cEntryCount > 0 && SteamUserStats.GetDownloadedLeaderboardEntry(r.m_hSteamLeaderboardEntries, 0, out entry, null, 0))
            {
                ownGlobalRank = entry.m_nGlobalRank;
                ownBestScore = entry.m_nScore;
            }
        }

        // Steam hands the entries best first; the list keeps them best last.
        private List<LeaderboardEntry> ReadEntries(LeaderboardScoresDownloaded_t r)
        {
            List<LeaderboardEntry> list = new List<LeaderboardEntry>();
            CSteamID you = SteamUser.GetSteamID();
            for (int i = 0; i < r.m_cEntryCount; i++)
            {
                LeaderboardEntry_t entry;
                if (SteamUserStats.GetDownloadedLeaderboardEntry(r.m_hSteamLeaderboardEntries, i, out entry, null, 0))
                {
                    // Inserting at 0 reverses Steam's order: rows A 900, B 700, C 500 end as C, B,
                    // A, so A is last. Rows that fail to read are skipped, so the list can be
                    // shorter than m_cEntryCount.
                    list.Insert(0, new LeaderboardEntry() { name = SteamFriends.GetFriendPersonaName(entry.m_steamIDUser), score = entry.m_nScore, isYou = entry.m_steamIDUser == you });
                }
            }
            return list;
        }
    }
}
