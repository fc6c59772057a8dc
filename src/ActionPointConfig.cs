/*
 * Holds the designer-set action point costs for gathering and fishing, plus the localized stamina
 * name, all read through one shared singleton asset.
 */
using Oblelin.Engine;
using I2.Loc;
using UnityEngine;

[CreateAssetMenu(menuName = "Oblelin/Misc/Action Point Config")]
public class ActionPointConfig : SingletonScriptableObject<ActionPointConfig>
{
    [SerializeField] private int m_gatheringCost = 1;
    [SerializeField] private int m_fishingCost = 1;
    [SerializeField] private LocalizedString m_staNameString;

    /// <summary>
    /// Reads the LocalizedString as a plain string through its implicit conversion each time the
    /// property is accessed.
    /// </summary>
    public string StaminaName => m_staNameString;
    public int GatheringCost => m_gatheringCost;
    public int FishingCost => m_fishingCost;
}
