using System;
using UnityEngine;

namespace Oblelin.Engine.Assets
{
    /// <summary>
    /// Attaches to the GameObject that instantiated from Addressable and 
    /// release the asset when object is destroyed
    /// </summary>
    public class AssetLifetimeGuard : MonoBehaviour
    {
        public IDisposable Scope { get; set; }

        /// <summary>
        /// Scope is set by AddGuard. A guard added any other way, with no Scope, throws here.
        /// </summary>
        private void OnDestroy()
        {
            Scope.Dispose();
        }
    }
}
