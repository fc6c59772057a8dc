/*
 * Each frame, feeds an indicator's world position into the renderer's "_Indicator" shader vector.
 * In the editor this goes through the shared material; during play the renderer's own material
 * instance is set as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class WorldmapScanControl : MonoBehaviour
{
    [SerializeField]
    private Transform m_indicator;

    private Renderer m_renderer;
    
    void Start()
    {
        m_renderer = GetComponent<Renderer>();
    }

    private void Update()
    {
        if(!m_indicator)
        {
            return;
        }

        var pos = m_indicator.position;
        m_renderer.sharedMaterial.SetVector("_Indicator", pos);

        if (Application.isPlaying)
        {
            m_renderer.material.SetVector("_Indicator",pos);
        }
    }
}
