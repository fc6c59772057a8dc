/*
 * Drives the DOTween fade that turns a building preview into the finished building, and tells its
 * owner when to spawn the real building and when the preview is done. Setup must supply the
 * preview before Play, because every tween step and callback reaches it. Completion needs two
 * signals, in either order: the sequence reaching its end, and an outside BuildingSpawned call.
 * Update polls for both, then raises Complete, destroys the preview object and removes this
 * component.
 */
using System;
using Oblelin.Engine;
using DG.Tweening;
using UnityEngine;

namespace Oblelin.Game.Building
{
    public class ConstructionAnimator : MonoBehaviour
    {
        public event Action SpawnBuilding;
        public event Action Complete;

        [SerializeField]
        private float m_constructionDuration;

        [SerializeField]
        private float m_postConstructionDuration;

        private BuildingPreview m_buildingPreview;
        /// <summary>
        /// Kept so Kill and OnDestroy can stop a running sequence; null until Play runs.
        /// </summary>
        private Sequence m_animSequence;
        private float m_constructionFade;
        private float m_decalFade;

        /// <summary>
        /// Play resets both flags, and both must be true before Update finishes construction.
        /// </summary>
        private bool m_canFinish;
        private bool m_doneAnimation;

        public void Play()
        {
            m_canFinish = false;
            m_doneAnimation = false;
            m_animSequence = DOTween.Sequence();
            m_animSequence.Append(DOTween.To(() => m_constructionFade, SetConstructionFade, 1f, m_constructionDuration));
            m_animSequence.AppendCallback(m_buildingPreview.SetOriginalMaterials);
            // The post-construction time is split 75/25 around the spawn callback: with
            // m_postConstructionDuration 2, the decal fades to 0.75 over 1.5 s, SpawnBuilding
            // fires, then the last 0.5 s takes it to 1.
            m_animSequence.Append(DOTween.To(() => m_decalFade, SetDecalFade, 0.75f, m_postConstructionDuration * 0.75f));
            m_animSequence.AppendCallback(InvokeSpawnBuilding);
            m_animSequence.Append(DOTween.To(() => m_decalFade, SetDecalFade, 1, m_postConstructionDuration * 0.25f));
            m_animSequence.AppendCallback(() => m_doneAnimation = true);
            m_animSequence.Play();
        }

        public void Kill()
        {
            // Kill(true) completes the sequence before killing it; the preview is then released
            // rather than destroyed, and OnDestroy skips it because the field is null.
            m_animSequence?.Kill(true);
            m_buildingPreview = null;
            Destroy(this);
        }

        private void InvokeSpawnBuilding()
        {
            SpawnBuilding?.Invoke();
            // Clearing the event makes it fire at most once for this component.
            SpawnBuilding = null;
        }

        private void FinishConstruction()
        {
            Complete?.Invoke();
            Complete = null;
            Destroy(m_buildingPreview.gameObject);
            m_buildingPreview = null;
            Destroy(this);
        }

        private void Update()
        {
            if (m_doneAnimation && m_canFinish)
            {
                FinishConstruction();
            }
        }

        private void OnDestroy()
        {
            m_animSequence?.Kill(true);

            // Covers removal by any path other than FinishConstruction and Kill, which both clear
            // the field first.
            if (m_buildingPreview)
            {
                Destroy(m_buildingPreview.gameObject);
            }
        }

        private void SetDecalFade(float value)
        {
            m_decalFade = value;
            Shader decalShader = SingletonScriptableObject<BasePlanningConfig>.Instance.BuildingDecalShader;
            foreach (MeshRenderer meshRenderer in m_buildingPreview.Renderers)
            {
                for (int i = 0; i < meshRenderer.sharedMaterials.Length; i++)
                {
                    // Only material slots whose shared material uses the configured decal shader
                    // get the decal fade.
                    if (meshRenderer.sharedMaterials[i].shader != decalShader)
                    {
                        continue;
                    }

                    Material material = meshRenderer.materials[i];
                    material.SetFloat(MaterialPropertyIds.DECAL_FADE_PROP_ID, value);
                    meshRenderer.materials[i] = material;
                }
            }
        }

        private void SetConstructionFade(float value)
        {
            m_constructionFade = value;

            foreach (MeshRenderer meshRenderer in m_buildingPreview.Renderers)
            {
                for (int i = 0; i < meshRenderer.materials.Length; i++)
                {
                    Material material = meshRenderer.materials[i];
                    // The shader receives the inverse of the tween: 1 at the start of
                    // construction, 0 when the tween reaches 1.
                    material.SetFloat(MaterialPropertyIds.CONSTRUCTION_FADE_PROP_ID, 1f - value);
                }
            }
        }

        public void Setup(GameObject instance)
        {
            m_buildingPreview = instance.GetComponent<BuildingPreview>();
        }

        public void BuildingSpawned()
        {
            m_canFinish = true;
        }
    }
}
