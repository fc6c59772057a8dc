/*
 * Drives a drone miniboss's effects, lights, sounds and phase, on top of the shared anomaly
 * character base. Awake points the animator's state behaviours at this object. Setup hands the
 * animator to the weapon and animation logic, fills the behaviour tree's variables and caches a
 * shader id. Each live frame, Update passes the nav agent's velocity to the movement logic.
 * SetAimDistance depends on the id cached in Setup, and SetLightsColor replaces any light fade
 * still running. Death tears down the weapon and the ECS entity.
 */
using System.Collections;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.VFX;

namespace Oblelin.Game.AI
{
    /// <summary>
    /// Serves as both the character logic and the handler for animator creature states.
    /// </summary>
    public class DroneAnomalyLogic : AnomalyCharacterLogic, ICreatureAnimationStateHandler
    {
        #region serializable fields

        [SerializeField] private AIMovementLogic m_movementLogic;
        [SerializeField] private AIAnimationLogic m_animationLogic;
        [SerializeField] private HDAdditionalLightData[] m_lights;
        [SerializeField] private VisualEffect m_rayChargeVFX;
        [SerializeField] private VisualEffect m_aimLineVFX;
        [SerializeField] private VisualEffect m_projectileGlowVFX;
        [SerializeField] private VisualEffect m_projectileChargeVFX;
        [SerializeField] private LauncherSetting[] m_launcherSettings;
        [SerializeField] private VisualEffect m_floatVFX;
        [SerializeField] private VisualEffect m_dashStartVFX;
        [SerializeField] private VisualEffect m_dashTrailVFX;
        
        [Header("Wwise")]
        [SerializeField] private AK.Wwise.Event m_dashStartEvent;
        [SerializeField] private AK.Wwise.Event m_dashWhooshEvent;
        [SerializeField] private AK.Wwise.Event m_startAttackEvent;
        [SerializeField] private AK.Wwise.Event m_stopAttackEvent;
        [SerializeField] private AK.Wwise.Event m_laserEvent;
        
        /// <summary>
        /// Ids for the aim line effect's bounding box, looked up once for all instances and used
        /// only by SetAimDistance.
        /// </summary>
        private static readonly int BOUNDS_CENTER_ID = Shader.PropertyToID("AABox_center");
        private static readonly int BOUNDS_SIZE_ID = Shader.PropertyToID("AABox_size");

        #endregion

        #region serializable properties

        public LauncherSetting[] GuidedBulletLaunchers => m_launcherSettings;
        /// <summary>
        /// Only SetPhase writes m_phase.
        /// </summary>
        public bool IsPhase2 => m_phase == DroneMinibossPhase.Phase2;

        #endregion

        #region nonserializable fields

        private const float CHARGE_DISABLE_DELAY = 0.4f;
        private const float PROJECTILE_DISABLE_DELAY = 1.5f;

        private bool m_hasTarget;
        private Transform m_targetTransform;
        /// <summary>
        /// Holds the running light fade so a new colour change can stop it before starting another.
        /// </summary>
        private Coroutine m_lightTransition;

        #endregion

        private const string LENGTH_VFX_PROPERTY = "Length";
        /// <summary>
        /// Filled in Setup from LENGTH_VFX_PROPERTY.
        /// </summary>
        private int m_lengthId;

        public enum DroneMinibossPhase
        {
            Phase1,
            Phase2
        }

        /// <summary>
        /// Per-launcher data set in the inspector and exposed through GuidedBulletLaunchers.
        /// </summary>
        [System.Serializable]
        public struct LauncherSetting
        {
            public Transform LaunchPoint;
            public Vector3 Direction;
            public float AscentDistance;
            public Vector3 HitDirection;
            public MinMaxRandom HitRange;
        }
        
        private DroneMinibossPhase m_phase;

        protected override void Awake()
        {
            base.Awake();

            // Every CreatureStateBehaviour on the animator gets this object as its Creature.
            foreach (var creatureStateBehaviour in Animator.GetBehaviours<CreatureStateBehaviour>())
            {
                creatureStateBehaviour.Creature = this;
            }
        }

        public void StartChargeRay()
        {
            // Each object is switched on before Play, because effects on inactive objects do not
            // run.
            m_rayChargeVFX.gameObject.SetActive(true);
            m_rayChargeVFX.Play();

            m_aimLineVFX.gameObject.SetActive(true);
            m_aimLineVFX.Play();
        }

        public void StopChargeRay()
        {
            m_rayChargeVFX.Stop();
            m_rayChargeVFX.gameObject.SetActive(false);

            m_aimLineVFX.gameObject.SetActive(false);
            m_aimLineVFX.Stop();
        }

        /// <summary>
        /// For distance 10, the line's Length becomes 10 and its box gets centre (0,0,5) and size
        /// (0,0,10), so the box runs from local z 0 to 10.
        /// </summary>
        public void SetAimDistance(float distance)
        {
            m_aimLineVFX.SetFloat(m_lengthId, distance);
            
            var center = new Vector3(0, 0, distance * 0.5f);
            m_aimLineVFX.SetVector3(BOUNDS_CENTER_ID, center);

            var size = new Vector3(0, 0, distance);
            m_aimLineVFX.SetVector3(BOUNDS_SIZE_ID, size);
        }

