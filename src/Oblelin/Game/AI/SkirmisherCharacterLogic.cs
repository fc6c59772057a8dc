/*
 * Creature that blows itself up. Setup caches the weapon and the material's starting acid values.
 * Suicide plays a warning, triggers the animation and starts a timer that animates the acid
 * shader. If nothing has exploded the creature by the end of the timer, it stops its behavior tree
 * and movement, plays the final animation and deals itself its remaining health. Death explodes
 * the weapon, and CancelSuicide stops the timer and restores the shader values cached in Setup.
 */
using System.Collections;
using BehaviorDesigner.Runtime;
using Cinemachine;
using Oblelin.Engine;
using Oblelin.Game.Combat;
using DG.Tweening;
using Game.General.Scripts.Player.Base;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class SkirmisherCharacterLogic : CreatureCharacterLogic
    {
        [SerializeField] private float m_inflateDuration = 0.1f;
        [SerializeField] private CinemachineImpulseSource m_cinemachineImpulseSource;
        [SerializeField] private AnimatorParameter m_suicideParameter;
        [SerializeField] private AnimatorParameter m_suicideOverParameter;
        [SerializeField] private string m_acidHeightName = "_AcidHeight";
        [SerializeField] private float m_heightTargetValue = 80f;
        [SerializeField] private float m_heightAnimationTime = .25f;
        [SerializeField] private AK.Wwise.Event m_warningEvent;

        [SerializeField] private string m_acidBrightnessName = "_AcidBrightness";
        [SerializeField] private float m_acidBrightnessMax = 9.0f;
        [SerializeField] private float m_acidBrightnessPingPongTime = .5f;
        [SerializeField] private float m_cinemachineImpulseForce = 2.5f;

        private SkirmisherWeapon m_weapon;
        private bool m_exploded;

        private Coroutine m_suicideCoroutine;

        private float m_defaultAcidBrightness;
        private float m_defaultAcidHeightName;

        protected override void Setup()
        {
            base.Setup();
            m_weapon = m_weaponLogic.ActiveWeapon as SkirmisherWeapon;

            // Reading the renderer's material gives this renderer its own instance, so the
            // defaults and later tweens affect only this creature.
            m_defaultAcidBrightness = m_renderer.material.GetFloat(m_acidBrightnessName);
            m_defaultAcidHeightName = m_renderer.material.GetFloat(m_acidHeightName);
        }

        public void Explode()
        {
            // Setting this first lets a running suicide timer skip its self-kill once an explosion
            // has happened.
            m_exploded = true;
            m_cinemachineImpulseSource.GenerateImpulse(m_cinemachineImpulseForce);
            m_weapon.Explode();
        }

        protected override void OnDeath()
        {
            Explode();
            base.OnDeath();
        }

        public void Suicide(float maxDuration)
        {
            m_warningEvent.Post(gameObject);
            m_animator.SetTrigger(m_suicideParameter);
            m_suicideCoroutine = StartCoroutine(WaitAndExplode(maxDuration));
        }

        public void CancelSuicide()
        {
            if (m_suicideCoroutine != null)
            {
                StopCoroutine(m_suicideCoroutine);
                m_suicideCoroutine = null;
            }

            m_animator.SetTrigger(m_suicideParameter);
            Material material = m_renderer.material;
            // Kills the height tween and the looping brightness tween on the material before
            // restoring its defaults, since the tweens would otherwise keep overwriting them.
            material.DOKill();
            material.SetFloat(m_acidBrightnessName, m_defaultAcidBrightness);
            material.SetFloat(m_acidHeightName, m_defaultAcidHeightName);
        }

        private IEnumerator WaitAndExplode(float maxDuration)
        {
            Material material = m_renderer.material;

            material.DOFloat(m_heightTargetValue, m_acidHeightName, m_heightAnimationTime);
            // Loops of -1 make the brightness ping-pong until the tweens are killed.
            material.DOFloat(m_acidBrightnessMax, m_acidBrightnessName, m_acidBrightnessPingPongTime).SetLoops(-1, LoopType.Yoyo);

            float t = 0.0f;

            // The countdown accumulates scaled frame time, so setting the time scale to zero also
            // pauses it.
            while (t < maxDuration)
            {
                t += Time.deltaTime;
                yield return null;
            }

            if (!m_exploded)
            {
                m_behaviorTreeManager.BehaviorTree.DisableBehavior();
                MovementLogic.ManualInput = Vector3.zero;
                MovementLogic.SteeringLogic.SetObstacle(true);
                m_animator.SetTrigger(m_suicideOverParameter);

                yield return new WaitForSeconds(m_inflateDuration);

                Damageable.Damage(Damageable.Health);
            }
        }
    }
}
