/*
 * Trigger effect whose equality and hash come from its action type alone, so any two instances
 * with the same action are interchangeable in hash sets.
 */
using Game.AI.Scripts;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using Game.General.Scripts.Player.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.StatusEffects
{
    /// <summary>
    /// 투사체의 DamageArgs 에 HitPoint 정보를 입력해주는 StatusEffect
    /// </summary>
    public class TriggerStatusEffect : BaseStatusEffect<TriggerStatusEffectConfig>
    {
        public TriggerActionType ActionType { get; }
        
        public Vector3 HitPoint { get; set; }
        
        /// <summary>
        /// Builds an effect without a config: Duration is 0, so its ticker ends inside Init, and
        /// Config-based members such as ConfigInstanceId cannot be used.
        /// </summary>
        public TriggerStatusEffect(TriggerActionType actionType) : base(null)
        {
            ActionType = actionType;
        }
        
        public TriggerStatusEffect(TriggerStatusEffectConfig config) : base(config)
        {
            ActionType = Config.Status;
        }
        
        public override int GetHashCode()
        {
            return (int)ActionType;
        }

        public override bool Equals(object obj)
        {
            return obj is TriggerStatusEffect triggerEffect && triggerEffect.ActionType == ActionType;
        }
    }
}
