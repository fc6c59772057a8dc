/*
 * Passive skill tied to rolling: while a roll is in progress, for at most DetectDamageDuration, it
 * listens on the owner's damageable for damage that was ignored. The first such event off cooldown
 * cuts the owner's roll cooldown by a formula-derived amount, stops listening and starts this
 * skill's own cooldown. Execute does nothing, since the skill works only through these events.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.AI;
using Game.AI.Scripts;
using Game.Combat.Scripts.Skills.Base;
using Game.General.Scripts.Player;
using General.DataStructures;

namespace Game.Combat.Scripts.Skills.SocializerSkills
{
    public class HighRollerPassiveSkill : BasePassiveSkill<HighRollerPassiveSkillConfig>
    {
        private bool m_isDetecting;
        private float m_detectTimeRemain;

        public HighRollerPassiveSkill(HighRollerPassiveSkillConfig config) : base(config)
        {
        }

        public override void Init()
        {
            base.Init();
            EventBus.AddListener(RollEvents.START, StartDetectingDamage);
            EventBus.AddListener(RollEvents.END, StopDetectingDamage);
        }

        public override void Update(float deltaTime)
        {
            if (!m_isDetecting)
                return;

            // The window counts down only while detecting; once it runs out, listening stops even
            // if the roll has not ended.
            m_detectTimeRemain -= deltaTime;
            if (m_detectTimeRemain <= 0)
                StopDetectingDamage();
        }

        private void StartDetectingDamage()
        {
            EventBus.WithContext(Owner.Value.Damageable).
                AddListener<AffectedDamageEventArgs>(DamageEvent.DAMAGE_AFFECTED_IGNORED, HandleDamage);
            m_isDetecting = true;
            // Each roll start restarts the full window.
            m_detectTimeRemain = Config.DetectDamageDuration;
        }

        private void StopDetectingDamage()
        {
            // Prevents removing the listener twice when the window already timed out before the
            // roll end event, or when Destroy follows.
            if (!m_isDetecting)
                return;
            
            EventBus.WithContext(Owner.Value.Damageable).
                RemoveListener<AffectedDamageEventArgs>(DamageEvent.DAMAGE_AFFECTED_IGNORED, HandleDamage);
            m_isDetecting = false;
            m_detectTimeRemain = 0;
        }

        private void HandleDamage(BaseDamageEventArgs args)
        {
            // Ignores events while on cooldown, for a different damageable, or after the window
            // has closed.
            if (IsCooldown || args.Damageable != Owner.Value.Damageable || !m_isDetecting)
                return;
            float cooldownReductionPercentage = SkillUtils.Calculate(this, Config.CooldownBonusFormula);
            // The owner's RollLogic is looked up in the Map registry by the owner's hash code.
            Map<int, RollLogic>.Get(Owner.Value.GetHashCode()).ReduceCooldown(cooldownReductionPercentage);
            StopDetectingDamage();
            ResetCooldown();
        }

        public override void Destroy()
        {
            base.Destroy();
            EventBus.RemoveListener(RollEvents.START, StartDetectingDamage);
            EventBus.RemoveListener(RollEvents.END, StopDetectingDamage);
            // Also removes the damage listener if a window is still open.
            StopDetectingDamage();
        }

        public override bool Execute()
        {
            return false;
        }
    }
}
