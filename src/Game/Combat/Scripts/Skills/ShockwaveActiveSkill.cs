/*
 * Runs a node graph as an active skill. AfterCreated takes a pooled NProcessor at the graph's
 * entry node and registers the Animator and the skill as its targets. It then finds the owner's
 * PlayerAnimationLogic and wires a shockwave executor to the left-hand container. Execute advances
 * the graph on each call. Destroy returns the processor and unregisters both targets, so
 * AfterCreated must run before any other member.
 */
using Engine.NGraph.Runtime;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.General.Scripts.Player;
using General.DataStructures;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    /// <summary>
    /// Active skill driven by a node graph: the graph raises the aim and look-at poses, waits for
    /// the aim to be held and fires a shockwave from the left hand at the aimed point.
    /// </summary>
    [NSubject]
    public class ShockwaveActiveSkill : BaseActiveSkill<ShockwaveActiveSkillConfig>
    {
        [NProperty] public override Animator Animator { get; set; }

        /// <summary>
        /// Read live from the animation logic, which stays null until AfterCreated assigns it.
        /// </summary>
        [NProperty] public bool IsAimingHold => m_animationLogic.IsAiming;

        [NProperty] public bool IsNotAiming => !m_animationLogic.IsAiming;

        private PlayerAnimationLogic m_animationLogic;
        private Transform m_container;
        private IDamageSourceExecutor m_executor;
        private Vector3 m_targetPosition;
        private NProcessor m_processor;

        public ShockwaveActiveSkill(ShockwaveActiveSkillConfig config) : base(config)
        {
        }

        public override void AfterCreated()
        {
            base.AfterCreated();
            m_processor = ObjectPool<NProcessor>.Pop().Init(Config.GraphConfig.EntryNode, Config.GraphConfig);
            NTarget.Add(m_processor, Animator);
            NTarget.Add(m_processor, this);

            // The lookup is keyed by the owner's hash code, so the animation logic must already be
            // stored under that key.
            m_animationLogic = Map<int, PlayerAnimationLogic>.Get(Owner.Value.GetHashCode());
            m_container = WeaponLogic.Containers[HumanoidWeaponLogic.L_HAND_CONTAINER_ID];

            m_executor = Config.ShockwaveBulletConfig.CreateExecutor();
            m_executor.Owner = Owner;
            m_executor.LayerMask = LayerMask;
            m_executor.TargetMask = TargetMask;
            m_executor.Transform = m_container;
            m_executor.DealerConfig = Config.DamageDealerConfig;
            m_executor.GetDamageHandler = GetSkillDamageHandler;
            m_executor.CheckReload = () => false;
            // Read at fire time, so Shoot sets m_targetPosition before calling Execute.
            m_executor.GetTargetPoint = () => m_targetPosition;
            m_executor.Finalize = () => { };
            m_executor.IsAllowed = true;
            m_executor.Init();
        }

        public override void Destroy()
        {
            base.Destroy();
            // Skips the pool and the unregistering when the processor is missing, for example when
            // AfterCreated never ran; base.Destroy has already run.
            if (!m_processor)
            {
                return;
            }

            NProcessorPool.DestroyPush(m_processor);
            NTarget.Remove(m_processor, Animator);
            NTarget.Remove(m_processor, this);
        }

        public override bool Execute()
        {
            return m_processor.Process() == NState.RUNNING;
        }

        /// <summary>
        /// Fires at the point under the cursor; the hand faces it only for the shot.
        /// </summary>
        [NMethod]
        public void Shoot()
        {
            m_targetPosition = TargetLogic.RaycastPoint(Config.RaycastLayerMask);
            var rotation = m_container.rotation;
            // The container faces the target only for this shot; its rotation is saved above and
            // restored below.
            m_container.forward = m_targetPosition - m_container.position;
            m_executor.Execute();
            // Reset followed by IsAllowed = true restores the state AfterCreated set up, so the
            // next Shoot starts like the first.
            m_executor.Reset();
            m_executor.IsAllowed = true;
            m_container.rotation = rotation;
        }

        [NMethod]
        public void SetAimTrue() => m_animationLogic.SetAim(true);

        [NMethod]
        public void SetLookAtTrue() => m_animationLogic.SetLookAt(true);
    }
}
