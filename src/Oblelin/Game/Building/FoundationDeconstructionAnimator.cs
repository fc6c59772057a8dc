/*
 * Fades out a foundation with a short tween once the component starts. Start strips
 * building-operation, director and animator components from the children and swaps every material
 * to the foundation construction material. It then drives two shader properties with a DOTween
 * sequence and raises Complete when the sequence ends.
 */
using System;
using Oblelin.Engine;
using DG.Tweening;
using Unity.Entities;
using UnityEngine;
using UnityEngine.Playables;

namespace Oblelin.Game.Building
{
    public class FoundationDeconstructionAnimator : MonoBehaviour
    {
        private Renderer[] m_renderers;
        private float m_fade;
        private float m_holoHeight;

        public event Action Complete;

        void Start()
        {
            m_renderers = GetComponentsInChildren<Renderer>();
            RemoveAnimatorAndDirector();
            SetDestructionMaterials();

            DG.Tweening.Sequence sequence = DOTween.Sequence();
            // Timeline: fade goes from 0 to 1 over 0–1 s, and holo height goes from its read value
            // to 0 over 0.5–1.5 s. The appended callback fires at 1.5 s, the end of the sequence.
            sequence.Append(DOTween.To(() => m_fade, SetDeconstructionFade, 1, 1f));
            sequence.Insert(0.5f, DOTween.To(() => m_holoHeight, SetHoloHeight, 0f, 1f));
            sequence.AppendCallback(FinishAnimation);
            sequence.Play();

            SingletonScriptableObject<BasePlanningConfig>.Instance.DeconstructionFoundationSound.Post(gameObject);
        }

        void FinishAnimation()
        {
            Complete?.Invoke();
            // Clearing the handlers makes Complete fire at most once for each subscription.
            Complete = null;
        }

        void SetDeconstructionFade(float value)
        {
            m_fade = value;
            foreach (var renderer in m_renderers)
            {
                // Reading renderer.materials yields this renderer's own material instances, so
                // setting the property does not alter the shared config material.
                foreach (var material in renderer.materials)
                {
                    material.SetFloat(MaterialPropertyIds.CONSTRUCTION_FADE_PROP_ID, value);
                }
            }
        }

        void SetHoloHeight(float value)
        {
            m_holoHeight = value;
            foreach (var renderer in m_renderers)
            {
                foreach (var material in renderer.materials)
                {
                    material.SetFloat(MaterialPropertyIds.HOLO_BASE_HEIGHT_ID, value);
                }
            }
        }

        private void SetDestructionMaterials()
        {
            foreach (var renderer in m_renderers)
            {
                Material[] mats = new Material[renderer.materials.Length];
                for (int i = 0; i < mats.Length; i++)
                {
                    mats[i] = SingletonScriptableObject<BasePlanningConfig>.Instance.FoundationConstructionMat;
                }

                renderer.materials = mats;
            }

            // The starting holo height is read from the first renderer's first material, so the
            // object needs at least one renderer with a material. The tween then lowers this value
            // to 0.
            m_holoHeight =
                m_renderers[0].materials[0].GetFloat(MaterialPropertyIds.HOLO_BASE_HEIGHT_ID);
        }

        void RemoveAnimatorAndDirector()
        {
            foreach (var operation in GetComponentsInChildren<BuildingOperationCommon>())
            {
                Destroy(operation);
            }

            foreach (var director in GetComponentsInChildren<PlayableDirector>())
            {
                Destroy(director);
            }

            foreach (var animator in GetComponentsInChildren<Animator>())
            {
                Destroy(animator);
            }
        }
    }
}
