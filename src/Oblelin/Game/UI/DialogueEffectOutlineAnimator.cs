using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    [RequireComponent(typeof(Graphic))]
    [ExecuteAlways]
    public class DialogueEffectOutlineAnimator : UIBehaviour
    {
        /// <summary>
        /// Property IDs are resolved once per type, so each update avoids looking the shader
        /// properties up by string.
        /// </summary>
        private static readonly int PROGRESS_ID = Shader.PropertyToID("_Progress");
        private static readonly int SMOOTHNESS_ID = Shader.PropertyToID("_Smoothness");
        private static readonly int CLOCKWISE_ID = Shader.PropertyToID("_Clockwise");
        
        /// <summary>
        /// The target is hidden in the Inspector and is expected to be the Graphic that
        /// RequireComponent guarantees. If it is left unassigned, the update looks it up on this
        /// object.
        /// </summary>
        [SerializeField, HideInInspector]
        private Graphic m_target;
        /// <summary>
        /// Progress is kept between 0 and 1 in the Inspector.
        /// </summary>
        [SerializeField, Range(0.0f, 1.0f)]
        private float m_progress;
        /// <summary>
        /// The Inspector keeps smoothness from going negative.
        /// </summary>
        [SerializeField, Min(0.0f)]
        private float m_smoothness;
        [SerializeField]
        private bool m_clockwise;
        
        /// <summary>
        /// This runs after animation clips change the serialized fields, so keyframed progress,
        /// smoothness and direction reach the material. With ExecuteAlways it also runs in edit
        /// mode while previewing animations.
        /// </summary>
        protected override void OnDidApplyAnimationProperties()
        {
            base.OnDidApplyAnimationProperties();

            // materialForRendering is read again on every call, so any material modifier on the
            // graphic is included. The values are written only when the animation system applies
            // properties, not every frame.
            if (m_target == null)
                m_target = GetComponent<Graphic>();
            Material material = m_target.materialForRendering;
            material.SetFloat(PROGRESS_ID, m_progress);
            material.SetFloat(SMOOTHNESS_ID, m_smoothness);
            // The shader reads the direction as an integer flag: 1 for clockwise, 0 otherwise.
            material.SetInt(CLOCKWISE_ID, m_clockwise ? 1 : 0);
        }
    }
}
