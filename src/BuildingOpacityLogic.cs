/*
 * Swaps every MeshRenderer under this object to the planning config's selected-building material
 * while the component is enabled, and restores the materials it captured when disabled. The
 * capture in OnEnable must run before the overwrite, since OnDisable puts back exactly what was
 * captured, matched by renderer index.
 */
using System.Linq;
using Oblelin.Engine;
using Oblelin.Game.BaseCamp;
using UnityEngine;

public class BuildingOpacityLogic : MonoBehaviour
{
    MeshRenderer[] m_renderers;
    Material[][] m_originalMaterials;

    private void OnEnable()
    {
        InitOriginalMaterials();
        SetMaterial(SingletonScriptableObject<BasePlanningConfig>.Instance.BuildingSelectedMat);
    }

    private void OnDisable()
    {
        ResetMaterials();
    }

    void InitOriginalMaterials()
    {
        // Renderers are collected again on each enable, so children added since the last enable
        // are included.
        m_renderers = GetComponentsInChildren<MeshRenderer>().ToArray();
        m_originalMaterials = new Material[m_renderers.Length][];
        for (int i = 0; i < m_renderers.Length; i++)
        {
            var materialCount = m_renderers[i].sharedMaterials.Length;
            m_originalMaterials[i] = new Material[materialCount];
            for (int j = 0; j < materialCount; j++)
            {
                m_originalMaterials[i][j] = m_renderers[i].sharedMaterials[j];
            }
        }
    }

    void SetMaterial(Material material)
    {
        foreach (var renderer in m_renderers)
        {
            // The existing array is read only for its length, so each renderer keeps its number of
            // material slots.
            var materials = new Material[renderer.materials.Length];
            for (int i = 0; i < materials.Length; i++)
            {
                materials[i] = material;
            }
            renderer.materials = materials;
        }
    }

    void ResetMaterials()
    {
        for (int i = 0; i < m_renderers.Length; i++)
        {
            m_renderers[i].materials = m_originalMaterials[i];
        }
    }
}
