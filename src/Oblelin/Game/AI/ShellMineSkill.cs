/*
 * Shell mine skill. The task turns to the target, triggers the skill animation, then waits until
 * the animator's Shaking bool turns on. It then spawns m_mineCount mines one at a time after
 * random delays, spreading them in a spiral around the creature, and waits for the attack-over
 * flag. Stun and knockback are added to the ignored status effects during the skill; OnEnd
 * restores the saved set and stops the shake.
 */
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine;
using Oblelin.Game.Combat;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class ShellMineSkill : WeaponAttack<ShellWeapon, ShellCharacterLogic>
    {
        [SerializeField]
        private int m_mineCount = 4;

        [SerializeField]
        private float m_minLookAt = 30f;

        [SerializeField]
        private float m_spawnRadius = 5f;

        [SerializeField]
        private float m_alpha = 1f;

        /// <summary>
        /// Each mine waits a fresh random delay from this range after the previous mine, or after
        /// the shake starts for the first mine.
        /// </summary>
        [SerializeField]
        private RangeFloat m_spawnDelay = new(0.2f, 0.3f);

        [FlagEnum]
        [SerializeField]
        private StatusEffectType m_invulnerableSkillEffects =
            StatusEffectType.STUN | StatusEffectType.KNOCKBACK;

        /// <summary>
        /// Snapshot taken in OnStart and written back in OnEnd.
        /// </summary>
        private StatusEffectType m_currentIgnoredStatusEffects;

        // Constants definitions
        private const float PHI = 1.618f;

        private const float ANGLE_STRIDE = 582.48f;

        private bool m_attacked;
        private float m_time;
        private float m_mineDelay;
        /// <summary>
        /// The number of the last mines placed at the full radius, as used by Radius.
        /// </summary>
        private float m_b;
        private int m_spawnedMine;
        private bool m_shaking;

        private static readonly int SHAKING_HASH = Animator.StringToHash("Shaking");

        public override void OnStart()
        {
            base.OnStart();
            m_attacked = false;
            // With alpha 1 and 4 mines, sqrt(4) = 2, so b = 2 and the last two mines sit on the
            // outer ring.
            m_b = Mathf.Round(m_alpha * Mathf.Sqrt(m_mineCount));
            m_shaking = false;
            m_spawnedMine = 0;
            m_currentIgnoredStatusEffects = Character.Damageable.IgnoredStatusEffects;
            // OR only adds the skill's immunities and keeps any the creature already had.
            Character.Damageable.IgnoredStatusEffects |= m_invulnerableSkillEffects;
        }

        public override TaskStatus OnUpdate()
        {
            if (!m_attacked)
            {
                // The skill trigger fires once after facing within m_minLookAt; until then the
                // task stays Running.
                if (RotateToTargetRM(m_minLookAt))
                {
                    m_attacked = true;
                    Character.Animator.SetTrigger(AnimationParams.SKILL_ATTACK_HASH);
                }
                else
                {
                    return TaskStatus.Running;
                }
            }

            // fixed spawn with delay for each one.
            if (m_spawnedMine < m_mineCount)
            {
                if (!m_shaking)
                {
                    // Spawning waits for the animator to raise Shaking; then the shake starts and
                    // the first delay is timed from this moment.
                    if (Character.Animator.GetBool(SHAKING_HASH))
                    {
                        Character.StartShake();
                        m_shaking = true;
                        m_mineDelay = m_spawnDelay.Random;
                        m_time = Time.time;
                    }
                    else
                    {
                        return TaskStatus.Running;
                    }
                }


                if (Time.time - m_time >= m_mineDelay)
                {
                    // The throw event is posted once, just before the first mine.
                    if (m_spawnedMine == 0)
                    {
                        Character.PostThrowMineEvent();
                    }
                    // Incremented before the radius is computed, so k runs from 1 to m_mineCount.
                    m_spawnedMine++;

                    // Determine correct position based on what
                    // mine iteration we are, as this formula
                    // depends on this for a more natural result.
                    float radius = Radius(m_spawnedMine, m_mineCount, m_b) * m_spawnRadius;

                    // Angle stride defined by the golden ratio.
                    float angle = m_spawnedMine * ANGLE_STRIDE;
                    // The angle is in radians for Cos and Sin, and the offset lies flat in the XZ
                    // plane.
                    Vector3 offset = new(
                        radius * Mathf.Cos(angle),
                        0f,
                        radius * Mathf.Sin(angle));

                    // The offset is relative to the creature's current position, so the pattern
                    // follows it if it moves between spawns.
                    Weapon.SpawnShellMine(offset + transform.position);
                    m_time = Time.time;
                    m_mineDelay = m_spawnDelay.Random;
                }

                // After the last mine the shake stops right away; otherwise the task stays Running
                // until the next delay elapses.
                if (m_spawnedMine == m_mineCount)
                {
                    // all spawned clear shake anim
                    Character.EndShake();
                    Character.Animator.SetBool(SHAKING_HASH, false);
                    m_shaking = false;
                }
                else
                {
                    return TaskStatus.Running;
                }
            }

            
            // Also reached directly when m_mineCount is 0, so the task only waits for the
            // animation to end.
            if (!Character.Animator.GetBool(AnimationParams.IS_ATTACK_OVER_HASH))
            {
                return TaskStatus.Running;
            }

            return TaskStatus.Success;
        }

        public override void OnEnd()
        {
            base.OnEnd();
            // Overwrites the ignored set with the snapshot, which also drops any change made
            // elsewhere during the skill.
            Character.Damageable.IgnoredStatusEffects = m_currentIgnoredStatusEffects;
            // Repeated here so the shake stops even when the task ends before all mines are
            // spawned.
            Character.EndShake();
            Character.Animator.SetBool(SHAKING_HASH, false);
        }
        
        /// <summary>
        /// Finds the radial distance relative to total number of mines and
        /// concentration alpha.
        /// </summary>
        private static float Radius(float k, float n, float b)
        {
            // For n = 4 and b = 2: k = 1 gives sqrt(0.5)/sqrt(2.5) ≈ 0.447, k = 2 gives ≈ 0.775,
            // and k = 3 and 4 exceed n − b and give 1. With a spawn radius of 5 this is about
            // 2.24, 3.87, 5 and 5.
            return k > n - b
                ? 1f
                : Mathf.Sqrt(k - 0.5f) / Mathf.Sqrt(n - (b + 1f) / 2f);
        }
    }
}
