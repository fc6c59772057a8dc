/*
 * On Awake, shows or hides this object's MeshRenderer according to whether its debug visualization
 * type is active in DebugSystemConfiguration. Objects without a MeshRenderer are left untouched.
 */
using UnityEngine;

public class DebugVisualization : MonoBehaviour
{
    [SerializeField] DebugVisualizationType m_debugVisualizationType;

    void Awake()
    {
        MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
        if (meshRenderer)
        {
            meshRenderer.enabled = DebugSystemConfiguration.Instance.IsDebugVisualizationActive(m_debugVisualizationType);
        }
    }
}
