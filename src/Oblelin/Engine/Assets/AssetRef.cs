using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using Object = UnityEngine.Object;

namespace Oblelin.Engine.Assets
{
    /// <summary>
    /// Reference-counted loader for an addressable, keyed by m_key. The shared count lives in
    /// HandleMap&lt;TObject&gt; per key and type.
    /// </summary>
    [Serializable]
    public class AssetRef<TObject> : IAssetRef where TObject : UnityEngine.Object
    {
        [SerializeField]
        private string m_key;

        [NonSerialized]
        private TObject m_prefab;

        /// <summary>
        /// This string can be copied from the addressable window
        /// </summary>
        public string Key
        {
            get => m_key;
            set => m_key = value;
        }
        /// <summary>
        /// Fist, you need to acquire the asset by calling LoadAsync() or call LoadWithScopeAsync() instead.
        /// </summary>
        public TObject Prefab => m_prefab;

        /// <summary>
        /// Loads an asset by calling the Addressables.LoadAsync()
        /// The dependence isn't released until you manually call Release()
        /// Manual release calls the Addressables.Release() only when the asset is no longer using.
        /// </summary>
        public async Task<TObject> LoadAsync(CancellationToken token = default)
        {
            // The load count goes up once, inside LoadImplAsync.
            var (prefab, handleInfo) = await LoadImplAsync(token);
            
            // API USER MUST RELEASE ASSET REF
            return prefab;
        }

        /// <summary>
        /// Loads an asset by calling the Addressables.LoadAsync()
        /// The dependence of the loaded asset automatically releases when the parent scope is ended 
        /// or you can still release it manually using the Release() method.
        /// Manual release calls the Addressrables.Release() only when the asset is no longer using.
        /// </summary>
        public async Task<(AssetScope, TObject)> LoadWithScopeAsync(CancellationToken token = default)
        {
            var (prefab, handleInfo) = await LoadImplAsync(token);
            
            return (new AssetScope(this), prefab);
        }

        private async Task<(TObject, HandleInfo<TObject>)> LoadImplAsync(CancellationToken token)
        {
            AsyncOperationHandle<TObject> handle;
            HandleInfo<TObject> handleInfo;

            TObject result;
            
            // A key seen before reuses its handle info, and reloads only if the old handle was
            // released.
            if (HandleMap<TObject>.TryGetValue(m_key, out handleInfo))
            {
                handle = handleInfo.Handle;

                if (!handle.IsValid())
                {
                    handleInfo.Handle = Addressables.LoadAssetAsync<TObject>(m_key);
                    handle = handleInfo.Handle;
                }
                
                // On this path LoadImplAsync adds one to the load count itself. The first-load
                // path starts the count at 1 instead.
                result = await handle.Task;
                
                handleInfo.LoadCount++;
            }
            else
            {
                handle = Addressables.LoadAssetAsync<TObject>(m_key);
                if (!handle.IsValid())
                {
                    throw new InvalidOperationException("Invalid handle " + m_key);
                }

                handleInfo = new HandleInfo<TObject>()
                {
                    Handle = handle,
                    LoadCount = 1,
                    InstanceCount = 0
                };
                
                HandleMap<TObject>.Add(m_key, handleInfo);
                
                // Polls for completion on a thread-pool task. Cancelling throws, but the handle
                // stays registered in the map.
                await Task.Run(async () =>
                {
                    await TaskUtils.WaitUntil(() => handle.IsDone, token);
                }, token);
                
                result = handle.Result;
            }

            // Throws after a completed load as well, and the counts already taken stay
            // incremented.
            token.ThrowIfCancellationRequested();
            
            // set reference for future access
            m_prefab = result;
            return (result, handleInfo);
        }
        
        /// <summary>
        /// Release the asset that being kept in memory and call the Addressables.Release method
        /// </summary>
        public void Release()
        {
            if (!HandleMap<TObject>.TryGetValue(m_key, out var handleInfo))
            {
                Debug.LogWarning($"Resource was not released");
                return;
            }

            // Each release first uses up one instance; the load count drops only when no instances
            // remain. Counts never go below zero.
            var instanceCount = --handleInfo.InstanceCount;
            if (instanceCount > 0)
            {
                return;
            }
            
            var loadCount = --handleInfo.LoadCount;
            if (loadCount > 0)
            {
                return;
            }

            m_prefab = null;
            
            // Checked after both counts reach zero, so releasing twice logs here instead of
            // calling Addressables.Release a second time.
            if (!handleInfo.Handle.IsValid())
            {
                Debug.LogError("Resource '" + m_key + "' wasn't loaded or already unloaded");
                return;
            }

            Addressables.Release(handleInfo.Handle);
        }
        
