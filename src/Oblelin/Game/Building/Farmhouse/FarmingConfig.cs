/*
 * Scriptable farming config, creatable from the asset menu, that exposes read-only the crop
 * prefab, the crop start scale (0 to 1), the gathering stamina cost and the gathering mastery
 * points (at least 1); its entity setup adds a farming component.
 */
using Oblelin.Engine.Database;
using Oblelin.Game.Production;
using UnityEngine;

namespace Oblelin.Game.Building.Farmhouse
{
    [CreateAssetMenu(fileName = "FarmingConfig", menuName = "Oblelin/Config/FarmingConfig")]
    public class FarmingConfig : ProductionConfig
    {
        [SerializeField]
        private GameObject m_cropsPrefab;
        
        [SerializeField] 
        [Range(0, 1)]
        private float m_cropsStartScale = 0.2f;
        
        [SerializeField]
        private uint m_gatheringStaminaCost;
        [SerializeField]
        [Min(1)]
        private int m_gatheringMasteryPoints;
        public GameObject CropsPrefab => m_cropsPrefab;
        public float CropsStartScale => m_cropsStartScale;
        
        public uint GatheringStaminaCost => m_gatheringStaminaCost;
        
        public int GatheringMasteryPoints => m_gatheringMasteryPoints;
        
        public override void InitializeEntity(Unity.Entities.Entity entity)
        {
            base.InitializeEntity(entity);
            // Added after the base production setup, so farm entities carry both that setup and
            // the farming component.
            EntityManager.AddComponent<FarmingProductionComponent>(entity);
        }
    }
}
