/*
 * Tags a GameObject with a minimap type string set in the Inspector.
 */
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class MinimapObject : MonoBehaviour
    {
        [SerializeField] private string m_type;

        public string Type => m_type;
    }
}
