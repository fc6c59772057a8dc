/*
 * Places the ray's impact effect at the ray length along the model's forward axis and passes that
 * length on to the ray visual effect.
 */
using UnityEngine;
using UnityEngine.VFX;

namespace Oblelin.Game.Combat
{
    public class SwarmerRayModel : CreatureRayModel
    {
        private static readonly int ATTACK_DISTANCE = Shader.PropertyToID("AttackDistance");

        [SerializeField]
        private VisualEffect m_impactEffect;

        protected override void SetDistance(float distance)
        {
            m_impactEffect.transform.position = transform.position + transform.forward * distance;
            // The visual effect gets ten times the world distance, so 2.5 units becomes 25.
            m_visualEffect.SetFloat(ATTACK_DISTANCE, distance * 10);
        }
    }
}
