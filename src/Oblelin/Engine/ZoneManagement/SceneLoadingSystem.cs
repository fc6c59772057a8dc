/*
 * Loads a zone's StaticSceneComponent scenes through Addressables when the zone loads, and unloads
 * them when it unloads. The scenes are loaded or unloaded concurrently and awaited together. Sets
 * of AssetReferences let it skip a scene that is already loaded or unload only scenes it has
 * loaded. The loaded set is also used to release every scene asset when the application asks to
 * quit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

namespace Oblelin.Engine.ZoneManagement
{
    public class SceneLoadingSystem : ZoneSystem
    {
        /// <summary>
        /// FinishLoadingScene adds to this set and FinishUnloadingScene removes from it; LoadScene
        /// skips scenes in the set and UnloadScene skips scenes not in it.
        /// </summary>
        private HashSet<AssetReference> m_loadedScene = new HashSet<AssetReference>();
        
        private HashSet<AssetReference> m_loadingScene = new HashSet<AssetReference>();
        
        private HashSet<AssetReference> m_unloadingScene = new HashSet<AssetReference>();
        
        public override async Task OnLoad(Zone zone, ZoneLoadingParameters parameters)
        {
            bool hasParam = parameters.TryGet(out SceneLoadingParameters loadParam);

            // The main reason for this is to stop playing videos from stopping and then starting abruptly.
            await TaskUtils.WaitForSeconds(0.5f);
            
            if (zone.TryGetComponents(out IReadOnlyList<StaticSceneComponent> scenes))
            {
                // Checked after the half-second wait, so a skipped load still takes that delay.
                if (hasParam && loadParam.SkipSceneLoad)
                {
                    return;
                }

                // Single mode applies only to the first scene: with three scenes and Single, the
                // modes are Single, Additive and Additive, so the first replaces open scenes and
                // the rest stack on it. Without parameters, every scene is Additive.
                var singleMode = hasParam && loadParam.Mode == LoadSceneMode.Single;

                var tasks = new Task[scenes.Count];
                for (int i = 0; i < scenes.Count; i++)
                {
                    tasks[i] = LoadScene(scenes[i], i == 0 && singleMode ? LoadSceneMode.Single : LoadSceneMode.Additive);
                }
                
                await Task.WhenAll(tasks);
            }
        }

        private async Task LoadScene(StaticSceneComponent component, LoadSceneMode mode)
        {
            if (m_loadedScene.Contains(component.Scene))
            {
                Debug.LogWarning($"Attempt to load scene {component.Scene} but scene is already loaded.");
                return;
            }

            if (m_loadingScene.Contains(component.Scene))
            {
                Debug.LogWarning($"Attempt to load scene {component.Scene} but scene is currently being loaded.");
                return;
            }

            // Waits out any operation still pending on this reference before a new one starts on
            // it.
            await TaskUtils.WaitUntil(() => !component.Scene.OperationHandle.IsValid() || component.Scene.OperationHandle.IsDone);
            
            // Activates on load, with priority 100.
            var handler = component.Scene.LoadSceneAsync(mode, true, 100);

            await Task.Delay(1);
            
            await handler.Task;
            
            // Activate is used only on success; a failed load is logged and nothing is made
            // active.
            OnSceneLoaded(handler, component.Activate);

            FinishLoadingScene(component);
            
            await Task.Delay(1);
        }

        private void OnSceneLoaded(AsyncOperationHandle<SceneInstance> scene, bool activateScene)
        {
            switch (scene.Status)
            {
                // Statuses other than Succeeded and Failed fall through and do nothing.
                case AsyncOperationStatus.Succeeded:
                    if (activateScene)
                    {
                        SceneManager.SetActiveScene(scene.Result.Scene);
                    }
                    break;
                case AsyncOperationStatus.Failed:
                    Debug.LogException(scene.OperationException);
                    break;
            }
        }

        private void FinishLoadingScene(StaticSceneComponent sceneComponent)
        {
            m_loadingScene.Remove(sceneComponent.Scene);
            m_loadedScene.Add(sceneComponent.Scene);
        }
        
        public override async Task OnUnload(Zone zone, ZoneLoadingParameters parameters)
        {
            // The main reason for this is to stop playing videos from stopping and then starting abruptly.
            await Task.Delay(25);
            
            if (zone.TryGetComponents<StaticSceneComponent>(out IReadOnlyList<StaticSceneComponent> scenes))
            {
                // All unloads start at once and are awaited together.
                await Task.WhenAll(scenes.Select(c => UnloadScene(c)));
            }
        }

        private async Task UnloadScene(StaticSceneComponent component)
        {
            if (m_unloadingScene.Contains(component.Scene))
            {
                Debug.LogWarning($"Attempt to unload scene {component.Scene} but scene is currently being unloaded.");
                return;
            }
            
            if (!m_loadedScene.Contains(component.Scene))
            {
                Debug.LogWarning($"Attempt to unload scene {component.Scene} but scene is not loaded.");
                return;
            }
            
            // The sets change only after the unload completes.
            await component.Scene.UnLoadScene().Task;
            
            FinishUnloadingScene(component);
        }

        private void FinishUnloadingScene(StaticSceneComponent component)
        {
            m_unloadingScene.Remove(component.Scene);
            m_loadedScene.Remove(component.Scene);
        }
        
        public override bool OnApplicationWantsToQuit()
        {
            foreach (var scene in m_loadedScene)
            {
                scene.ReleaseAsset();
            }
            // Always returns true, so scenes never hold up quitting; ZoneManager combines this
            // answer with those of the other systems.
            return true;
        }
    }
}
