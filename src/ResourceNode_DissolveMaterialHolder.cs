/*
 * Switches one renderer between the materials it started with and a set of dissolve materials. It
 * then tweens the shader's _Dissolve value from 0 to 1, or toggles _UseRimLight. Awake captures
 * the original shared materials, which ChangeToOriginalMaterial puts back later. A flag stops the
 * dissolve materials from being assigned twice in a row.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Sirenix.OdinInspector;
using Unity.Mathematics;
using UnityEngine;
using Random = UnityEngine.Random;


public class ResourceNode_DissolveMaterialHolder : MonoBehaviour
{
    [SerializeField] private List<Material> m_dissolveMats = null;
    private List<Material> m_originalMaterials;
    private Renderer m_thisRenderer;
    private float m_dissolveValue;

    private bool m_isDissolveMaterials;

    public List<Material> DissolveMats
    {
        get => m_dissolveMats;
        set => m_dissolveMats = value;
    }

    /// <summary>
    /// The shader property IDs are looked up once and shared by every instance.
    /// </summary>
    private static int SHADER_USE_RIM_LIGHT = Shader.PropertyToID("_UseRimLight");
    private static int SHADER_DISSOLVE_VALUE = Shader.PropertyToID("_Dissolve");

    private void Awake()
    {
        m_thisRenderer = GetComponent<Renderer>();

        m_originalMaterials = new List<Material>();
        foreach (Material material in m_thisRenderer.sharedMaterials)
        {
            m_originalMaterials.Add(material);
        }
    }
    
    public void ChangeDissolveMaterial()
    {
        // Once the dissolve materials are applied, calling this again does nothing until
        // ChangeToOriginalMaterial clears the flag.
        if (m_isDissolveMaterials)
            return;

        m_isDissolveMaterials = true;

        m_thisRenderer.materials = DissolveMats.ToArray();
    }

    public void ChangeToOriginalMaterial()
    {
        m_isDissolveMaterials = false;

        // The flag is cleared, so the next call to ChangeDissolveMaterial applies the dissolve
        // materials again.
        m_thisRenderer.sharedMaterials = m_originalMaterials.ToArray();
    }

    public void AnimateDissolve(float duration, Action onComplete)
    {
        ChangeDissolveMaterial();

        // The tween reads its start value from this field when it begins, so every animation runs
        // from 0 up to 1.
        m_dissolveValue = 0f;

        TweenerCore<float, float, FloatOptions> tween = DOTween.To(() => m_dissolveValue, (float value) =>
        {
            // Every tween step writes the new value to each material that is on the renderer at
            // that moment.
            foreach (Material mat in m_thisRenderer.materials)
            {
                mat.SetFloat(SHADER_DISSOLVE_VALUE, value);
            }
        }, 1f, duration);

        tween.onComplete += () => { onComplete?.Invoke(); };

        tween.Play();
    }

    public void UseRimLight(bool value)
    {
        foreach (Material mat in m_thisRenderer.materials)
        {
            // The boolean is passed to the shader as a float, 1 or 0.
            mat.SetFloat(SHADER_USE_RIM_LIGHT, value ? 1 : 0);
        }
    }
}
