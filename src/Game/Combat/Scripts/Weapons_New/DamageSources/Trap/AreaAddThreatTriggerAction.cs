/*
 * Adds a fixed amount of threat, sourced at the trigger's transform, to each AI character
 * currently inside a trigger area. Each damageable in the area is looked up in a
 * damageable-to-character map.
 */
using System;
using UnityEngine;
using static Oblelin.Game.AI.ThreatManager;
using AIThreatSource = Oblelin.Game.AI.ThreatSource;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public class AreaAddThreatTriggerAction : BaseTriggerAction
    {
        [SerializeField] private TriggerAreaComponent m_areaComponent;
        [SerializeField] private AIThreatSource m_threatSource;
        [SerializeField] private float m_threat;

        public override bool Run(Trigger trigger)
        {
            for (int count = m_areaComponent.Damageables.Count, i = 0; i < count; i++)
            {
                var damageable = m_areaComponent.Damageables[i];
                // A damageable with no map entry, or whose character logic is not AI logic, is
                // skipped without error.
                if (global::General.DataStructures.Map<Oblelin.Game.AI.BaseDamageable, Game.General.Scripts.Player.Base.BaseCharacterLogic>.TryGetValue(damageable, out var characterLogic)
                    && characterLogic is Oblelin.Game.AI.AICharacterLogic aiCharacterLogic)
                {
                    aiCharacterLogic
                        .ThreatManager
                        .AddThreat(trigger
                            .transform, m_threatSource, m_threat, true);
                }
            }
            
            return false;
        }
    }
}
