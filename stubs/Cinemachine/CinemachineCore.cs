// Stand-in for Cinemachine.CinemachineCore: the registry of the active brains, and the pipeline stages.
using System.Collections.Generic;

namespace Cinemachine
{
    public sealed class CinemachineCore
    {
        /// <summary>
        /// Only Body and Aim exist in this stub, while Cinemachine's Stage also has Noise and
        /// Finalize.
        /// </summary>
        public enum Stage
        {
            Body,
            Aim
        }

        private static CinemachineCore m_Instance;

        private readonly List<CinemachineBrain> m_ActiveBrains = new List<CinemachineBrain>();

        public static CinemachineCore Instance => m_Instance ??= new CinemachineCore();

        public int BrainCount => m_ActiveBrains.Count;

        public CinemachineBrain GetActiveBrain(int index) => m_ActiveBrains[index];

        internal void AddActiveBrain(CinemachineBrain brain)
        {
            m_ActiveBrains.Remove(brain);
            m_ActiveBrains.Insert(0, brain);
        }

        internal void RemoveActiveBrain(CinemachineBrain brain) => m_ActiveBrains.Remove(brain);
    }
}
