/*
 * Inspector-set minimap footprint for a scene object, centred on its transform, along with whether
 * and where an entrance marker is drawn on it; MinimapBuildingEntranceUI reads these values when
 * it rebuilds.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Oblelin.Game.UI
{
    public class MinimapBuildingShapeProvider : MarkerProvider<MinimapBuildingShapeProvider>
    {
        [SerializeField] private Vector2 m_size;
        [SerializeField] private bool m_addEntrance;
        [SerializeField] private Direction m_entranceDirection;
        [SerializeField] private float m_entranceSize;
        /// <summary>
        /// Distance along the entrance edge, measured from the min corner for Bottom and Left and
        /// from the max corner otherwise, after the object's rotation is applied.
        /// </summary>
        [SerializeField] private float m_entranceOffset;

        public Vector2 Size => m_size;
        public bool AddEntrance => m_addEntrance;
        public Direction EntranceDirection => m_entranceDirection;
        public float EntranceSize => m_entranceSize;
        public float EntranceOffset => m_entranceOffset;
    }
}
