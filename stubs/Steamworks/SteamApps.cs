// Stand-in for Steamworks.SteamApps: with no Steam client there is no language to report.
namespace Steamworks
{
    public static class SteamApps
    {
        public static string GetAvailableGameLanguages() => string.Empty;

        public static string GetCurrentGameLanguage() => string.Empty;
    }
}
