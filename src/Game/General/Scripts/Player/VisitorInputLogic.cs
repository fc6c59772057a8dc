/*
 * Input source for a character driven by a behaviour tree instead of a player. Movement comes from
 * SetMoveVector, fire is held whenever m_hasTargets is set, and ResetInput clears the other action
 * flags. The entity passed to Init is handed to the tree as "Self" in Start, so Init must run
 * before Start or the tree receives a default Entity.
 */
using BehaviorDesigner.Runtime;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using UnityEngine;

namespace Game.General.Scripts.Player
{
    public class VisitorInputLogic : PlayerInputLogic, IEntityRefHandler
    {
        [SerializeField] private float m_moveSpeedFactor = 0.5f;
        
        private bool m_hasTargets;
        private Vector2 m_mousePosition;
        private Vector2 m_moveVector;
        private BehaviorTree m_tree;
        private PlayerAnimationLogic m_animationLogic;
        private Entity m_entity;

        public override Vector2 MousePosition => m_mousePosition;

        public override Vector2 MoveVector2 => m_moveVector;

        public void SetMoveVector(Vector2 moveVector)
        {
            m_moveVector = moveVector;
        }

        /// <summary>
        /// Never switches weapons.
        /// </summary>
        public override float SwitchWeaponAxis => 0f;

        public void Init(EntityManager entityManager, Entity entity)
        {
            m_entity = entity;
        }

        protected override void Awake()
        {
            base.Awake();
            m_tree = GetComponent<BehaviorTree>();
            m_animationLogic = GetComponent<PlayerAnimationLogic>();
        }

        private void Start()
        {
            m_tree?.SetVariable("Self", new SharedEntity(){Value = m_entity});
            m_tree?.EnableBehavior();
            // Slows the animation to m_moveSpeedFactor, 0.5 by default, of normal move speed.
            m_animationLogic.SetMoveFactor(m_moveSpeedFactor);
        }

        public override void ReadInput()
        {
            // Only fire is driven here; every other flag stays as ResetInput left it.
            Fire1Down = m_hasTargets;
        }

        public override void ResetInput()
        {
            Interact = false;
            Roll = false;
            Reload = false;
            Skill1 = false;
            Skill2 = false;
            Skill3 = false;
            Skill4 = false;
        }
    }
}
