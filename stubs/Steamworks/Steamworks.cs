// Stand-in for Steamworks.NET (namespace Steamworks), the binding to the Steam client and
// Steam's servers, which neither a registry nor this machine has. It holds only the members
// the game calls. It plays one signed-in user, named by the setting OCEANDRIVE_STEAM_USER or
// else the OS user; with OCEANDRIVE_STEAM_OFF=1, SteamAPI.Init fails as when Steam is not
// running. Achievements and leaderboard scores of every user who played here are kept in the
// file steam_standin.txt in the working folder, so that they last between runs. Requests
// answer through callbacks that SteamAPI.RunCallbacks delivers. The user has no friends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Steamworks
{
    public struct AppId_t
    {
        public uint m_AppId;

        public AppId_t(uint value) { m_AppId = value; }
    }

    public struct CGameID
    {
        public ulong m_GameID;

        public CGameID(AppId_t nAppID) { m_GameID = nAppID.m_AppId; }

        public static explicit operator ulong(CGameID that) { return that.m_GameID; }
    }

    public struct CSteamID
    {
        public ulong m_SteamID;

        /// <summary>
        /// Ids in this stub are the user's position in SteamAPI.users plus one, unlike real Steam
        /// ids, which are 64-bit values that also encode universe and account type.
        /// </summary>
        public CSteamID(ulong id) { m_SteamID = id; }

        public static bool operator ==(CSteamID x, CSteamID y) { return x.m_SteamID == y.m_SteamID; }
        public static bool operator !=(CSteamID x, CSteamID y) { return x.m_SteamID != y.m_SteamID; }
        public override bool Equals(object other) { return other is CSteamID && this == (CSteamID)other; }
        public override int GetHashCode() { return m_SteamID.GetHashCode(); }
    }

    public struct SteamAPICall_t { public ulong m_SteamAPICall; }
    public struct SteamLeaderboard_t { public ulong m_SteamLeaderboard; }
    public struct SteamLeaderboardEntries_t { public ulong m_SteamLeaderboardEntries; }

    public enum EResult { k_EResultOK = 1 }
    // the game asks for one order only: highest score first
    public enum ELeaderboardSortMethod { k_ELeaderboardSortMethodDescending = 2 }
    public enum ELeaderboardDisplayType { k_ELeaderboardDisplayTypeNumeric = 1 }
    public enum ELeaderboardUploadScoreMethod { k_ELeaderboardUploadScoreMethodKeepBest = 1 }
    public enum ELeaderboardDataRequest
    {
        k_ELeaderboardDataRequestGlobal = 0,
        k_ELeaderboardDataRequestGlobalAroundUser = 1,
        k_ELeaderboardDataRequestFriends = 2
    }

    public struct UserStatsReceived_t { public ulong m_nGameID; public EResult m_eResult; }
    public struct GameOverlayActivated_t { public byte m_bActive; }
    public struct LeaderboardFindResult_t { public SteamLeaderboard_t m_hSteamLeaderboard; public byte m_bLeaderboardFound; }
    public struct LeaderboardScoreUploaded_t { public byte m_bSuccess; }
    public struct LeaderboardScoresDownloaded_t { public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries; public int m_cEntryCount; }
    public struct LeaderboardEntry_t { public CSteamID m_steamIDUser; public int m_nGlobalRank; public int m_nScore; }

    // A handler for one kind of broadcast callback; those of an earlier Steam session are dropped.
    public class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        private static List<Callback<T>> all = new List<Callback<T>>();
        private DispatchDelegate func;
        private int session;

        public static Callback<T> Create(DispatchDelegate func)
        {
            Callback<T> c = new Callback<T>() { func = func, session = SteamAPI.session };
            all.Add(c);
            return c;
        }

        internal static void Post(T param)
        {
            SteamAPI.pending.Enqueue(delegate
            {
                all.RemoveAll(c => c.session != SteamAPI.session);
                foreach (Callback<T> c in all.ToArray()) c.func(param);
            });
        }
    }

    // A handler for the answer to one API call, set with the call's handle.
    public class CallResult<T>
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);

        private static List<CallResult<T>> all = new List<CallResult<T>>();
        private APIDispatchDelegate func;
        private ulong call;

        public static CallResult<T> Create(APIDispatchDelegate func)
        {
            CallResult<T> c = new CallResult<T>() { func = func };
            all.Add(c);
            return c;
        }

        public void Set(SteamAPICall_t hAPICall)
        {
            call = hAPICall.m_SteamAPICall;
        }

        internal static SteamAPICall_t Post(T param)
        {
            ulong id = ++SteamAPI.lastCall;
            SteamAPI.pending.Enqueue(delegate
            {
                // Every answer is delivered with bIOFailure false, so this stub never reports the
                // I/O failures that real Steam can.
                foreach (CallResult<T> c in all.FindAll(c => c.call == id)) c.func(param, false);
            });
            return new SteamAPICall_t() { m_SteamAPICall = id };
        }
    }

    public static class SteamAPI
    {
        internal const string File = "steam_standin.txt";
        internal static readonly AppId_t appId = new AppId_t(480);
        internal static bool running;
        internal static int session;
        internal static ulong lastCall;
        internal static Queue<Action> pending = new Queue<Action>();

        // what the "servers" hold: users by id (index + 1), achievements as "user\tID", boards and their scores
        internal static List<string> users = new List<string>();
        internal static int you;
        internal static HashSet<string> achievements = new HashSet<string>();
        internal static List<string> boards = new List<string>();
        internal static List<Dictionary<string, int>> scores = new List<Dictionary<string, int>>();
        internal static List<LeaderboardEntry_t[]> downloads = new List<LeaderboardEntry_t[]>();

        public static bool Init()
        {
            session++;
            pending.Clear();
            running = Environment.GetEnvironmentVariable("OCEANDRIVE_STEAM_OFF") != "1";
            if (!running)
                return false;
            users.Clear(); achievements.Clear(); boards.Clear(); scores.Clear(); downloads.Clear();
            if (System.IO.File.Exists(File))
            {
                foreach (string line in System.IO.File.ReadAllLines(File))
                {
                    string[] f = line.Split('\t');
                    if (f[0] == "achievement") { UserId(f[1]); achievements.Add(f[1] + "\t" + f[2]); }
                    if (f[0] == "score") { UserId(f[2]); scores[BoardIndex(f[1])][f[2]] = int.Parse(f[3]); }
                }
            }
            string name = Environment.GetEnvironmentVariable("OCEANDRIVE_STEAM_USER");
            you = UserId(string.IsNullOrEmpty(name) ? Environment.UserName : name);
            return true;
        }

        public static void RunCallbacks()
        {
            while (pending.Count > 0)
                pending.Dequeue()();
        }

        public static void Shutdown()
        {
            running = false;
            session++;
            pending.Clear();
        }

        internal static string YourName { get { return users[you - 1]; } }

        internal static int UserId(string name)
        {
            if (!users.Contains(name)) users.Add(name);
            return users.IndexOf(name) + 1;
        }

        internal static int BoardIndex(string name)
        {
            if (!boards.Contains(name)) { boards.Add(name); scores.Add(new Dictionary<string, int>()); }
            return boards.IndexOf(name);
        }

        internal static void Save()
        {
            List<string> lines = achievements.Select(a => "achievement\t" + a).ToList();
            for (int b = 0; b < boards.Count; b++)
                lines.AddRange(scores[b].Select(s => "score\t" + boards[b] + "\t" + s.Key + "\t" + s.Value));
            System.IO.File.WriteAllLines(File, lines);
        }
    }

    public static class SteamUtils
    {
        public static AppId_t GetAppID() { return SteamAPI.appId; }
    }

    public static class SteamUser
    {
        public static CSteamID GetSteamID() { return new CSteamID((ulong)SteamAPI.you); }
    }

    public static class SteamFriends
    {
        public static string GetPersonaName() { return SteamAPI.YourName; }

        public static string GetFriendPersonaName(CSteamID steamIDFriend) { return SteamAPI.users[(int)steamIDFriend.m_SteamID - 1]; }

        public static void ActivateGameOverlay(string pchDialog)
        {
            // This stub only reports the overlay opening and shows no overlay; real Steam also
            // sends this callback with m_bActive 0 when the overlay closes.
            if (SteamAPI.running)
                Callback<GameOverlayActivated_t>.Post(new GameOverlayActivated_t() { m_bActive = 1 });
        }
    }

    public static class SteamUserStats
    {
        public static bool RequestCurrentStats()
        {
            if (!SteamAPI.running)
                return false;
            Callback<UserStatsReceived_t>.Post(new UserStatsReceived_t() { m_nGameID = (ulong)new CGameID(SteamAPI.appId), m_eResult = EResult.k_EResultOK });
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = SteamAPI.running && SteamAPI.achievements.Contains(SteamAPI.YourName + "\t" + pchName);
            return SteamAPI.running;
        }

        // no partner site here: the display name is the achievement's API name
        public static string GetAchievementDisplayAttribute(string pchName, string pchKey)
        {
            return pchKey == "name" ? pchName : "";
        }

        public static bool SetAchievement(string pchName)
        {
            if (!SteamAPI.running)
                return false;
            SteamAPI.achievements.Add(SteamAPI.YourName + "\t" + pchName);
            return true;
        }

        public static bool StoreStats()
        {
            if (!SteamAPI.running)
                return false;
            SteamAPI.Save();
            return true;
        }

        public static SteamAPICall_t FindOrCreateLeaderboard(string pchLeaderboardName, ELeaderboardSortMethod eLeaderboardSortMethod, ELeaderboardDisplayType eLeaderboardDisplayType)
        {
            int board = SteamAPI.BoardIndex(pchLeaderboardName);
            // The sort method and display type are ignored here, while real Steam stores them with
            // a board it creates.
            return CallResult<LeaderboardFindResult_t>.Post(new LeaderboardFindResult_t() { m_hSteamLeaderboard = new SteamLeaderboard_t() { m_SteamLeaderboard = (ulong)board + 1 }, m_bLeaderboardFound = 1 });
        }

        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
        {
            Dictionary<string, int> board = SteamAPI.scores[(int)hSteamLeaderboard.m_SteamLeaderboard - 1];
            int best;
            // The upload method is ignored: this stub always keeps the higher score, while real
            // Steam overwrites the stored score when the method is ForceUpdate.
            if (!board.TryGetValue(SteamAPI.YourName, out best) || nScore > best)
                board[SteamAPI.YourName] = nScore;
            SteamAPI.Save();
            return CallResult<LeaderboardScoreUploaded_t>.Post(new LeaderboardScoreUploaded_t() { m_bSuccess = 1 });
        }

        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
        {
            LeaderboardEntry_t[] ranked = SteamAPI.scores[(int)hSteamLeaderboard.m_SteamLeaderboard - 1]
                .OrderByDescending(s => s.Value).ThenBy(s => s.Key, StringComparer.Ordinal)
                .Select((s, i) => new LeaderboardEntry_t() { m_steamIDUser = new CSteamID((ulong)SteamAPI.UserId(s.Key)), m_nGlobalRank = i + 1, m_nScore = s.Value })
                .ToArray();
            CSteamID you = SteamUser.GetSteamID();
            int first = nRangeStart, last = nRangeEnd;
            if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser)
            {
                int yours = Array.FindIndex(ranked, e => e.m_steamIDUser == you) + 1;
                first = yours == 0 ? 0 : yours + nRangeStart;
                last = yours == 0 ? -1 : yours + nRangeEnd;
            }
            LeaderboardEntry_t[] entries = ranked.Where(e => eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends
                ? e.m_steamIDUser == you
                : e.m_nGlobalRank >= first && e.m_nGlobalRank <= last).ToArray();
            SteamAPI.downloads.Add(entries);
            return CallResult<LeaderboardScoresDownloaded_t>.Post(new LeaderboardScoresDownloaded_t()
            {
                m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t() { m_SteamLeaderboardEntries = (ulong)SteamAPI.downloads.Count },
                m_cEntryCount = entries.Length
            });
        }

        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
        {
            LeaderboardEntry_t[] entries = SteamAPI.downloads[(int)hSteamLeaderboardEntries.m_SteamLeaderboardEntries - 1];
            pLeaderboardEntry = index < entries.Length ? entries[index] : new LeaderboardEntry_t();
            return index < entries.Length;
        }
    }
}
