/*
 * Spawns a pooled trigger at the owner's position and rotation whenever a roll starts, subject to
 * cooldown and a random chance. Init and Destroy add and remove the listener on the global event
 * bus, not an owner-scoped one, so every instance reacts to each roll start.
 */
using Oblelin.Engine.Events;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources.Trap;
using Game.General.Scripts.Player;
using Game.General.Scripts.RandomUtils;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    public class PublicSpeakerPassiveSkill : BasePassiveSkill<PublicSpeakerPassiveSkillConfig>
    {
        public PublicSpeakerPassiveSkill(PublicSpeakerPassiveSkillConfig config) : base(config) { }

        public override void Init()
        {
            base.Init();
            EventBus.AddListener(RollEvents.START, CreateTrigger);
        }

        public override void Destroy()
        {
            base.Destroy();
            EventBus.RemoveListener(RollEvents.START, CreateTrigger);
        }

        public override bool Execute() => false;

        public void CreateTrigger()
        {
            if (IsCooldown) return;

            // A failed roll leaves the cooldown untouched, so the next roll start tries again.
            if (!RandomExecuteUtils.ShouldExecute(Config.Chance)) return;

            var parent = Owner.Value.transform;
            var trigger = BehaviourPool<Trigger, TriggerPool>.Get(Config.Trigger).Pop();
            trigger.Owner = Owner;
            trigger.transform.position = parent.position;
            trigger.transform.rotation = parent.rotation;
            // Assigns the method, not its result, so the handler is built when the trigger calls
            // it.
            trigger.GetDamageHandler = GetSkillDamageHandler;
            // Activated last, after owner, position, rotation and handler are set.
            trigger.gameObject.SetActive(true);
            ResetCooldown();
        }
    }
}
