/*
 * Passive skill that reacts to each roll start on the event bus: unless on cooldown, it builds a
 * mine from config, gives it the skill's owner, masks and a freshly created damage dealer,
 * detaches and arms it, then restarts the cooldown. Init adds the roll listener and Destroy
 * removes it, so the two calls must be paired.
 */
using Oblelin.Engine.Events;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.General.Scripts.Player;

namespace Game.Combat.Scripts.Skills
{
    public class CaltropsPassiveSkill : BasePassiveSkill<CaltropsPassiveSkillConfig>
    {
        public CaltropsPassiveSkill(CaltropsPassiveSkillConfig config) : base(config)
        {
        }

        public override void Init()
        {
            base.Init();
            EventBus.AddListener(RollEvents.START, DropCaltrop);
        }

        /// <summary>
        /// Removes the listener added in Init; without this the event bus would keep calling
        /// DropCaltrop after the skill is gone.
        /// </summary>
        public override void Destroy()
        {
            EventBus.RemoveListener(RollEvents.START, DropCaltrop);
        }

        private void DropCaltrop()
        {
            // A roll during cooldown drops nothing, and the cooldown restarts only after a mine is
            // actually dropped.
            if (IsCooldown)
            {
                return;
            }

            // The mine is created under the owner's game object and then detached below.
            var mine = Config.MineConfig.Create(Owner.Value.gameObject);
            mine.Owner = Owner;
            mine.LayerMask = LayerMask;
            mine.TargetMask = TargetMask;
            mine.DamageDealer = Config.DamageDealerConfig.Create(mine.gameObject);
            mine.DamageDealer.DamageHandler = GetSkillDamageHandler();
            mine.gameObject.SetActive(true);
            // Unparenting keeps the mine's world position, so it stays where it was dropped
            // instead of following the owner.
            mine.transform.SetParent(null);
            mine.Init();
            mine.Enable();
            ResetCooldown();
        }

        /// <summary>
        /// Passive: Execute does nothing and reports false; the work happens in DropCaltrop.
        /// </summary>
        public override bool Execute()
        {
            return false;
        }
    }
}
