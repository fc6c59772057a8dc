/*
 * Plays a one-off fade-in on a foundation when it starts. Every child renderer's material slots
 * are swapped for the configured foundation construction material, a DOTween tween runs the fade
 * for a random 0.5 to 1.5 seconds, and the saved original materials are put back when it ends. The
 * foundation construction sound is posted at the same time.
 */
using Oblelin.Engine;
using DG.Tweening;
using UnityEngine;

namespace Oblelin.Game.Building
{
    public class FoundationFadeAnimator : MonoBehaviour
    {
        private Renderer[] m_renderers;
        private Material[][] m_originalMaterials;
        private float m_fade;

        private void Start()
        {
            m_renderers = GetComponentsInChildren<Renderer>();

            // Originals must be saved before the swap, otherwise the restored arrays would hold
            // the construction material.
            SaveOriginalMaterials();
            SetConstructionMaterials();

            Sequence constructionSequence = DOTween.Sequence();
            constructionSequence.Append(DOTween.To(() => m_fade, SetFade, 1, Random.Range(0.5f, 1.5f)))
                .AppendCallback(SetOriginalMaterials);
            constructionSequence.Play();

            SingletonScriptableObject<BasePlanningConfig>.Instance
                .ConstructionFoundationSound.Post(gameObject);
        }

        private void SetOriginalMaterials()
        {
            for (int i = 0; i < m_renderers.Length; i++)
            {
                m_renderers[i].sharedMaterials = m_originalMaterials[i];
            }
        }

        private void SetFade(float value)
        {
            m_fade = value;

            foreach (Renderer meshRenderer in m_renderers)
            {
                foreach (Material material in meshRenderer.materials)
                {
                    // Writes the inverse of the tween, so the shader value goes from 1 to 0 as
                    // m_fade rises to 1.
                    material.SetFloat(MaterialPropertyIds.CONSTRUCTION_FADE_PROP_ID, 1f - value);
                }
            }
        }

        private void SaveOriginalMaterials()
        {
            m_originalMaterials = new Material[m_renderers.Length][];
            for (int i = 0; i < m_renderers.Length; i++)
            {
                m_originalMaterials[i] = m_renderers[i].sharedMaterials;
            }
        }

        private void SetConstructionMaterials()
        {
            foreach (Renderer meshRenderer in m_renderers)
            {
                // One slot per existing material keeps the renderer's material count unchanged.
                Material[] constructionMaterials = new Material[meshRenderer.materials.Length];
                for (int i = 0; i < constructionMaterials.Length; i++)
                {
                    constructionMaterials[i] = SingletonScriptableObject<BasePlanningConfig>.Instance.FoundationConstructionMat;
                }

                meshRenderer.materials = constructionMaterials;
                for (int i = 0; i < meshRenderer.materials.Length; i++)
                {
                    // Starting the property at 1 matches SetFade(0), so the first tween frame has
                    // no jump.
                    meshRenderer.materials[i].SetFloat(MaterialPropertyIds.CONSTRUCTION_FADE_PROP_ID, 1f);
                }
            }
        }
    }
}
