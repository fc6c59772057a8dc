/*
 * Holds the data that every piece of equipment shares, as a serialized database object: UI data, a
 * base and a current combat stats component, passive skill configs, and class and attribute
 * requirements. Each one is serialized and exposed through a read-only property.
 * PassiveSkillConfigs returns the list itself, so callers can still change its contents.
 */
using System.Collections.Generic;
using Oblelin.Engine.Database;
using Oblelin.Game.Character;
using I2.Loc.Game.Combat.Scripts.UI;
using UnityEngine;

namespace Game.Combat.Scripts.Equipment.Base
{
    using Skills.Base;
    
    public abstract class BaseEquipmentConfig : DatabaseObject
    {
        [SerializeField] private UiDataCollection m_uiData;
        [SerializeField] CombatStatsComponent m_baseStats;
        [SerializeField] CombatStatsComponent m_stats;
        [SerializeField] private List<BasePassiveSkillConfig> m_passiveSkillConfigs;
        [SerializeField] private CharacterAttribute m_classRequirements;
        [SerializeField] private CharacterAttributesComponent m_attributesRequirements;

        public UiDataCollection UiData { get { return m_uiData; } }
        public CombatStatsComponent Stats { get => m_stats; }
        public CombatStatsComponent BaseStats { get => m_baseStats; }
        public CharacterAttribute ClassRequirements { get => m_classRequirements; }
        public CharacterAttributesComponent AttributesRequirements { get => m_attributesRequirements; }
        public List<BasePassiveSkillConfig> PassiveSkillConfigs { get => m_passiveSkillConfigs; }
    }
}
