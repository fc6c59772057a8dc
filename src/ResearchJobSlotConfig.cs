/*
 * Extends the job slot config with a serialized base research point value.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Job Slot Config", menuName = "Oblelin/Config/ResearchJobSlot")]
public class ResearchJobSlotConfig : JobSlotConfig
{
    [SerializeField]
    float m_baseResearchPoint;
    public float BaseResearchPoint => m_baseResearchPoint;
}
