// Stand-in for UnityEngine.AddressableAssets.Addressables: loads by key from a registry of the data that ships with the game; a missing
// key gives a failed handle. A scene loads through SceneManager, with the root objects its shipped data lists.
using System;
using System.Collections.Generic;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        private static readonly Dictionary<string, Object> s_Registry = new Dictionary<string, Object>();
        private static readonly Dictionary<KeyValuePair<string, Type>, AddressableOperation> s_Loads = new Dictionary<KeyValuePair<string, Type>, AddressableOperation>();
        private static readonly Dictionary<GameObject, AddressableOperation> s_Instances = new Dictionary<GameObject, AddressableOperation>();

        internal static void Register(string key, Object asset)
        {
            s_Registry[key] = asset;
        }

        private static string KeyOf(object key)
        {
            return key is AssetReference reference ? reference.RuntimeKey?.ToString() : key?.ToString();
        }

        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
        {
            string keyString = KeyOf(key);
            var loadKey = new KeyValuePair<string, Type>(keyString ?? string.Empty, typeof(TObject));
            if (s_Loads.TryGetValue(loadKey, out AddressableOperation existing) && !existing.IsReleased)
            {
                existing.ReferenceCount++;
                return new AsyncOperationHandle<TObject>(existing);
            }
            // The operation completes before this method returns. A bundle load in Addressables
            // finishes later, so reading Result right away works here but not there.
            var op = new AddressableOperation();
            if (keyString != null && s_Registry.TryGetValue(keyString, out Object asset) && asset is TObject)
            {
                s_Loads[loadKey] = op;
                op.OnRelease = () => s_Loads.Remove(loadKey);
                op.Succeed(asset);
            }
            else
            {
                op.Fail(new KeyNotFoundException($"No asset of type {typeof(TObject).Name} for Addressables key '{keyString}'"));
            }
            return new AsyncOperationHandle<TObject>(op);
        }

        public static void Release<TObject>(AsyncOperationHandle<TObject> handle)
        {
            if (!handle.IsValid())
            {
                Debug.LogError("Addressables.Release was called on an invalid operation handle");
                return;
            }
            handle.m_Op.Release();
        }

        internal static AsyncOperationHandle<GameObject> InstantiateAsync(object key, Vector3 position, Quaternion rotation, Transform parent)
        {
            AsyncOperationHandle<GameObject> load = LoadAssetAsync<GameObject>(key);
            var op = new AddressableOperation();
            if (load.Status == AsyncOperationStatus.Succeeded)
            {
                GameObject instance = Object.Instantiate(load.Result, position, rotation, parent);
                s_Instances[instance] = op;
                op.OnRelease = () =>
                {
                    s_Instances.Remove(instance);
                    Object.Destroy(instance);
                    Release(load);
                };
                op.Succeed(instance);
            }
            else
            {
                op.Fail(load.OperationException);
            }
            return new AsyncOperationHandle<GameObject>(op);
        }

        internal static bool ReleaseInstance(GameObject instance)
        {
            if (instance is null || !s_Instances.TryGetValue(instance, out AddressableOperation op))
            {
                return false;
            }
            op.Release();
            return true;
        }

        internal static AsyncOperationHandle<SceneInstance> LoadSceneAsync(object key, LoadSceneMode loadMode)
        {
            string keyString = KeyOf(key);
            var op = new AddressableOperation();
            if (string.IsNullOrEmpty(keyString))
            {
                op.Fail(new KeyNotFoundException("Addressables scene load without a key"));
                return new AsyncOperationHandle<SceneInstance>(op);
            }
            Scene scene = default;
            UnityEngine.Events.UnityAction<Scene, LoadSceneMode> onLoaded = (loaded, mode) => scene = loaded;
            SceneManager.sceneLoaded += onLoaded;
            SceneManager.LoadSceneAsync(keyString, loadMode);
            SceneManager.sceneLoaded -= onLoaded;
            op.OnRelease = () => SceneManager.UnloadSceneAsync(scene);
            op.Succeed(new SceneInstance(scene));
            return new AsyncOperationHandle<SceneInstance>(op);
        }
    }
}