        public void ChargeProjectile()
        {
            m_projectileChargeVFX.gameObject.SetActive(true);
            m_projectileGlowVFX.gameObject.SetActive(true);

            m_projectileChargeVFX.Play();
            m_projectileGlowVFX.Play();
        }

        public void StopChargeProjectile()
        {
            m_projectileChargeVFX.Stop();
            m_projectileGlowVFX.Stop();

            m_projectileChargeVFX.gameObject.SetActive(false);
            m_projectileGlowVFX.gameObject.SetActive(false);
        }

        /// <summary>
        /// StartCoroutine runs LightTransition up to its first yield, so the start colour is read
        /// before the loop below sets every light to the target colour. The fade toward the target
        /// only takes over from the next frame.
        /// </summary>
        public void SetLightsColor(Color color)
        {
            if (m_lightTransition != null)
                StopCoroutine(m_lightTransition);

            m_lightTransition = StartCoroutine(LightTransition(color));

            foreach (var light in m_lights)
                light.SetColor(color);
        }

        /// <summary>
        /// Fades over 0.25 s and needs at least one light. With 0.1 s frames, it writes fractions
        /// 0, 0.4 and 0.8, then stops once t reaches the duration.
        /// </summary>
        private IEnumerator LightTransition(Color color)
        {
            var t = 0f;
            var duration = 0.25f;
            var startColor = m_lights[0].color;
            while (t < duration)
            {
                foreach (var light in m_lights)
                    light.SetColor(Color.Lerp(startColor, color, t / duration));

                yield return null;
                t += Time.deltaTime;
            }
        }

        #region ICharacterLogic implementation
        /// <summary>
        /// Both AI toggles go straight to the behaviour tree manager.
        /// </summary>
        public override void DisableAI()
        {
            m_behaviorTreeManager.DisableAI();
        }

        public override void EnableAI()
        {
            m_behaviorTreeManager.EnableAI();
        }
        #endregion
        #region CharacterLogic overrides

        protected override void Setup()
        {
            // The animator is passed to the weapon and animation logic before base.Setup runs.
            m_weaponLogic.Animator = m_animator;
            
            m_animationLogic.Animator = m_animator;

            base.Setup();

            // These are set after base.Setup, under the names the behaviour tree reads.
            m_behaviorTreeManager.SetVariableValue("MovementLogic", m_movementLogic);
            m_behaviorTreeManager.SetVariableValue("Character", this);

            // Lets the nav agent turn the transform itself.
            m_movementLogic.Agent.updateRotation = true;

            //Cache IDs
            m_lengthId = Shader.PropertyToID(LENGTH_VFX_PROPERTY);

            // AI is started last, after every reference and id above is in place.
            if (AutoEnableAI)
                EnableAI();
        }

        protected override void Update()
        {
            base.Update();

            // Dead drones stop feeding movement, though base.Update still runs.
            if (Damageable.IsDead)
                return;

            // Only the agent's horizontal XZ velocity is passed on.
            m_movementLogic.Move(m_agent.velocity.ToVector2XZ());
        }

        protected override void OnDeath()
        {
            base.OnDeath();

            // The weapon is disabled first, and slot 0 is removed only if it holds a weapon.
            m_weaponLogic.Disable();
            if (m_weaponLogic.TryGetWeapon(0, out _))
                m_weaponLogic.RemoveAt(0);

            ECS.EntityManager.DestroyEntity(CharacterEntity);
        }

        #endregion
        #region ICreatureAnimationStateHandler implementation

        /// <summary>
        /// Only the FLOAT state starts or stops the float effect, and other states are ignored.
        /// </summary>
        public void OnStateEnter(CreatureMotionType state)
        {
            if (state == CreatureMotionType.FLOAT)
            {
                m_floatVFX.Play();
            }
        }

        public void OnStateExit(CreatureMotionType state)
        {
            if (state == CreatureMotionType.FLOAT)
            {
                m_floatVFX.Stop();
            }
        }

        #endregion
        
        /// <summary>
        /// Starts both dash effects and posts two Wwise events on this object.
        /// </summary>
        public void StartDash()
        {
            m_dashStartVFX.Play();
            m_dashTrailVFX.Play();
            m_dashStartEvent.Post(gameObject);
            m_dashWhooshEvent.Post(gameObject);
        }
        
        /// <summary>
        /// Stops the dash effects but posts no sound.
        /// </summary>
        public void EndDash()
        {
            m_dashStartVFX.Stop();
            m_dashTrailVFX.Stop();
        }

        public void PostStartAttack()
        {
            m_startAttackEvent.Post(gameObject);
        }
        
        public void PostEndAttack()
        {
            m_stopAttackEvent.Post(gameObject);
        }

        public override void ResetTarget()
        {
            m_behaviorTreeManager.ResetTarget();
        }

        /// <summary>
        /// Phase1 only stores the value. For Phase2, the cast throws if the active weapon is not a
        /// DroneAnomalyWeapon.
        /// </summary>
        public void SetPhase(DroneMinibossPhase phase)
        {
            m_phase = phase;

            if (phase == DroneMinibossPhase.Phase2)
            {
                var weapon = (DroneAnomalyWeapon)m_weaponLogic.ActiveWeapon;
                weapon.SetupPhase();
            }
        }

        public void PostLaserEvent()
        {
            m_laserEvent.Post(gameObject);
        }
    }
}
