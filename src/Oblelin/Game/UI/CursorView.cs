using UnityEngine;

namespace Oblelin.Game.UI
{
    public class CursorView : MonoBehaviour
    {
        [SerializeField]
        private Vector2 m_size;

        public Vector2 Size { get { return m_size; } }
    }
}
