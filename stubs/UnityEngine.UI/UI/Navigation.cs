// Stand-in for UnityEngine.UI.Navigation: how a Selectable finds its neighbours.
namespace UnityEngine.UI
{
    [System.Serializable]
    public struct Navigation
    {
        [System.Flags]
        public enum Mode
        {
            None = 0,
            Horizontal = 1,
            Vertical = 2,
            Automatic = 3,
            Explicit = 4
        }

        [SerializeField]
        private Mode m_Mode;

        /// <summary>
        /// Read-only in this stub; Unity's Navigation mode also has a setter.
        /// </summary>
        public Mode mode => m_Mode;

        internal static Navigation defaultNavigation => new Navigation { m_Mode = Mode.Automatic };
    }
}
