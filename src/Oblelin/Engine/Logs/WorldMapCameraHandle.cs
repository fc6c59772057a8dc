using DG.Tweening;
using Oblelin.Game.WorldMap;
using UnityEngine;

namespace Oblelin.Engine.Logs
{
    /// <summary>
    /// Gives the world map camera controller the orbit of the world map camera; every call goes to
    /// that camera's orbital transposer.
    /// </summary>
    public class WorldMapCameraHandle : MonoBehaviour
    {
        [SerializeField]
        private WorldMapOrbitalTransposer m_transposer;

        public Vector2 CurrentSphericCoordinates => m_transposer.CurrentSphericCoordinates;

        public void SetAngularVelocity(Vector2 angularVelocity)
        {
            m_transposer.SetAngularVelocity(angularVelocity);
        }

        public void SetDistanceOffset(float offset)
        {
            m_transposer.SetDistanceOffset(offset);
        }

        /// <summary>
        /// Tilts the camera about its x axis by the offset, in degrees.
        /// </summary>
        public void SetXAngleOffset(float offset)
        {
            m_transposer.SetAngleOffset(offset);
        }

        public void SetTranslationOffset(Vector3 offset)
        {
            m_transposer.SetTranslationOffset(offset);
        }

        public Tween CenterOn(Vector2 sphericalCoordinate, float speed)
        {
            return m_transposer.CenterOn(sphericalCoordinate, speed);
        }

        public Tween CenterOnByDuration(Vector2 sphericalCoordinate, float duration)
        {
            return m_transposer.CenterOnByDuration(sphericalCoordinate, duration);
        }
    }
}
