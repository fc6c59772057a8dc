/*
 * Plays a deconstruction effect on a building object and reports when it is done. Awake destroys
 * the object's child operation, PlayableDirector and Animator components, then swaps every
 * material on its child renderers for the shared construction material and sets its starting
 * shader values. Start tweens m_fade from 0 to 1 over m_duration with DOTween; each step
 * interpolates every configured float property from its Start to its Stop value. When the tween
 * ends, Complete fires and its subscribers are cleared. The duration is read in Start, so Setup
 * only affects the tween if it is called before then.
 */
using System;
using Oblelin.Engine;
using DG.Tweening;
using UnityEngine;

namespace Oblelin.Game.Building
{
    public class ReverseConstructionAnimator : MonoBehaviour
    {
        /// <summary>
        /// Tween length in seconds, read once when the sequence is built in Start.
        /// </summary>
        [SerializeField]
        private float m_duration = 1;

        /// <summary>
        /// Each entry moves linearly from Start to Stop as the fade goes from 0 to 1; at fade 0.5
        /// the _HologramBaseHeight value is 9.8 + 0.5 × (-10 - 9.8) = -0.1.
        /// </summary>
        [SerializeField]
        private MaterialParamAnimation[] m_materialParams =
        {
            new MaterialParamAnimation()
            {
                Start = 0,
                Stop = 1,
                PropertyName = "_ConstructionFade",
                UseExistingValueAsStart = false,
            },
            new MaterialParamAnimation()
            {
                Start = 9.8f,
                Stop = -10,
                PropertyName = "_HologramBaseHeight",
                UseExistingValueAsStart = false,
            },
            new MaterialParamAnimation()
            {
                Start = 1.6f,
                Stop = -20,
                PropertyName = "_HologramMaxHeight",
                UseExistingValueAsStart = false,
            },
        };

        private Renderer[] m_renderers;

        // 0 - full construction; 1 - no construction
        private float m_fade;
        
        /// <summary>
        /// Raised once at the end of the tween, after which all handlers are dropped.
        /// </summary>
        public event Action Complete;

        public void Setup(float duration)
        {
            m_duration = duration;
        }

        private void Awake()
        {
            RemoveAnimatorAndDirector();
            m_renderers = GetComponentsInChildren<Renderer>();
            
            SetConstructionMaterials();
        }

        private void Start()
        {
            m_fade = 0;
            DOTween.Sequence()
                .Append(DOTween.To(() => m_fade, SetDeconstructionFade, 1, m_duration))
                .AppendCallback(FinishReverseConstruction).Play();
        }

        public void SetConstructionMaterials()
        {
            foreach (var renderer in m_renderers)
            {
                // One slot per existing material, all filled with the same construction material,
                // so each renderer keeps its material count.
                var materialBuffer = new Material[renderer.materials.Length];
                
                for (int i = 0; i < materialBuffer.Length; i++)
                {
                    materialBuffer[i] = SingletonScriptableObject<BasePlanningConfig>.Instance.ConstructionMaterial;
                }
                
                renderer.materials = materialBuffer;
                
                // Reading renderer.materials returns instances owned by this renderer, so SetFloat
                // here does not change the shared construction material asset.
                for (int i = 0; i < renderer.materials.Length; i++)
                {
                    for (int j = 0; j < m_materialParams.Length; j++)
                    {
                        var prm = m_materialParams[j];
                        
                        if (!prm.UseExistingValueAsStart)
                        {
                            renderer.materials[i].SetFloat(prm.PropertyName, prm.Start);
                        }
                        else
                        {
                            // The entries are shared by all renderers and materials, so when
                            // several materials are read, Start keeps the value from the last one
                            // read; the copy is written back so later fades use it.
                            prm.Start = renderer.materials[i].GetFloat(prm.PropertyName);
                            m_materialParams[j] = prm;
                        }
                    }
                }
            }
        }

        private void SetDeconstructionFade(float value)
        {
            m_fade = value;

            foreach (var renderer in m_renderers)
            {
                foreach (var material in renderer.materials)
                {
                    foreach (var prm in m_materialParams)
                    {
                        // Linear interpolation between the entry's Start and Stop, applied to
                        // every material of every collected renderer on each tween step.
                        var newVal = prm.Start + value * (prm.Stop - prm.Start);
                        material.SetFloat(prm.PropertyName, newVal);
                    }
                }
            }
        }

        private void FinishReverseConstruction()
        {
            Complete?.Invoke();
            // Clearing the event means handlers cannot be invoked a second time even if this
            // method runs again.
            Complete = null;
        }

        private void RemoveAnimatorAndDirector()
        {
            var operations = GetComponentsInChildren<BuildingOperationCommon>();

            foreach (var o in operations)
            {
                Destroy(o);
            }

            var playableDirectors = GetComponentsInChildren<UnityEngine.Playables.PlayableDirector>();
            foreach (var d in playableDirectors)
            {
                Destroy(d);
            }

            var animators = GetComponentsInChildren<Animator>();

            foreach (var a in animators)
            {
                Destroy(a);
            }
        }
    }
}
