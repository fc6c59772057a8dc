/*
 * Each frame turns this object's forward axis toward an inspector-assigned nozzle transform, which
 * it also exposes read-only, and does nothing while none is set.
 */
using UnityEngine;

public class ConstructionPrinterLookAt : MonoBehaviour
{
    [SerializeField]
    private Transform m_nozzle;

    public Transform NozzleTransform
    {
        get
        {
            return m_nozzle;
        }
    }

    private void Start()
    {
    }

    private void Update()
    {
        if (m_nozzle == null)
        {
            return;
        }

        // Rotate construction printer to face the printing nozzle
        this.transform.LookAt(m_nozzle);
    }
}
