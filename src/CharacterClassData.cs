/*
 * Serializable weight data for one character class. It holds its selection weight, its archetype
 * attribute, and weight tables for attributes, for combat masteries by weapon type and for
 * non-combat masteries. The constructor and ValidateAndRefresh both call InitDict. InitDict adds a
 * zero weight for any enum value missing from a table and leaves existing weights untouched.
 */
using Oblelin.Engine;
using Oblelin.Game.Character;
using Game.Character.Scripts.Mastery;
using Game.Combat.Scripts.Weapons_New.Weapons;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CharacterClassData
{
    [SerializeField]
    private float m_weightToBeSelected;

    [SerializeField]
    private CharacterAttribute m_archeType;

    [SerializeField]
    private Dictionary<CharacterAttribute, float> m_attributeWeightTable;

    [SerializeField]
    private Dictionary<WeaponType, float> m_combatMasteryWeightTable;

    [SerializeField]
    private Dictionary<NonCombatMasteryType, float> m_nonCombatMasteryWeightTable;

    public float WeightToBeSelected => m_weightToBeSelected;

    public CharacterAttribute Archetype => m_archeType;

    public Dictionary<CharacterAttribute, float> AttributeWeightTable => m_attributeWeightTable;

    public Dictionary<WeaponType, float> CombatMasteryWeightTable => m_combatMasteryWeightTable;

    public Dictionary<NonCombatMasteryType, float> NonCombatMasteryWeightTable => m_nonCombatMasteryWeightTable;

    /// <summary>
    /// Starts with selection weight 0 and archetype Security, and InitDict then fills every table
    /// with zero entries.
    /// </summary>
    public CharacterClassData()
    {
        m_weightToBeSelected = 0.0f;
        m_archeType = CharacterAttribute.Security;

        m_attributeWeightTable = new Dictionary<CharacterAttribute, float>();
        m_combatMasteryWeightTable = new Dictionary<WeaponType, float>();
        m_nonCombatMasteryWeightTable = new Dictionary<NonCombatMasteryType, float>();

        InitDict();
    }

    /// <summary>
    /// Calling this again changes nothing once every key is present; only keys missing from a
    /// loaded table gain a zero entry.
    /// </summary>
    public void ValidateAndRefresh()
    {
        InitDict();
    }

    private void InitDict()
    {
        foreach (var e in EnumTraits<CharacterAttribute>.Values)
        {
            if (!m_attributeWeightTable.ContainsKey(e))
            {
                m_attributeWeightTable.Add(e, 0);
            }
        }
        foreach (var e in EnumTraits<WeaponType>.Values)
        {
            // NONE has no combat mastery and is never given a weight entry.
            if (e == WeaponType.NONE)
            {
                continue;
            }

            if (!m_combatMasteryWeightTable.ContainsKey(e))
            {
                m_combatMasteryWeightTable.Add(e, 0);
            }
        }
        foreach (var e in EnumTraits<NonCombatMasteryType>.Values)
        {
            if (!m_nonCombatMasteryWeightTable.ContainsKey(e))
            {
                m_nonCombatMasteryWeightTable.Add(e, 0);
            }
        }
    }
}
