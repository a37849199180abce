/*
 * Keeps one scene-wide instance that builds the achievement and leaderboard objects in Start, runs
 * the achievement object every frame, and sets a flag on Main when Steam's overlay opens.
 */
using UnityEngine;
using Steamworks;
using SteamworksTopScore;

public class SteamHelper : MonoBehaviour
{
    public static SteamHelper Instance;

    public Achievements achievements;
    public GlobalLeaderboard globalLeaderboard;

    private Callback<GameOverlayActivated_t> m_GameOverlayActivated;

    void Awake()
    {
        // Set in Awake so other scripts can find this object; achievements and globalLeaderboard
        // stay null until this object's Start runs.
        Instance = this;
    }

    void Start()
    {
        achievements = new Achievements();
        globalLeaderboard = new GlobalLeaderboard();
        m_GameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);
    }

    void Update()
    {
        // requests the stats once and stores the ones set during play
        achievements.CustomUpdate();
    }

    private void OnGameOverlayActivated(GameOverlayActivated_t pCallback)
    {
        // the overlay opened: pause the race
        if (pCallback.m_bActive != 0)
        {
            Main.Instance.SetSteamActivatedFlag();
        }
    }
}
