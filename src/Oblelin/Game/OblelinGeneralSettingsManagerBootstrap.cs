/*
 * Subscribes before the splash screen to the game-started event, then runs Setup on the general
 * settings manager's singleton when that event fires.
 */
using UnityEngine;
using Oblelin.Engine;
using Oblelin.Engine.Events;

namespace Oblelin.Game
{
    public class OblelinGeneralSettingsManagerBootstrap
    {
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSplashScreen)]
        private static void Setup()
        {
            EventBus.AddListener(GameStartupEvents.GAME_STARTED, OnGameStarted);
        }

        private static void OnGameStarted()
        {
            Singleton<OblelinGeneralSettingsManager>.Instance.Setup();
        }
    }
}
