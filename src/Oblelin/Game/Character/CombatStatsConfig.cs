/*
 * A Unity asset, created from the Characters/CombatStatsConfig menu, that holds a serialized
 * CombatStatsComponent and a StatusEffectType value. Its getter returns that stored instance
 * itself, so changes made through it change the asset's instance.
 */
using Oblelin.Game.Character;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using UnityEngine;
namespace Oblelin.Game.Character
{
    [CreateAssetMenu(fileName = "CombatStatsConfig", menuName = "Characters/CombatStatsConfig")]
    public class CombatStatsConfig : ScriptableObject
    {
        [SerializeField] private CombatStatsComponent m_statsComponent;
        [SerializeField] private StatusEffectType m_ignoredStatusEffects;

        public StatusEffectType IgnoredStatusEffects => m_ignoredStatusEffects;

        public CombatStatsComponent CombatStatsComponent => m_statsComponent;
    }
}
