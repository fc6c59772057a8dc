/*
 * Revives a turret at a health value scaled by the trigger's damage handler level and rarity. Init
 * records the unscaled max health. Run rescales from that recorded value and fills health to the
 * new max. Destroy restores the unscaled max.
 */
using System;
using Game.Combat.Scripts.Weapons_New.Damages;
using Game.Combat.Scripts.Equipment;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public class ReviveArtifactTurretTriggerAction : ReviveTriggerAction
    {
        [SerializeField]
        private LevelingData m_levelingData = new LevelingData();
        
        private float m_defaultHealth;

        public override void Init(Trigger trigger)
        {
            base.Init(trigger);

            // This must be read before any Run changes MaxValue; otherwise a scaled value would
            // become the baseline.
            m_defaultHealth = Damageable.HealthLogic.MaxValue;
        }

        public override bool Run(Trigger trigger)
        {
            DamageHandler damageHandler = trigger.GetDamageHandler();
            
            int level = damageHandler.Level;
            var rarity = damageHandler.Rarity;


            // Scaling reads m_defaultHealth rather than the current MaxValue, so each revive
            // starts from the unscaled max health.
            float maxValue = GlobalEquipmentConfig.GetScaledValue(m_defaultHealth, m_levelingData.Scale, 
                m_levelingData.Mode, level, rarity);

            Damageable.HealthLogic.MaxValue = maxValue;
            // Current health is set to the new max, so every revive starts at full health.
            Damageable.HealthLogic.Value = maxValue;

            return false;
        }

        public override void Destroy(Trigger trigger)
        {
            base.Destroy(trigger);

            // Restores the original max, so a later Init reads the unscaled value again.
            Damageable.HealthLogic.MaxValue = m_defaultHealth;
        }
    }
}
