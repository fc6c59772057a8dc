/*
 * Performs an airstrike. Execute raycasts for a target point, plays the explosion effect and its
 * audio event there at once, and starts a coroutine on the owner. After the configured delay, that
 * coroutine spawns a field damage source at the same point. The point is kept in a field so the
 * delayed step uses the position chosen when the skill fired. Energy and cooldown are charged
 * immediately rather than when the damage lands.
 */
using System.Collections;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;
using UnityEngine.VFX;

namespace Game.Combat.Scripts.Skills
{
    public class AirstrikeActiveSkill : BaseActiveSkill<AirstrikeActiveSkillConfig>
    {
        #region CONSTS

        /// <summary>
        /// Property IDs are resolved once per type, so each play sets the effect's floats by
        /// integer ID instead of by string.
        /// </summary>
        private static readonly int CIRCLE_DIAMETER = Shader.PropertyToID("Circle Diameter");
        private static readonly int LASER_LIFETIME = Shader.PropertyToID("Laser life");

        #endregion

        /// <summary>
        /// Execute writes this and CreateDamageSource reads it later. A second Execute before the
        /// delay ends replaces it, so a strike still waiting lands at the newer point.
        /// </summary>
        private Vector3 m_explosionPosition;

        public AirstrikeActiveSkill(AirstrikeActiveSkillConfig config) : base(config)
        {
        }

        public override bool Execute()
        {
            m_explosionPosition = TargetLogic.RaycastPoint(Config.RaycastLayerMask);

            // The coroutine runs on the owner's MonoBehaviour, so Unity stops it if that object is
            // disabled or destroyed before the delay ends.
            Owner.Value.StartCoroutine(Activate());

            if (Config.ExplosionVfx.IsValid)
            {
                var vfx = BehaviourPool<BaseVfx, BaseVfxPool>.Get(Config.ExplosionVfx.Value).Pop().Play(m_explosionPosition);
                SetVfxParams(vfx.VisualEffects[0]);
                Config.StartEvent.Post(vfx.gameObject);
            }

            ReduceEnergy();
            ResetCooldown();
            // Returning false marks the skill as done after one call, unlike skills that return
            // true to keep running.
            return false;
        }

        private IEnumerator Activate()
        {
            yield return new WaitForSeconds(Config.DamageDelay);
            CreateDamageSource();
        }

        private void CreateDamageSource()
        {
            var damageSourceModel = Config.DamageSourceConfig.Create();
            damageSourceModel.transform.position = m_explosionPosition;

            damageSourceModel.Owner = Owner;
            damageSourceModel.LayerMask = LayerMask;
            damageSourceModel.TargetMask = TargetMask;
            damageSourceModel.DamageDealer.DamageHandler = GetSkillDamageHandler();

            damageSourceModel.Copy(this);
            damageSourceModel.Init();
            damageSourceModel.Enable();
        }

        private void SetVfxParams(VisualEffect vfx)
        {
            // The effect takes a diameter while the damage config stores a radius. A radius of 3
            // gives a circle diameter of 6, and the laser lasts as long as the damage source
            // lives.
            vfx.SetFloat(CIRCLE_DIAMETER, Config.DamageSourceConfig.FieldRadius * 2);
            vfx.SetFloat(LASER_LIFETIME, Config.DamageSourceConfig.LifeTime);
        }
    }
}
