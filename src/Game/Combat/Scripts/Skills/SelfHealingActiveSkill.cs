/*
 * Runs a node graph as the skill's body. AfterCreated pops an NProcessor from the pool, starts it
 * at the graph's entry node, and registers the animator and this skill, as both action receiver
 * and BaseSkill, as graph targets. Each Execute advances the graph once, and the graph calls
 * Action with HEAL to heal the owner. Destroy returns the processor to the pool and unregisters
 * the same three targets.
 */
using Oblelin.Engine.Events;
using Engine.NGraph.Runtime;
using Engine.NGraph.Runtime.Nodes.Base;
using Engine.OperationGraph.Operations.Interfaces;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    public class SelfHealingActiveSkill : BaseActiveSkill<SelfHealingActiveSkillConfig>, IAction<SelfHealingActiveSkillAction>
    {
        private NProcessor m_processor;

        public SelfHealingActiveSkill(SelfHealingActiveSkillConfig config) : base(config) { }

        public override void AfterCreated()
        {
            base.AfterCreated();
            m_processor = ObjectPool<NProcessor>.Pop().Init((NNode)Config.GraphConfig.EntryNode, Config.GraphConfig);
            NTarget.Add(m_processor, Animator);
            NTarget.Add<IAction<SelfHealingActiveSkillAction>>(m_processor, this);
            NTarget.Add<BaseSkill>(m_processor, this);
        }

        public override void Destroy()
        {
            base.Destroy();
            // Skips cleanup when no processor is held.
            if (!m_processor) return;
            NProcessorPool.DestroyPush(m_processor);
            NTarget.Remove(m_processor, Animator);
            NTarget.Remove<IAction<SelfHealingActiveSkillAction>>(m_processor, this);
            NTarget.Remove<BaseSkill>(m_processor, this);
        }

        /// <summary>
        /// The skill stays active only while the graph reports RUNNING; any other state ends it.
        /// </summary>
        public override bool Execute() => m_processor.Process() == NState.RUNNING;

        public bool Action(SelfHealingActiveSkillAction action)
        {
            // Only HEAL has an effect; other values fall through, and Action returns false in
            // every case.
            switch (action)
            {
                case SelfHealingActiveSkillAction.HEAL:
                    Heal();
                    break;
            }
            return false;
        }

        private void Heal()
        {
            var parent = Owner.Value.transform;
            var position = parent.position;
            // Spawned at the owner's position with no rotation, then parented so it follows the
            // owner.
            var instance = Object.Instantiate(Config.VfxPrefab, position, Quaternion.identity);
            instance.transform.SetParent(parent);
            // A flat amount from the config, not a fraction of max health.
            Owner.Value.Damageable.Heal(Config.HealValue);
            Config.HealingEvent.Post(Owner.Value.gameObject);
        }

        public bool IsActionAllowed(SelfHealingActiveSkillAction action) => true;
    }
}
