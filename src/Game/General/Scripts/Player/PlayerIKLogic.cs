/*
 * Exposes the FinalIK AimIK solver through an enable/disable interface keyed by IKState, in which
 * only the Aim state has an effect.
 */
using Engine.OperationGraph.Operations.Interfaces;
using RootMotion.FinalIK;
using UnityEngine;

namespace Game.General.Scripts.Player
{
    public class PlayerIKLogic : MonoBehaviour, IEnableDisable<IKState>
    {
        [SerializeField]
        private AimIK m_aimIk;
        
        public PlayerAnimationLogic AnimationLogic { get; set; }

        public Transform AimTarget
        {
            // Write-only property that sets the point the aim solver turns toward.
            set => m_aimIk.solver.target = value;
        }

        /// <summary>
        /// Solver weight end values: enabled means full weight, and disabled means none.
        /// </summary>
        private const float MIN_WEIGHT = 0f;
        private const float MAX_WEIGHT = 1f;

        public void Enable(IKState state)
        {
            // States other than Aim are ignored.
            switch (state)
            {
                case IKState.Aim:
                    m_aimIk.solver.IKPositionWeight = MAX_WEIGHT;
                    break;
            }
        }

        public void Disable(IKState state)
        {
            switch (state)
            {
                case IKState.Aim:
                    m_aimIk.solver.IKPositionWeight = MIN_WEIGHT;
                    break;
            }
        }

        public bool IsEnabled(IKState state)
        {
            switch (state)
            {
                case IKState.Aim:
                    // Any weight above 0 counts as enabled; unhandled states report false.
                    return m_aimIk.solver.IKPositionWeight > MIN_WEIGHT;
                default:
                    return false;
            }
        }

        private void OnAnimatorIK(int layerIndex)
        {
        }
    }
}
