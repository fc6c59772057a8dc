/*
 * Shows an integer happiness value as text on an assigned TextMesh for debugging.
 */
using UnityEngine;

namespace Oblelin.Game.BaseCamp
{
    public class HappinessValueDebug : MonoBehaviour
    {
        [SerializeField]
        private UnityEngine.TextMesh m_textMesh;

        public void SetHappiness(int value)
        {
            m_textMesh.text = value.ToString();
        }
    }
}
