// The host's part of the start, as Unity's player does it: the boot scene's object carrying GameStartup, then the player loop.
using System.Reflection;
using Oblelin.Engine.UI;
using Oblelin.Game;
using UnityEngine;

int frames = args.Length > 0 ? int.Parse(args[0]) : 600;
PlayerHost.Start(() =>
{
    UIWidget splashScreen = PlayerHost.NewPrefab("SplashScreen").AddComponent<UIWidget>();
    var boot = new GameObject("GameStartup");
    boot.SetActive(false);
    GameStartup startup = boot.AddComponent<GameStartup>();
    typeof(GameStartup).GetField("m_splashScreen", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(startup, splashScreen);
    boot.SetActive(true);
});
PlayerHost.RunFrames(frames, 1f / 60f);
string screen = UIManager.Instance == null ? "no UIManager" : UIManager.Instance.CurrentScreen?.GetType().Name ?? "none";
System.Console.WriteLine($"After {frames} frames the game is {(GameInitialization.Instance.IsInitialized ? "" : "not ")}initialized; screen: {screen}.");
// The game may hold quitting back until it has released its resources, which takes frames and some real time.
var clock = System.Diagnostics.Stopwatch.StartNew();
if (!PlayerHost.Quit())
{
    while (PlayerHost.IsRunning && clock.Elapsed.TotalSeconds < 30)
    {
        PlayerHost.RunFrames(1, 1f / 60f);
    }
}
System.Console.WriteLine($"Ran {frames} frames; the player {(PlayerHost.IsRunning ? "is still running" : "has quit")}.");
