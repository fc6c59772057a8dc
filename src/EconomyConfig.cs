/*
 * Holds economy tuning values in a singleton ScriptableObject asset created from the asset menu,
 * and exposes each serialized field through a read-only property.
 */
#region

using UnityEngine;
using Oblelin.Engine;

#endregion

[CreateAssetMenu(menuName = "Oblelin/EconomyConfig")]
public class EconomyConfig : SingletonScriptableObject<EconomyConfig>
{
    /// <summary>
    /// Stored values are keyed by these field names, so renaming a field drops its value from
    /// existing assets unless the old name is kept with FormerlySerializedAs.
    /// </summary>
    [SerializeField] float m_preferedFoodBouns;
    [SerializeField] float m_preferedShoppingBouns;
    [SerializeField] float m_shopSellingBouns;
    [SerializeField, Tooltip("Describe the shoping probability of a visitor per day")] 
    float m_shoppingProbability;
    [SerializeField, Tooltip("Describe the shoping probability of a visitor per day if there is his prefered items")] 
    float m_preferedShoppingProbability;
    [SerializeField] int m_basicHireFee;
    [SerializeField] int m_hireFeePerLevel;
    [SerializeField] int m_basicWealth;
    [SerializeField] int m_weathPerLevel;
    [SerializeField] int m_defaultShopCapacity;

    public float PreferedFoodBouns => m_preferedFoodBouns;
    public float PreferedShoppingBouns => m_preferedShoppingBouns;
    public float ShopSellingBouns => m_shopSellingBouns;
    public float ShoppingProbability => m_shoppingProbability;
    public float PreferedShoppingProbability => m_preferedShoppingProbability;
    public int BasicHireFee => m_basicHireFee;
    public int HireFeePerLevel => m_hireFeePerLevel;
    public int BasicWealth => m_basicWealth;
    /// <summary>
    /// Exposes m_weathPerLevel under the name WealthPerLevel; the serialized field name must stay
    /// as it is for existing assets to keep their value.
    /// </summary>
    public int WealthPerLevel => m_weathPerLevel;
    public int DefaultShopCapacity => m_defaultShopCapacity;
}
