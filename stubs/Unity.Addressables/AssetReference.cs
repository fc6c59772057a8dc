// Stand-in for UnityEngine.AddressableAssets.AssetReference: a serialized asset GUID loaded or instantiated through Addressables.
using System;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

namespace UnityEngine.AddressableAssets
{
    [Serializable]
    public class AssetReference
    {
        [SerializeField]
        protected string m_AssetGUID = string.Empty;

        private AsyncOperationHandle m_Operation;

        public AssetReference()
        {
        }

        public AssetReference(string guid)
        {
            m_AssetGUID = guid;
        }

        public virtual string AssetGUID => m_AssetGUID;

        public virtual object RuntimeKey => m_AssetGUID ?? string.Empty;

        public AsyncOperationHandle OperationHandle => m_Operation;

        public virtual bool IsValid()
        {
            return m_Operation.IsValid();
        }

        /// <summary>
        /// activateOnLoad and priority are ignored here, while Addressables hands them to the scene
        /// load.
        /// </summary>
        public virtual AsyncOperationHandle<SceneInstance> LoadSceneAsync(LoadSceneMode loadMode = LoadSceneMode.Single, bool activateOnLoad = true, int priority = 100)
        {
            if (m_Operation.IsValid())
            {
                Debug.LogError($"Attempting to load AssetReference Scene that has already been loaded. Handle is exposed through getter OperationHandle");
                return default;
            }
            AsyncOperationHandle<SceneInstance> handle = Addressables.LoadSceneAsync(RuntimeKey, loadMode);
            m_Operation = handle;
            return handle;
        }

        public virtual AsyncOperationHandle<SceneInstance> UnLoadScene()
        {
            var op = new AddressableOperation();
            if (!m_Operation.IsValid())
            {
                op.Fail(new InvalidOperationException($"Cannot unload scene {this}: it is not loaded"));
                return new AsyncOperationHandle<SceneInstance>(op);
            }
            object scene = m_Operation.m_Op.Result;
            ReleaseAsset();
            AsyncOperation unload = SceneManager.UnloadSceneAsync(((SceneInstance)scene).Scene);
            if (unload == null)
            {
                op.Succeed(scene);
            }
            else
            {
                unload.Completed += _ => op.Succeed(scene);
            }
            return new AsyncOperationHandle<SceneInstance>(op);
        }

        public virtual AsyncOperationHandle<GameObject> InstantiateAsync(Vector3 position, Quaternion rotation, Transform parent = null)
        {
            return Addressables.InstantiateAsync(RuntimeKey, position, rotation, parent);
        }

        public virtual void ReleaseInstance(GameObject obj)
        {
            Addressables.ReleaseInstance(obj);
        }

        public virtual void ReleaseAsset()
        {
            if (!m_Operation.IsValid())
            {
                Debug.LogWarning($"Cannot release a null or unloaded asset.");
                return;
            }
            m_Operation.m_Op.Release();
            m_Operation = default;
        }

        public override string ToString()
        {
            return "[" + m_AssetGUID + "]";
        }
    }
}
