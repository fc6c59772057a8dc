/*
 * Publishes the position and forward direction of eight walls as global shader vectors for any
 * shader reading them.
 */
using UnityEngine;
using UnityEngine.VFX;

namespace Oblelin.Game.Combat.HyperCube
{
    public class HyperCubePlatformVFXClippingLogic : MonoBehaviour
    {
        [SerializeField] private VisualEffect m_vfx;

        public void Setup(Transform[] boundingWalls)
        {
            // Needs at least eight walls; property names count from 1 while the array counts from
            // 0.
            for (int i = 1; i <= 8; i++)
            {
                Shader.SetGlobalVector("_Edge" + i, boundingWalls[i - 1].position);
                Shader.SetGlobalVector("_EdgeForward" + i, boundingWalls[i - 1].forward);
            }
        }
    }
}
