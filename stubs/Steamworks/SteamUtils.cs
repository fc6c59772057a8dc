// Stand-in for Steamworks.SteamUtils: with no Steam client there is no UI language to report.
namespace Steamworks
{
    public static class SteamUtils
    {
        public static string GetSteamUILanguage() => string.Empty;
    }
}
