/*
 * Holds happiness tuning values as a singleton ScriptableObject asset. The per-rarity arrays are
 * indexed by the VisitorRarityType integer value, so each needs an entry for every rarity; the
 * getters do no bounds check. The scalar values are exposed as read-only properties.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.Tooling;
using UnityEngine;

/// <summary>
/// Should be used everywhere to access happiness config
/// </summary>
[CreateAssetMenu(menuName = "Oblelin/HappinessConfig")]
public class HappinessConfig : SingletonScriptableObject<HappinessConfig>
{
    /// <summary>
    /// HappinessUtils uses this as the cap on target happiness and as the divisor of the happiness
    /// ratio, so a zero entry makes that ratio infinite or NaN.
    /// </summary>
    [SerializeField]
    [EnumArray(typeof(VisitorRarityType))]
    [Tooltip("Max happiness value depending on visitor rarity")]
    private int[] m_maxHappinessPerRarity;
    
    [SerializeField]
    [Tooltip("Multiplier that defines how close the next day's happiness will be to the target happiness")]
    private float m_happinessStepMultiplier;
    
    /// <summary>
    /// Per the tooltip formula, X = 0.1 and Y = 0.25 at 60 of 100 happiness give 60/100/0.25 = 2.4,
    /// which rounds down to 2, so the modifier is 1 + 0.1 * 2 = 1.2.
    /// </summary>
    [SerializeField]
    [Tooltip("HappinessModifier = 1 + X * RoundDown[CurrentHappiness / MaxHappiness / Y]\n" +
             "This value is the X from the formula above")]
    private float m_happinessModifierValue1;

    [SerializeField]
    [Tooltip("HappinessModifier = 1 + X * RoundDown[CurrentHappiness / MaxHappiness / Y]\n" +
             "This value is the Y from the formula above")]
    private float m_happinessModifierValue2;

    /// <summary>
    /// HappinessUtils applies it as food happiness * (1 + value), so 0.5 adds 50% for favorite
    /// food.
    /// </summary>
    [SerializeField] 
    [Tooltip("the multiplier that is used in happiness calculations when the employee got the favorite food from cantina")]
    private float m_favoriteFoodHappinessMultiplier;

    /// <summary>
    /// Applied the same way to the job's ProvideHappiness when the job id is in the employee's
    /// preferences.
    /// </summary>
    [SerializeField] 
    [Tooltip("the multiplier that is used to calcualte job bonus if employee got the best fit job slot")]
    private float m_favoriteJobBonusMultiplier;

    [Tooltip("the bonus that is applied when an employee has the proficiency required in the job slot")]
    [SerializeField] 
    private float m_proficiencyBonus;
    
    /// <summary>
    /// GetHappinessBonusFromEmployees compares each employee's happiness/max ratio with this
    /// cutoff; only the part above it adds to the bonus.
    /// </summary>
    [Tooltip("the bonus that building is going to get from employees happiness. it affects amenities and production points")]
    [Range(0,1)]
    [SerializeField] 
    private float m_buildingBonusFromEmployeeThreshold;
    
    [Tooltip("threshold for the happiness value overcoming which the mastery multiplier applies to the gained mastery points")]
    [Range(0,1)]
    [EnumArray(typeof(VisitorRarityType))]
    [SerializeField] 
    private float[] m_masteryBonusFromHappinessValueThreshold;

    [Tooltip("bonus that is applied to gained mastery points")]
    [SerializeField]
    [EnumArray(typeof(VisitorRarityType))]
    private float[] m_masteryBonusFromHappiness;

    /// <summary>
    /// An out-of-range rarity throws instead of falling back to a default.
    /// </summary>
    public int GetMaxHappiness(VisitorRarityType index) => m_maxHappinessPerRarity[(int)index];

    public float HappinessStepMultiplier => m_happinessStepMultiplier;

    public float HappinessModifierValue1 => m_happinessModifierValue1;

    public float HappinessModifierValue2 => m_happinessModifierValue2;

    public float FavoriteFoodHappinessMultiplier => m_favoriteFoodHappinessMultiplier;

    public float FavoriteJobBonusMultiplier => m_favoriteJobBonusMultiplier;


    public float ProficiencyBonus => m_proficiencyBonus;
    public float BuildingBonusFromEmployeeThreshold => m_buildingBonusFromEmployeeThreshold;

    public float GetMasteryBonusFromHappinessValueThreshold(VisitorRarityType visitorRarity) =>
        m_masteryBonusFromHappinessValueThreshold[(int)visitorRarity];

    public float GetMasteryBonusFromHappiness(VisitorRarityType visitorRarity) =>
        m_masteryBonusFromHappiness[(int)visitorRarity];
}
