/*
 * Creatable asset that holds one serialized non-combat mastery set, whose entries are reordered to
 * one per type each time Unity serializes it.
 */
using Oblelin.Engine.GeneralECS.Common;
using UnityEngine;

namespace Game.Character.Scripts.Mastery
{
    [CreateAssetMenu(fileName = "NonCombatMasteryConfig", menuName = "Characters/Mastery/NonCombatMasteryConfig")]
    public class NonCombatMasteryConfig : ScriptableObject
    {
        [SerializeField] private NonCombatMastery m_mastery;

        public NonCombatMastery NonCombatMastery => m_mastery;
    }
}
