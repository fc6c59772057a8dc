/*
 * Fits the lightning effect to the ray's current distance by setting its length and an
 * axis-aligned bounds box that runs down local negative Y from the origin. Example: distance 10
 * gives size (2, 10, 2) and center (0, -5, 0).
 */
using Oblelin.Game.Combat;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class DroneAnomalyRayModel : CreatureRayModel
    {
        /// <summary>
        /// Width and depth of the bounds box, which do not change with distance.
        /// </summary>
        private const float RAY_BOUNDS_SIZE = 2f;

        private static readonly int BOUNDS_CENTER_ID = Shader.PropertyToID("AABox_center");
        private static readonly int BOUNDS_SIZE_ID   = Shader.PropertyToID("AABox_size");
        private static readonly int LENGTH_ID        = Shader.PropertyToID("LightningLength");

        protected override void SetDistance(float distance)
        {
            m_visualEffect.SetFloat(  LENGTH_ID,        distance);
            m_visualEffect.SetVector3(BOUNDS_SIZE_ID,   new Vector3(RAY_BOUNDS_SIZE, distance, RAY_BOUNDS_SIZE));
            m_visualEffect.SetVector3(BOUNDS_CENTER_ID, new Vector3(0,            -distance * 0.5f, 0));
        }
    }
}
