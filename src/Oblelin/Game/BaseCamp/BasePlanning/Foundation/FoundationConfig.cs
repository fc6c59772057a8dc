/*
 * Editor-created asset describing one buildable foundation kind: its visuals and prefab, which
 * foundation and terrain type it belongs to, and the share of resources returned. It also carries
 * descriptive and build data, whether it appears in UI, and what must be unlocked before it can be
 * used. Values are set only in serialized asset data and read through getter-only properties.
 */
using Oblelin.Engine.Database;
using Oblelin.Engine;
using Oblelin.Game.Research.UnlockRequirement;
using UnityEngine;
using UnityEngine.Serialization;

namespace Oblelin.Game.BaseCamp.BasePlanning.Foundation
{
    [CreateAssetMenu(fileName = "FoundationConfig", menuName = "Oblelin/Config/Foundation")]
    public class FoundationConfig : DatabaseObject, IBuildableObjectInfo
    {
        [SerializeField] private Sprite m_icon;
        /// <summary>
        /// FormerlySerializedAs lets assets saved under the old field name m_type still load into
        /// m_foundationType.
        /// </summary>
        [FormerlySerializedAs("m_type")][SerializeField] private FoundationType m_foundationType;
        /// <summary>
        /// New assets default to Ground terrain.
        /// </summary>
        [SerializeField] private TerrainType m_terrainType = TerrainType.Ground;
        [SerializeField] private GameObject m_prefab;
        [SerializeField] public float ResourceReturnRate => m_resourceReturnRate;
        [SerializeField] private float m_resourceReturnRate;
        [SerializeField] private GeneralInfo m_generalInfo;
        [SerializeField] private bool m_showInUI;
        [SerializeField] private BuildableObjectInfo m_buildableObjectInfo;
        [SerializeField] private UnlockRequirements m_unlockRequirements;

        public Sprite Icon => m_icon;
        public FoundationType FoundationType => m_foundationType;
        public TerrainType TerrainType => m_terrainType;
        public GameObject Prefab => m_prefab;
        public GeneralInfo GeneralInfo => m_generalInfo;
        public bool ShowInUI => m_showInUI;
        public BuildableObjectInfo BuildableObjectInfo => m_buildableObjectInfo;
        public UnlockRequirements UnlockRequirements => m_unlockRequirements;
    }
}
