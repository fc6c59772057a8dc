/*
 * Drives the look and the move sound of a building preview object. On Awake it records the shared
 * materials of its child mesh renderers, skipping any that carry an OutlineObject, and then fills
 * every material slot with the preview material. Callers switch between the preview, red invalid
 * and construction materials, or restore the recorded originals. The recorded arrays line up with
 * Renderers by index.
 */
using Oblelin.Engine;
using Knife.HDRPOutline.Core;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Oblelin.Game.Building
{
    public class BuildingPreview : MonoBehaviour
    {
        private float m_soundTimer;
        private const float MIN_TIME_BETWEEN_MOVE_SOUND = 0.05f;
        /// <summary>
        /// One array for each entry in m_renderers, at the same index, holding that renderer's
        /// shared materials as they were before Awake replaced them.
        /// </summary>
        private Material[][] m_originalMaterials;
        private MeshRenderer[] m_renderers;

        private void Awake()
        {
            SaveRefsToOriginalMaterials();
            SetMaterial(SingletonScriptableObject<BasePlanningConfig>.Instance.BuildingPreviewMat);   
        }
        public void SetInvalid(bool value)
        {
            if(value)
            {
                SetMaterial(SingletonScriptableObject<BasePlanningConfig>.Instance.RedHologramMaterial);
            }
            else
            {
                SetMaterial(SingletonScriptableObject<BasePlanningConfig>.Instance.BuildingPreviewMat);
            }
        }

        public void SetOriginalMaterials()
        {
            for (int i = 0; i < m_renderers.Length; i++)
            {
                // Relies on m_renderers and m_originalMaterials still lining up index by index, as
                // SaveRefsToOriginalMaterials built them.
                m_renderers[i].materials = m_originalMaterials[i];
            }
        }
        public void SetConstructionMaterials()
        {                
            foreach (var renderer in Renderers)
            {
                
                var materials = new Material[renderer.materials.Length];
                for (var i = 0; i < materials.Length; i++)
                {
                    materials[i] = SingletonScriptableObject<BasePlanningConfig>.Instance.ConstructionMaterial;
                }
                renderer.materials = materials;
                
                // Reading renderer.materials gives this renderer its own material instances, so
                // the fade of 1 is set per renderer rather than on the shared construction
                // material asset.
                for (var i = 0; i < renderer.materials.Length; i++)
                {
                    renderer.materials[i].SetFloat(MaterialPropertyIds.CONSTRUCTION_FADE_PROP_ID, 1);
                }
            }
        }
        private void SaveRefsToOriginalMaterials()
        {
            m_renderers = GetComponentsInChildren<MeshRenderer>().Where(x => x.GetComponent<OutlineObject>() == null).ToArray();
            m_originalMaterials = new Material[m_renderers.Length][];
            for (var index = 0; index < m_renderers.Length; index++)
            {
                var materialsCount = m_renderers[index].sharedMaterials.Length;
                m_originalMaterials[index] = new Material[materialsCount];
                for (var i = 0; i < materialsCount; i++)
                {
                    m_originalMaterials[index][i] = m_renderers[index].sharedMaterials[i];
                }
            }
        }

        private void SetMaterial(Material material)
        {
            foreach (var renderer in Renderers)
            {                
                // Keeps the renderer's slot count and puts the same material in every slot, so a
                // renderer with three submeshes gets three references to it.
                var materials = new Material[renderer.materials.Length];
                for(var i = 0; i < materials.Length; i++)
                {
                    materials[i] = material;
                }
                renderer.materials = materials;
            }
        }

        private void Update()
        {
            m_soundTimer += Time.deltaTime;
            // The move sound is throttled, and hasChanged is cleared only when the sound plays, so
            // a move during the cooldown still plays once the interval passes. With 0.02 s frames
            // the timer reads 0.02, 0.04 and 0.06, so the sound plays on the third frame.
            if (transform.hasChanged && m_soundTimer > MIN_TIME_BETWEEN_MOVE_SOUND)
            {
                SingletonScriptableObject<BasePlanningConfig>.Instance.BuildingMoveSound.Post(gameObject);
                m_soundTimer = 0f;
                transform.hasChanged = false;
            }
        }

        public IReadOnlyList<MeshRenderer> Renderers => m_renderers;
    }
    
    public class MaterialPropertyIds
    {
        /// <summary>
        /// Each property id is looked up once, when the class is first used, so setting these
        /// shader values needs no string lookup each time.
        /// </summary>
        public static int CONSTRUCTION_FADE_PROP_ID { get; } = Shader.PropertyToID("_ConstructionFade");
        public static int DECAL_FADE_PROP_ID { get; } = Shader.PropertyToID("_DecalBlend");
        public static int ROOF_FADE_PROP_ID { get; } = Shader.PropertyToID("_RoofFade");
        public static int HOLO_BASE_HEIGHT_ID { get; } = Shader.PropertyToID("_HologramBaseHeight");
    }
}
