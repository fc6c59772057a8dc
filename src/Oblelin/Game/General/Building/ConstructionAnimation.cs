/*
 * Plays a construction effect with DOTween. On Start the object is lifted 100 units and a hologram
 * unfolds. Play then drops the object back to its origin, destroys the placeholder and raises
 * OnReadyToSpawn. It then fades the cube's edge and the text and raises OnComplete. If the intro
 * is still running when Play is called, the drop waits for it to end.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Oblelin.Game.General.Building
{
    public class ConstructionAnimation : MonoBehaviour
    {
        public event Action OnComplete;
        public event Action OnReadyToSpawn;
        
        [SerializeField] 
        private GameObject m_placeholder;
        
        [SerializeField] 
        private MeshRenderer m_cube;
        
        [SerializeField] 
        private GameObject m_holo;

        [SerializeField] 
        private TextMeshPro m_text;
        
        private Sequence m_animation;
        private Sequence m_startAnimation;

        /// <summary>
        /// Shader _Edge value, tweened from 1.2 down to 0 in Play; it also drives the text alpha.
        /// </summary>
        private float m_edge;

        private void Start()
        {
            transform.localPosition = new Vector3(0, 100f, 0);
            
            m_startAnimation = DOTween.Sequence();

            // The hologram starts flat on x and y and turned 90 degrees, so the first tween can
            // unfold it.
            m_holo.transform.localScale = new  Vector3(0f, 0f, 1);
            m_holo.transform.localRotation = Quaternion.Euler(0,90,0);
            
            // Widens and turns over 0.5 s, holds for 1 s, then grows in height over 0.3 s: 1.8 s
            // in all.
            m_startAnimation
                .Append(
                    DOTween.To(
                            () => m_holo.transform.localScale.x,
                            value =>
                            {
                                //y in euler angles
                                var scale = m_holo.transform.localScale;
                                var eulerAngles = m_holo.transform.localRotation.eulerAngles;
                                // Rotation follows scale: value 0 gives 90 degrees, 0.5 gives 45,
                                // and 1 gives 0.
                                eulerAngles.y = 90f * (1.0f - value);
                                m_holo.transform.localRotation = Quaternion.Euler(0, eulerAngles.y, 0);
                                scale.x = value;
                                m_holo.transform.localScale = scale;
                            },
                            1,
                            0.5f
                        )
                        .SetEase(Ease.InBounce)
                )
                .AppendInterval(1)
                .Append(
                    DOTween.To(
                        () => m_holo.transform.localScale.y,
                        value =>
                        {
                            var scale = m_holo.transform.localScale;
                            scale.y = value;
                            m_holo.transform.localScale = scale;
                        },
                        1,
                        0.3f
                    )
                );
            
            m_startAnimation.PlayForward();
        }

        public void Play()
        {
            m_edge = 1.2f;
            // Renderer.material gives this renderer its own material instance, so edge changes do
            // not reach other objects sharing the material.
            m_cube.material.SetFloat("_Edge", m_edge);
            m_animation = DOTween.Sequence();

            if (m_startAnimation.IsActive())
            {
                // Delays by the intro's remaining time: Play called 0.8 s into the 1.8 s intro
                // waits 1 s.
                m_animation.SetDelay(m_startAnimation.Duration(true) - m_startAnimation.position);
            }
            
            m_animation.Append(
                    DOTween.To(
                        () => transform.localPosition.y,
                        value =>
                        {
                            var p = transform.localPosition;
                            p.y = value;
                            transform.localPosition = p;
                        },
                        0, 
                        2
                    )
                    .SetEase(Ease.OutQuint)
                )
                .AppendCallback(() =>
                {
                    // The placeholder is removed once the drop lands, just before OnReadyToSpawn
                    // fires.
                    Destroy(m_placeholder);
                    OnReadyToSpawn?.Invoke();
                })
                .AppendInterval(1)
                .Append(DOTween.To(
                    () => m_edge,
                    value =>
                    {
                        m_edge = value;
                        m_cube.material.SetFloat("_Edge", m_edge);
                        // Clamp01 keeps the text fully opaque while the edge falls from 1.2 to 1,
                        // then fades it with the edge; edge 0.4 gives alpha 0.4.
                        m_text.alpha = Mathf.Clamp01(m_edge);
                    },
                    0,
                    2
                ))
                .AppendCallback(() =>
                {
                    OnComplete?.Invoke();
                });

            m_animation.PlayForward();
        }

        private void OnDestroy()
        {
            // Killing both sequences stops their setters from touching this object's transform and
            // material after it is destroyed.
            m_animation?.Kill();
            m_startAnimation?.Kill();
        }
    }
}
