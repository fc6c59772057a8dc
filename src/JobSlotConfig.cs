/*
 * Defines a data asset for one job slot: a localized title, base value, happiness provided, and
 * the attributes and proficiencies a worker should have. JobSystemHelper.MatchJob treats each
 * AttributePair value as a minimum the employee's attribute must reach.
 */
using Oblelin.Engine.Database;
using Oblelin.Game.Character;
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Config for job slot
/// </summary>
[CreateAssetMenu(fileName = "Job Slot Config", menuName = "Oblelin/Config/JobSlot")]
public class JobSlotConfig : DatabaseObject
{
    [SerializeField]
    LocalizedString m_jobTitle;

    [SerializeField]
    int m_basicValue;

    [SerializeField]
    List<AttributePair> m_preferredAttributes;

    [SerializeField]
    int m_provideHappiness;

    /// <summary>
    /// FormerlySerializedAs lets data saved under the earlier field name load into this list.
    /// </summary>
    [FormerlySerializedAs("m_requiredProficiencies")]
    [SerializeField]
    List<ProficiencyType> m_preferredProficiencies;

    public LocalizedString JobTitle => m_jobTitle;
    public int BasicValue => m_basicValue;
    public List<AttributePair> PreferredAttrubites => m_preferredAttributes;
    public int ProvideHappiness => m_provideHappiness;
    public List<ProficiencyType> PreferredProficiencies => m_preferredProficiencies;
}

[System.Serializable]
public struct AttributePair
{
    [SerializeField]
    CharacterAttribute m_attribute;

    [SerializeField]
    int m_qualityPoints;

    public CharacterAttribute Attribute => m_attribute;
    public int QualityPoints => m_qualityPoints;
}
