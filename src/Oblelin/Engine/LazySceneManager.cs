/*
 * Loads Addressable scenes additively, keeps one load handle per asset GUID, and shows or hides an
 * already loaded scene by toggling its root objects. Each scene's state holds its handle and the
 * task of its latest show or hide step; later calls are chained onto that task so the steps run in
 * call order. Load shows the scene, Prepare loads it with its roots deactivated, and Hide
 * deactivates it and then calls the optional callback.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;


namespace Oblelin.Engine
{
    public class LazySceneManager : Singleton<LazySceneManager>
    {
        private Dictionary<string, SceneState> m_loaded = new Dictionary<string, SceneState>();
        
        private class SceneState
        {
            public AsyncOperationHandle<SceneInstance> Operation;
            public Task CurrentProcess;

            /// <summary>
            /// True while the latest step is still running; a null task counts as idle.
            /// </summary>
            public bool IsBusy =>
                CurrentProcess != null && !CurrentProcess.IsCanceled && !CurrentProcess.IsFaulted &&
                !CurrentProcess.IsCompleted;
        }

        public Task Load(AssetReference sceneReference)
        {
            if (sceneReference == null)
            {
                Debug.LogException(new System.NullReferenceException("sceneReference is null"));
                return Task.CompletedTask;
            }

            // Keyed by AssetGUID, so a later call for the same scene reuses the handle instead of
            // loading again.
            if (!m_loaded.TryGetValue(sceneReference.AssetGUID, out var state))
            {
                state = new SceneState();
                // The first load leaves the scene's roots active, since activateOnLoad is true and
                // nothing deactivates them.
                state.Operation = sceneReference.LoadSceneAsync(LoadSceneMode.Additive, activateOnLoad: true, priority: 100);
                state.CurrentProcess = WaitForSceneLoad(state.Operation);
                m_loaded.Add(sceneReference.AssetGUID, state);
            }
            else
            {
                // Already tracked: reactivate the roots after any pending step, reading Result
                // only once that step completes.
                state.CurrentProcess = state.CurrentProcess.UnityContinueWith(() => SetActive(state.Operation.Result.Scene, true));
            }

            return state.CurrentProcess;
        }

        private async Task WaitForSceneLoad(AsyncOperationHandle handle)
        {
            await TaskUtils.WaitUntil(() => handle.IsDone);
        }

        public Task Prepare(AssetReference sceneReference)
        {
            if (sceneReference == null)
            {
                Debug.LogException(new System.NullReferenceException("sceneReference is null"));
                return Task.CompletedTask;
            }

            if (!m_loaded.TryGetValue(sceneReference.AssetGUID, out var state))
            {
                state = new SceneState();
                // Same load as in Load, but WaitForOperationComplete deactivates the roots once it
                // finishes, leaving the scene loaded but hidden.
                state.Operation = sceneReference.LoadSceneAsync(LoadSceneMode.Additive, true, 100);
                state.CurrentProcess = WaitForOperationComplete(state.Operation);
                m_loaded.Add(sceneReference.AssetGUID, state);
                return state.CurrentProcess;
            }

            // For a tracked scene the hide step is chained, but a completed task is returned, so
            // callers do not wait for it.
            state.CurrentProcess = state.CurrentProcess.UnityContinueWith(() => SetActive(state.Operation.Result.Scene, false));
            return Task.CompletedTask;
        }

        private async Task WaitForOperationComplete(AsyncOperationHandle<SceneInstance> operation)
        {
            // Polls once per Task.Yield until Addressables reports the load done.
            while (!operation.IsDone)
            {
                await Task.Yield();
            }

            SetActive(operation.Result.Scene, false);
        }

        private void SetActive(Scene scene, bool value)
        {
            // Toggles only root objects; children keep their own active flags but follow their
            // root's activeInHierarchy.
            var rootObjects = scene.GetRootGameObjects();
            foreach (var rootObj in rootObjects)
            {
                rootObj.SetActive(value);
            }
        }

        public void Hide(AssetReference sceneReference, System.Action onDisable = null)
        {
            // Untracked scenes are ignored and onDisable is not called.
            if (m_loaded.TryGetValue(sceneReference.AssetGUID, out var state))
            {
                state.CurrentProcess = state.CurrentProcess.UnityContinueWith(() =>
                {
                    SetActive(state.Operation.Result.Scene, false);
                    onDisable?.Invoke();
                });
            }
        }
    }
}
