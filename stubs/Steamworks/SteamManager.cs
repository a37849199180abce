// Stand-in for the SteamManager script that comes with Steamworks.NET: it starts Steam
// when the scene wakes, runs Steam's callbacks every frame and shuts Steam down at the end.
using UnityEngine;
using Steamworks;

public class SteamManager : MonoBehaviour
{
    public static bool Initialized { get; private set; }

    void Awake()
    {
        Initialized = SteamAPI.Init();
    }

    void Update()
    {
        if (Initialized)
            SteamAPI.RunCallbacks();
    }

    void OnDestroy()
    {
        if (Initialized)
            SteamAPI.Shutdown();
        Initialized = false;
    }
}
