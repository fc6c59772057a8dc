using System.Threading.Tasks;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Oblelin.Engine.Assets
{
    /// <summary>
    /// An asset ref that is assumed to reference a prefab.
    /// </summary>
    /// <typeparam name="TObject">The component that is assumed to be located on the object.</typeparam>
    [System.Serializable]
    public class PrefabAssetRef<TObject> : AssetRef<GameObject>
        where TObject : Component
    {

        // The loaded prefab.
        private TObject m_prefab;


        /// <summary>
        /// Load the asset async and load the TComponent asset.
        /// </summary>
        public new async Task<TObject> LoadAsync(System.Threading.CancellationToken token = default)
        {
            // Caches the component so Prefab returns it later; stays null until this completes,
            // and GetComponent gives null if the prefab lacks TObject.
            m_prefab = (await base.LoadAsync(token)).GetComponent<TObject>();
            // Returns the same reference stored in m_prefab, so callers and Prefab agree.
            return m_prefab;
        }

        /// <summary>
        /// The component.
        /// </summary>
        public TObject Prefab => m_prefab;


        /// <summary>
        /// Instantiate the prefab.
        /// </summary>
        /// <param name="position"> The position to use (default = prefab position)</param>
        /// <param name="rotation"> The rotation to use (default = prefab rotation)</param>
        /// <param name="parent"> The parent to use (default = null)</param>
        /// <returns>A new instance of the prefab.</returns>
        public new TObject Instantiate(Vector3? position = null, Quaternion? rotation = null, Transform parent = null)
        {
            // Hides the base method with new, so a call through an AssetRef<GameObject> reference
            // still returns the GameObject, not the component.
            return base.Instantiate(position, rotation, parent).GetComponent<TObject>();
        }

        /// <summary>
        /// Instantiate the prefab.
        /// </summary>
        /// <param name="position"> The position to use (default = prefab position)</param>
        /// <param name="rotation"> The rotation to use (default = prefab rotation)</param>
        /// <param name="parent"> The parent to use (default = null)</param>
        /// <returns>A new instance of the prefab.</returns>
        public new async Task<TObject> InstantiateAsync(Vector3? position = null, Quaternion? rotation = null, Transform parent = null, System.Threading.CancellationToken token = default)
        {
            // The component lookup runs on the new instance, so each call yields that instance's
            // own TObject.
            return (await base.InstantiateAsync(position, rotation, parent, token)).GetComponent<TObject>();
        }
    }
}
