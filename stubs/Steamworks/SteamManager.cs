// Stand-in for the Steamworks.NET SteamManager component: it starts the Steam API on Awake, which fails
// with no Steam client, so Initialized stays false.
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    private static bool m_Initialized;

    public static bool Initialized => m_Initialized;

    private void Awake()
    {
        m_Initialized = SteamAPI.Init();
    }
}
