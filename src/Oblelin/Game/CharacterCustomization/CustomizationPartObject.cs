/*
 * Component exposing a serialized SkinnedMeshRenderer reference read-only.
 */
using Game.General.Scripts.CharacterCustomization.Runtime;
using UnityEngine;

namespace Oblelin.Game.CharacterCustomization
{
    public class CustomizationPartObject : MonoBehaviour
    {
        public SkinnedMeshRenderer SkinnedMeshRenderer => m_skinnedMeshRenderer;
        
        [SerializeField] private SkinnedMeshRenderer m_skinnedMeshRenderer;
    }
}
