// Stand-in for UnityEngine.LineRenderer: keeps its points and width; nothing is drawn.
namespace UnityEngine
{
    public sealed class LineRenderer : Renderer
    {
        /// <summary>
        /// Both starting points are at the origin, whereas a new Unity line starts at (0,0,0) and
        /// (0,0,1).
        /// </summary>
        private Vector3[] m_Positions = new Vector3[2];

        public float widthMultiplier { get; set; } = 1f;
        public AnimationCurve widthCurve { get; set; }

        public int positionCount
        {
            get => m_Positions.Length;
            set => System.Array.Resize(ref m_Positions, value);
        }

        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;

        public void SetPositions(Vector3[] positions)
        {
            System.Array.Copy(positions, m_Positions, System.Math.Min(positions.Length, m_Positions.Length));
        }
    }
}