        /// <summary>
        /// Allows instantiate an asset if the asset has one of the following type:
        /// GameObject, Component
        /// </summary>
        /// <param name="position">Spawned object position in the world</param>
        /// <param name="rotation">Spawned object rotation quaternion</param>
        /// <param name="parent">Parent, can be null</param>
        /// <exception cref="InvalidOperationException">Throws when asset can't be instantiate</exception>
        public TObject Instantiate(
            Vector3?    position = null,
            Quaternion? rotation = null,
            Transform   parent   = null)
        {
            // Only component and GameObject types can be instantiated.
            if (!TypeInfo<TObject>.IsUnityComponent && !TypeInfo<TObject>.IsGameObject)
            {
                throw new InvalidOperationException($"Type '{typeof(TObject).Name}' is not spawnable");
            }
            
            if (position == null)
            {
                position = Vector3.zero;
            }
            if (rotation == null)
            {
                rotation = Quaternion.identity;
            }
            
            // The key must already be loaded. Get throws KeyNotFoundException when it is missing.
            var asset = HandleMap<TObject>.Get(m_key).Handle.Result;

            TObject instance;
            if (parent != null)
            {
                instance = UnityEngine.Object.Instantiate(asset, position.Value, rotation.Value, parent);
            }
            else
            {
                instance = UnityEngine.Object.Instantiate(asset, position.Value, rotation.Value);
            }

            GameObject go;
        
            if (TypeInfo<TObject>.IsUnityComponent)
            {
                go = (instance as Component).gameObject;
            }
            else if (TypeInfo<TObject>.IsGameObject)
            {
                go = instance as GameObject;
            }
            else
            {
                throw new NotSupportedException($"Do you need to spawn '{typeof(TObject).Name}'?");
            }
            
            AddGuard(go);
            
            return instance;
        }
        
        /// <summary>
        /// Allows instantiate an asset async if the asset has one of the following type:
        /// GameObject, Component
        /// </summary>
        /// <param name="position">Spawned object position in the world</param>
        /// <param name="rotation">Spawned object rotation quaternion</param>
        /// <param name="parent">Parent, can be null</param>
        /// <param name="token">Token to cancel the load process</param>
        /// <exception cref="InvalidOperationException">Throws when asset can't be instantiate</exception>
        public async Task<TObject> InstantiateAsync(
            Vector3?          position     = null,
            Quaternion?       rotation     = null,
            Transform         parent       = null,
            CancellationToken token        = default)
        {
            if (!TypeInfo<TObject>.IsUnityComponent && !TypeInfo<TObject>.IsGameObject)
            {
                throw new InvalidOperationException($"Type '{typeof(TObject).Name}' is not spawnable");
            }
            
            if (position == null)
            {
                position = Vector3.zero;
            }
            if (rotation == null)
            {
                rotation = Quaternion.identity;
            }

            TObject asset;

            // A failed or cancelled load is balanced by one Release, then the exception is
            // rethrown.
            try
            {
                (asset, _) = await LoadImplAsync(token);
            }
            catch
            {
                Release();
                throw;
            }
            
            TObject instance;
            if (parent != null)
            {
                instance = UnityEngine.Object.Instantiate(asset, position.Value, rotation.Value, parent);
            }
            else
            {
                instance = UnityEngine.Object.Instantiate(asset, position.Value, rotation.Value);
            }
            
            GameObject go;
        
            if (TypeInfo<TObject>.IsUnityComponent)
            {
                go = (instance as Component).gameObject;
            }
            else if (TypeInfo<TObject>.IsGameObject)
            {
                go = instance as GameObject;
            }
            else
            {
                throw new NotSupportedException($"Do you need to spawn '{typeof(TObject).Name}'?");
            }
            
            AddGuard(go);
            
            return instance;
        }
        
        /// <summary>
        /// Adds one instance to the count, and attaches a hidden guard that releases that instance
        /// when the GameObject is destroyed.
        /// </summary>
        private void AddGuard(GameObject go)
        {
            var handle = HandleMap<TObject>.Get(m_key);
            handle.InstanceCount++;
            
            var lifetimeGuard = go.AddComponent<AssetLifetimeGuard>();
            // HideAndDontSave keeps the guard out of the inspector and out of saved scenes.
            lifetimeGuard.hideFlags = HideFlags.HideAndDontSave;
            lifetimeGuard.Scope = new AssetScope(this);
        }
    }

    /// <summary>
    /// Releases its asset ref once on Dispose. A default-constructed scope does nothing.
    /// </summary>
    public struct AssetScope : IDisposable
    {
        private readonly IAssetRef m_assetRef;
        
        internal AssetScope(IAssetRef assetRef)
        {
            m_assetRef = assetRef;
        }
        
        public void Dispose()
        {
            m_assetRef?.Release();
        }
    }
}
