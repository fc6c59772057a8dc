/*
 * Extends the job slot config with a serialized base crafting point value.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Job Slot Config", menuName = "Oblelin/Config/ProductionJobSlot")]
public class ProductionJobSlotConfig : JobSlotConfig
{
    [SerializeField]
    float m_baseCraftingPoint;
    public float BaseCraftingPoint => m_baseCraftingPoint;
}
