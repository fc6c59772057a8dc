/*
 * Point of interest that carries an Addressables asset reference to a scene, exposed read-only.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Oblelin.Game.WorldMap
{
    [CreateAssetMenu(menuName = "Oblelin/World Map/Scene Point of Interest")]
    public class ScenePoI : PointOfInterestConfig
    {
        [SerializeField]
        private AssetReference m_scene;

        public AssetReference Scene => m_scene;
    }
}
