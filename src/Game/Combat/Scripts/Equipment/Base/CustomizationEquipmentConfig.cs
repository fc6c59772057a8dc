/*
 * Adds one serialized customization set reference to the shared equipment data, readable through
 * SetConfig, for the equipment types that derive from it.
 */
using Game.General.Scripts.CharacterCustomization.Runtime;
using UnityEngine;

namespace Game.Combat.Scripts.Equipment.Base
{
    public abstract class CustomizationEquipmentConfig : BaseEquipmentConfig
    {
        [SerializeField] private CustomizationSetConfig m_setConfig;
        public CustomizationSetConfig SetConfig => m_setConfig;

    }
}
