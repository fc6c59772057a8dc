/*
 * Extends the equipment config base with an inspector-edited list of default equipment, each entry
 * pairing a slot with an item config.
 */
using Oblelin.Game.Item;
using Game.Combat.Scripts.Equipment.Base;
using UnityEngine;

namespace Game.Character.Scripts.Equipment.Base
{
    public abstract class BaseHumanoidEquipmentLogicConfig : BaseEquipmentLogicConfig
    {
        [SerializeField] private Data[] m_defaultEquipment;

        /// <summary>
        /// Returns the serialized array itself, so callers share it with the asset.
        /// </summary>
        public Data[] DefaultEquipment => m_defaultEquipment;

        [System.Serializable]
        public struct Data
        {
            [SerializeField] private EquipmentSlot m_slot;
            [SerializeField] private EquipmentItemConfig m_config;

            public EquipmentSlot Slot => m_slot;
            public EquipmentItemConfig Config => m_config;
        }
    }
}
