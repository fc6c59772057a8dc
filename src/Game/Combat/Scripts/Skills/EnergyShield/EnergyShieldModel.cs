/*
 * Holds a shield's damageable and collider and fits the shield to a character: full health of the
 * given amount, the character's target mask and layer, a uniform scale and a position relative to
 * the character.
 */
using Oblelin.Game.AI;
using Game.General.Scripts.Player.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Skills.EnergyShield
{
    public class EnergyShieldModel : MonoBehaviour
    {
        [SerializeField] private BaseDamageable m_damageable;

        [SerializeField] private Collider m_collider;

        public BaseDamageable Damageable => m_damageable;
        public Collider Collider => m_collider;


        public void Setup(float health, float scale, Vector3 offset, BaseCharacterLogic character)
        {
            Damageable.HealthLogic.MaxValue = health;
            Damageable.HealthLogic.Value = health;
            Damageable.TargetMask = character.Damageable.TargetMask;
            gameObject.layer = character.gameObject.layer;
            var tf = transform;
            tf.localScale = scale * Vector3.one;
            // Parenting happens before localPosition is set, so the offset is measured in the
            // character's local space and the shield moves with it.
            tf.parent = character.transform;
            tf.localPosition = offset;            
        }
    }
}
