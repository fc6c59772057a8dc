/*
 * Howl alerts nearby creatures: it starts the skill animation and searches all damageables within
 * range in a full circle. It adds a fixed threat toward the given target to each other character
 * with a ThreatManager, then plays the howl effect, which StopHowl ends.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using UnityEngine;
using UnityEngine.VFX;

namespace Oblelin.Game.AI
{
    public class WebberCharacterLogic : CreatureCharacterLogic
    {
        [SerializeField] private VisualEffect m_howlVFX;

        private const float HOWL_THREAT_LEVEL = 100;

        public void Howl(LayerMask layerMask, TargetBitMask targetMask, float range, Transform target)
        {
            m_animator.SetBool(AnimationParams.IS_ATTACK_OVER_HASH, false);
            m_animator.SetTrigger(AnimationParams.SKILL_ATTACK_HASH);

            // The search is shared, so its masks are saved here and restored after this one-off
            // query with the howl's masks.
            LayerMask startLayerMask = DamageableSearch.LayerMask;
            TargetBitMask startTargetMask = DamageableSearch.TargetMask;

            DamageableSearch.LayerMask = layerMask;
            DamageableSearch.TargetMask = targetMask;

            var targets = DamageableSearch.GetTargets(transform.position, 360, range);

            for (int i = 0; i < targets.Count; i++)
            {
                if (targets[i] == Damageable) continue;
                // Damageables not mapped to a character, and characters without a ThreatManager,
                // are skipped.
                if (!Map<BaseDamageable, BaseCharacterLogic>.TryGetValue(targets[i], out var character)) continue;
                if (!character.TryGetComponent(out ThreatManager threatManager)) continue;

                threatManager.AddThreat(target, HOWL_THREAT_LEVEL, false);
            }

            DamageableSearch.LayerMask = startLayerMask;
            DamageableSearch.TargetMask = startTargetMask;

            m_howlVFX.Play();
        }

        public void StopHowl()
        {
            m_howlVFX.Stop();
        }
    }
}
