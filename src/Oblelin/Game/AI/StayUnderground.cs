using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Game.Character;

namespace Oblelin.Game.AI
{
    /// <summary>
    /// Keeps the shell buried while the idle plays, then starts resurfacing once the animator stops
    /// idling.
    /// </summary>
    [TaskCategory("Creatures/Shell")]
    public class StayUnderground : PlayIdle
    {
        private bool m_goingUp;
        private ShellCharacterLogic m_shell;

        public override void OnAwake()
        {
            base.OnAwake();
            m_shell = GetComponent<ShellCharacterLogic>();
            // Neighbour collision is switched off here and on every start, and back on in every
            // OnEnd.
            m_shell.MovementLogic.DisableNeighborCollision = true;
        }

        public override void OnStart()
        {
            base.OnStart();
            m_goingUp = false;
            m_shell.MovementLogic.DisableNeighborCollision = true;
            // attachments are static, keep them between trees, destroy them when new task is loaded
            m_shell.Damageable.ClearStatusEffects();
            // The dig starts after existing effects are cleared, so nothing carries into the
            // underground state.
            m_shell.Dig();
            m_shell.DisableStatusEffects();
        }

        public override TaskStatus OnUpdate()
        {
            TaskStatus status = base.OnUpdate();
            if (!m_goingUp)
            {
                // PopupFromGround is called only once per run, guarded by m_goingUp.
                if (!m_animator.GetBool(AnimationParams.IDLING_HASH))
                {
                    m_goingUp = true;
                    m_shell.PopupFromGround();
                }
            }
            return status;
        }

        public override void OnEnd()
        {
            base.OnEnd();
            m_shell.MovementLogic.DisableNeighborCollision = false;
            m_shell.EnableStatusEffects();
        }
    }
}
