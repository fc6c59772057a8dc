/*
 * Builds up and tears down a game session. Init creates the ECS world, runs each registered
 * singleton factory, then starts the initialization manager. Clear works in roughly the reverse
 * order: it announces the clear, unloads the zone, stops and clears initialization, destroys
 * singletons, and empties ECS.
 */
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.ZoneManagement;
using UnityEngine;

namespace Oblelin.Game.SaveLoad
{
    public static class RestartGameHelper
    {
        public static async Task Init()
        {
            ECS.CreateWorld("Default World");
            
            foreach (System.Func<object> create in GameSingletons.CreateMethods)
            {
                create();
            }

            await Singleton<InitializationManager>.Instance.StartAsync();
        }
        
        public static async Task Clear()
        {
            // A listener that throws is only logged, so the rest of the teardown still runs.
            try
            {
                EventBus.Dispatch(GameEvents.CLEAR_GAME);
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
            // Exceptions from unloading are caught and logged by UnityDebugCatch rather than
            // ending Clear here.
            await Singleton<ZoneManager>.Instance.UnloadZone().UnityDebugCatch<System.Exception>();
            
            await Singleton<InitializationManager>.Instance.StopAsync();
            Singleton<InitializationManager>.Instance.Clear();
            
            foreach (System.Action destroy in GameSingletons.DestroyMethods)
            {
                destroy();
            }
            
            ECS.Clear();
            // The live stream's chat state outlives scenes: a game left mid-mission must not hand its played pools on.
            Oblelin.Game.LiveStream.LiveStreamChatData.Destroy();
        }
    }
}
