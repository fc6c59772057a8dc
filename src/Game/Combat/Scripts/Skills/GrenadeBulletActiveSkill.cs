/*
 * Active skill driven by a node graph. AfterCreated pops an NProcessor for the configured graph
 * and registers the animator and this skill as its targets, so graph nodes can read the NProperty
 * members and call the NMethod members. Execute advances the graph on each call. InstantiateModel
 * shows a fake model in the left-hand container. ReleaseModel hides it, aims the container at a
 * raycast point and fires the damage-source executor built from config. All setup happens in
 * AfterCreated, and Destroy undoes it.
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
    [NSubject]
    public class GrenadeBulletActiveSkill : BaseActiveSkill<GrenadeBulletActiveSkillConfig>
    {
        [NProperty] public override Animator Animator { get; set; }

        /// <summary>
        /// Inverted flag from the owner's animation logic, exposed as a graph property.
        /// </summary>
        [NProperty] public bool IsNotAiming => !m_animationLogic.IsAiming;

        /// <summary>
        /// Inverted flag from the owner's animation logic, exposed as a graph property.
        /// </summary>
        [NProperty] public bool IsNotLookAt => !m_animationLogic.IsLookAt;

        private PlayerAnimationLogic m_animationLogic;

        private Transform m_container;
        private GameObject m_fakeModel;
        private IDamageSourceExecutor m_executor;
        private Vector3 m_targetPosition;
        private NProcessor m_processor;

        public GrenadeBulletActiveSkill(GrenadeBulletActiveSkillConfig config) : base(config)
        {
        }

        public override void AfterCreated()
        {
            base.AfterCreated();
            // The processor comes from an object pool; Destroy returns it through NProcessorPool.
            m_processor = ObjectPool<NProcessor>.Pop().Init(Config.GraphConfig.EntryNode, Config.GraphConfig);
            NTarget.Add(m_processor, Animator);
            NTarget.Add(m_processor, this);

            // Animation logic is looked up by the owner's hash code.
            m_animationLogic = Map<int, PlayerAnimationLogic>.Get(Owner.Value.GetHashCode());
            m_container = WeaponLogic.Containers[HumanoidWeaponLogic.L_HAND_CONTAINER_ID];
            // One model is instantiated under the left-hand container and reused; it stays hidden
            // until InstantiateModel runs.
            m_fakeModel = Object.Instantiate(Config.Model, m_container.transform);
            m_fakeModel.transform.localPosition = Vector3.zero;
            m_fakeModel.SetActive(false);

            m_executor = Config.GrenadeBulletConfig.CreateExecutor();
            // Owner and masks are set first, then the callbacks, and Init runs only after both.
            UpdateExecutor(m_executor);
            SetupExecutor(m_executor);
            m_executor.Init();
        }

        private void UpdateExecutor(IDamageSourceExecutor executor)
        {
            executor.Owner = Owner;
            executor.LayerMask = LayerMask;
            executor.TargetMask = TargetMask;
        }

        private void SetupExecutor(IDamageSourceExecutor executor)
        {
            executor.Transform = m_container;
            executor.DealerConfig = Config.DamageDealerConfig;
            executor.GetDamageHandler = GetSkillDamageHandler;
            // The executor never reloads.
            executor.CheckReload = () => false;
            // This closure reads m_targetPosition when the executor fires, which picks up the
            // point set in ReleaseModel.
            executor.GetTargetPoint = () => m_targetPosition;
            executor.Finalize = () => { };
            executor.IsAllowed = true;
        }

        public override void Destroy()
        {
            base.Destroy();
            // With no processor there is nothing to return or unregister.
            if (!m_processor)
            {
                return;
            }

            // Returns the processor, removes both graph targets and destroys the fake model made
            // in AfterCreated.
            NProcessorPool.DestroyPush(m_processor);
            NTarget.Remove(m_processor, Animator);
            NTarget.Remove(m_processor, this);
            Object.Destroy(m_fakeModel);
        }

        public override bool Execute()
        {
            // Returns true while the graph is still running.
            return m_processor.Process() switch
            {
                NState.RUNNING => true,
                _ => false
            };
        }

        [NMethod]
        public void InstantiateModel()
        {
            m_fakeModel.SetActive(true);
            Config.ThrowEvent.Post(m_fakeModel);
        }

        [NMethod]
        public void ReleaseModel()
        {
            m_fakeModel.SetActive(false);
            // Picks the aim point by raycasting against Config.RaycastLayerMask.
            m_targetPosition = TargetLogic.RaycastPoint(Config.RaycastLayerMask);
            // The container's rotation is saved, turned toward the target for the shot, and
            // restored afterwards so the hand container is not left turned.
            var rotation = m_container.rotation;
            m_container.forward = m_targetPosition - m_container.transform.position;
            m_executor.Execute();
            m_executor.Reset();
            // Reset is followed by re-allowing the executor so the next throw can fire.
            m_executor.IsAllowed = true;
            m_container.rotation = rotation;
        }

        /// <summary>
        /// Overridden only to expose the base behaviour to the graph.
        /// </summary>
        [NMethod]
        public override void ReduceEnergy() => base.ReduceEnergy();

        /// <summary>
        /// Overridden only to expose the base behaviour to the graph.
        /// </summary>
        [NMethod]
        public override void ResetCooldown() => base.ResetCooldown();

        [NMethod]
        public void SetAimTrue() => m_animationLogic.SetAim(true);

        [NMethod]
        public void SetAimFalse() => m_animationLogic.SetAim(false);

        [NMethod]
        public void SetLookAtTrue() => m_animationLogic.SetLookAt(true);

        [NMethod]
        public void SetLookAtFalse() => m_animationLogic.SetLookAt(false);
    }
}
