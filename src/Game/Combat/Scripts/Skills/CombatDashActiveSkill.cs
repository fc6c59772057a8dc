/*
 * Dash skill driven by a node graph. AfterCreated builds a processor from the configured graph and
 * registers both the Animator and this skill with it. Each Execute then advances the graph until
 * it stops running. The graph calls the marked methods to record the start point, dash toward the
 * aim point or along movement input, optionally reverse, and finish with an explosion or a heal.
 * AfterDash charges energy and cooldown and spawns a shadow effect, which Explode and Heal then
 * stretch over the distance actually travelled.
 */
using System.Runtime.CompilerServices;
using General.DataStructures;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;
using UnityEngine.VFX;
using Engine.NGraph.Runtime;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using Game.General.Scripts.Player;

namespace Game.Combat.Scripts.Skills
{
    [NSubject]
    public class CombatDashActiveSkill : BaseActiveSkill<CombatDashActiveSkillConfig>
    {
        #region CONSTS

        private static readonly int DASH_DISTANCE = Shader.PropertyToID("Distance");

        #endregion
        
        private PlayerCharacterLogic m_playerCharacterLogic;
        private CharacterController m_characterController;
        private PlayerAnimationLogic m_animationLogic;
        private NProcessor m_processor;
        private BaseDamageDealer m_damageDealer;
        private bool m_isDashReversed;
        private BaseVfx m_shadowEffect;
        private Vector3 m_startPosition = Vector3.zero;

        /// <summary>
        /// Exposed to the graph and added to the processor during AfterCreated, so it must be
        /// assigned before that call.
        /// </summary>
        [NProperty] 
        public override UnityEngine.Animator Animator { get; set; }
        
        public CombatDashActiveSkill(CombatDashActiveSkillConfig config) : base(config)
        {
        }

        public override void AfterCreated()
        {
            base.AfterCreated();
            
            m_playerCharacterLogic = Owner.Value as PlayerCharacterLogic;
            // The controller and animation logic are looked up in maps keyed by the owner's hash
            // code, so both must be registered before AfterCreated runs.
            m_characterController = Map<int, CharacterController>.Get(Owner.Value.GetHashCode());
            m_animationLogic = Map<int, PlayerAnimationLogic>.Get(Owner.Value.GetHashCode());
            
            m_processor = ObjectPool<NProcessor>.Pop().Init(Config.GraphConfig.EntryNode, Config.GraphConfig);
            m_processor.Add(Animator);
            m_processor.Add(this);

            // The dealer is optional. Without one, Explode only adjusts the shadow effect and
            // deals no damage.
            if (!Config.DealerConfig.IsNull)
            {
                m_damageDealer =
                    Config.DealerConfig.Value.Create(Owner.Value.gameObject);
            }
        }

        public override void Destroy()
        {
            base.Destroy();

            if (!Config.DealerConfig.IsNull)
            {
                Object.Destroy(m_damageDealer);
            }

            if (!m_processor)
            {
                return;
            }

            NProcessorPool.DestroyPush(m_processor);
            m_processor.Remove(Animator);
            m_processor.Remove(this);
        }

        /// <summary>
        /// Each call advances the graph; true keeps the skill running until the graph finishes.
        /// </summary>
        public override bool Execute()
        {
            return m_processor.Process() == NState.RUNNING;
        }

        [NMethod]
        public void ReverseDash()
        {
            // Nothing in this class clears the flag, so every later dash of this instance also
            // goes the opposite way.
            m_isDashReversed = true;
        }
        
        [NMethod]
        public void Dash()
        {
            // Only a flat direction is computed here, and the character is not moved. For example,
            // a start point at the origin and an aim point at (3,5,4) give (0.6,0,0.8), which
            // becomes (-0.6,0,-0.8) when reversed.
            var direction = TargetLogic.RaycastPoint(Config.TargetLayers) - m_startPosition;
            var displacement = new Vector3(direction.x, 0, direction.z).normalized;
            displacement *= m_isDashReversed ? -1 : 1;
            AfterDash(m_startPosition, displacement);
        }
        
        [NMethod]
        public void DashWithMovement()
        {
            // Input is two-dimensional, so its x maps to world x and its y to world z. Input (0,1)
            // moves Config.Distance units along +z. CharacterController.Move stops at collisions,
            // so the real travel can be shorter, which is why AdjustVfxParams measures it
            // afterwards.
            var v = m_playerCharacterLogic.InputLogic.MoveVector2.normalized;
            var displacement = new Vector3(v.x, 0, v.y).normalized;
            displacement *= m_isDashReversed ? -1 : 1;
            m_characterController.Move(displacement * Config.Distance);
            AfterDash(m_startPosition, displacement);
        }

