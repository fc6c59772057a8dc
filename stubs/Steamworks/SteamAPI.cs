// Stand-in for Steamworks.SteamAPI: there is no Steam client here, so Init fails.
namespace Steamworks
{
    public static class SteamAPI
    {
        public static bool Init() => false;

        public static void RunCallbacks()
        {
        }
    }
}
