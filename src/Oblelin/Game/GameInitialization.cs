/*
 * Drives one-time asynchronous game startup and the matching teardown on quit. Initialize creates
 * the registered singletons, prepares restart handling, loads the configuration scene additively,
 * registers the zone systems and forces the save manager into existence. Four flags shared with
 * the quit hook make each phase run once: quitting is refused until ReleaseResources has destroyed
 * the singletons, after which OnReleaseResources frees the scene asset and closes the app again.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Engine.GeneralECS;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.App;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.SaveLoad;
using Oblelin.Game.UI;
using Oblelin.Game.ZoneManagement;
using UnityEngine;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using System.Threading.Tasks;
using System;

namespace Oblelin.Game
{
    public class GameInitialization : Singleton<GameInitialization>
    {
        private bool m_initializationStart;
        private bool m_initializationFinish;

        private bool m_releaseResourcesStart;
        private bool m_releaseResourcesFinish;

        public bool IsInitialized => m_initializationFinish;

        [RuntimeInitializeOnLoadMethod]
        private static void Setup()
        {
            // Runs when the game loads and resets every flag, so a new play session starts with
            // neither initialization nor release begun.
            GameInitialization instance = GameInitialization.Instance; //Ensure Setup
            instance.m_initializationStart = false;
            instance.m_initializationFinish = false;
            instance.m_releaseResourcesStart = false;
            instance.m_releaseResourcesFinish = false;
        }

        /// <summary>
        /// Continuation after ReleaseResources: frees the configuration scene asset, then closes
        /// the application again; by now m_releaseResourcesFinish is true, so the quit hook lets
        /// this quit through.
        /// </summary>
        private static void OnReleaseResources()
        {
            SingletonScriptableObject<GameConfiguration>.Instance.ConfigScene.ReleaseAsset();
            AppHelper.CloseApplication();
        }

        public async Task Initialize()
        {
            // A second call returns at once, without waiting for the first call to finish; use
            // IsInitialized to know when it is done.
            if (m_initializationStart)
            {
                return;
            }
            m_initializationStart = true;

            InitializationManager.Instance.CreateInstances();

            //Restart
            await RestartGameHelper.Init();

            //Scene
            AsyncOperationHandle<SceneInstance> baseGameSceneHandle =  SingletonScriptableObject<GameConfiguration>.Instance.ConfigScene.LoadSceneAsync(UnityEngine.SceneManagement.LoadSceneMode.Additive);
            // Hooked before the scene load is awaited, so a quit during loading also starts the
            // release. Returning false cancels the quit: the first request starts the release,
            // requests while it runs are refused, and once it has finished the quit is allowed.
            Application.wantsToQuit += () => //Don't know why application may quit before ReleaseResources is finished
            {
                if (!m_releaseResourcesStart && !m_releaseResourcesFinish)
                {
                    ReleaseResources()
                        .UnityContinueWith(OnReleaseResources);
                }
                return m_releaseResourcesFinish;
            };

            await baseGameSceneHandle.Task;

            //Zone systems
            ZoneManager.Instance.RegisterSystem<UIClearZoneSystem>(-1);
            ZoneManager.Instance.RegisterSystem<SceneLoadingSystem>(0);
            ZoneManager.Instance.RegisterSystem<SpawnEntityZoneSystem>(1);
            ZoneManager.Instance.RegisterSystem<PlayerSpawnSystem>(2);
            ZoneManager.Instance.RegisterSystem<ZoneObjectsLoadAwaitSystem>(3);
            ZoneManager.Instance.RegisterSystem<ZoneReadySystem>(4);
            ZoneManager.Instance.RegisterSystem<MissionZoneSystem>(5);
            ZoneManager.Instance.RegisterSystem<ZoneDataSystem>(6);
            ZoneManager.Instance.RegisterSystem<WaitingForPlayerSystem>(7);

            //*****************************************    CORE    *****************************************//
            _ = SaveManager.Instance;

            m_initializationFinish = true;
        }

        private async Task ReleaseResources()
        {
            m_releaseResourcesStart = true;

            // Failures are only logged, so the finish flag is still set and the application can
            // still quit.
            try
            {
                await InitializationManager.Instance.DestroyInstances();
                await RestartGameHelper.Clear();
            }
            catch(System.Exception e)
            {
                Debug.LogException(e);
            }

            m_releaseResourcesStart = false;
            m_releaseResourcesFinish = true;
        }
    }
}