        /// <summary>
        /// Energy and cooldown are charged on every dash; the shadow effect and its sound only when
        /// one is configured.
        /// </summary>
        private void AfterDash(Vector3 position, Vector3 direction)
        {
            ReduceEnergy();
            ResetCooldown();

            if (Config.ShadowEffect.IsNull)
            {
                return;
            }

            // Kept in a field so a later Explode or Heal can resize the same effect.
            m_shadowEffect = BehaviourPool<BaseVfx, BaseVfxPool>.Get((SelfManagedVfx)Config.ShadowEffect).Pop().Play(position, Quaternion.LookRotation(direction));
            Config.DashEvent.Post(m_shadowEffect.gameObject);
        }

        private void AdjustVfxParams()
        {
            // Returns early when no shadow is configured or when it has already finished playing.
            if (Config.ShadowEffect.IsNull || !m_shadowEffect.IsPlaying)
            {
                return;
            }

            // Measures the actual travel from the recorded start point. With an offset of 1 and 5
            // units travelled, the trim is 1 and the shadow is 4 long. With 1.5 units travelled,
            // the trim is 0.5 and the shadow is 1. With 0.6 units travelled, there is no trim and
            // the shadow is 0.6.
            var direction = Owner.Value.transform.position - m_startPosition;
            var magnitude = direction.magnitude;
            var offsetStartPoint = Mathf.Clamp(magnitude - Config.ShadowOffset, 0, magnitude);
            var offsetStart = Mathf.Min(Config.ShadowOffset, offsetStartPoint);
            
            var vfx = m_shadowEffect.VisualEffects[0];
            vfx.transform.rotation = Quaternion.LookRotation(direction);
            vfx.SetFloat(DASH_DISTANCE, direction.magnitude - offsetStart);
        }

        [NMethod]
        public void Explode()
        {
            AdjustVfxParams();
            
            if (Config.DealerConfig.IsNull)
            {
                return;
            }
            
            var damageable = Owner.Value.Damageable;
            // A fresh damage handler is assigned before each explosion. DealTo receives the
            // owner's damageable, this skill as the source and the owner's position. The explosion
            // effect plays only when a dealer exists.
            m_damageDealer.DamageHandler = GetSkillDamageHandler();
            m_damageDealer.DealTo(damageable, this, Owner.Value.transform.position, damageable.DamageAffects);

            if (Config.ExplosionEffect.IsNull)
            {
                return;
            }

            var position = Owner.Value.transform.position;
            var explosion = BehaviourPool<BaseVfx, BaseVfxPool>.Get((SelfManagedVfx)Config.ExplosionEffect).Pop();
            explosion.Play(position);
            Config.ExplosionEvent.Post(explosion.gameObject);
        }
        
        [NMethod]
        public void Heal()
        {
            AdjustVfxParams();

            if (Config.HealAttributeFormula == null)
            {
                return;
            }

            // The healing handler is used only to evaluate the formula and goes back to the pool
            // right after. The result is a fraction of max health: 0.2 with a max of 500 heals
            // 100.
            var damageHandler = GetSkillDamageHandler(SkillCategory.HealingSkill);
            var finalValue = damageHandler.ApplyDamageDefault().ApplyAttributeFormula(Config.HealAttributeFormula)
                .CalculateAttributeFormula();
            DamageHandlerPool.DestroyPush(damageHandler);
            var healValue = finalValue * Owner.Value.HealthLogic.MaxValue;
            Owner.Value.Damageable.Heal(healValue);

            if (Config.HealVfx.IsNull)
            {
                return;
            }

            BehaviourPool<BaseVfx, BaseVfxPool>.Get((SelfManagedVfx)Config.HealVfx).Pop().Play(Owner.Value.transform);
            Config.HealEvent.Post(Owner.Value.gameObject); 
        }

        [NMethod]
        public bool IsDashAllowed()
        {
            // Any nonzero movement input allows the dash, and no input returns false.
            return m_playerCharacterLogic.InputLogic.MoveVector2.sqrMagnitude > 0;
        }
        

        [NMethod]
        public void SetStartPosition()
        {
            m_startPosition = Owner.Value.transform.position;
        }
        
        [NMethod]
        public void SetAimFalse()
        {
            m_animationLogic.SetAim(false);
        }
        
        [NMethod]
        public void SetLookAtTrue()
        {
            m_animationLogic.SetLookAt(true);
        }
        
        [NProperty]
        public bool IsNotLookAt => !m_animationLogic.IsLookAt;
    }
}
