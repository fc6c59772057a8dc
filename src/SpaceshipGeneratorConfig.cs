/*
 * Singleton asset, created from the editor menu, holding the visitor-ship settings the generator
 * reads: the addressable ship prefab and integer ranges for stay length, passenger count and ships
 * per day. Each range is sampled separately wherever the generator uses it.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;
using Oblelin.Engine;

[CreateAssetMenu(menuName = "Oblelin/Spaceship/SpaceshipGeneratorConfig")]
public class SpaceshipGeneratorConfig : SingletonScriptableObject<SpaceshipGeneratorConfig>
{
    [SerializeField] 
    private AssetReference m_prefab;
    public AssetReference Prefab => m_prefab;

    [SerializeField] 
    private SerializedRangeInt m_remainingDays;
    public SerializedRangeInt RemainingDays => m_remainingDays;
    
    [SerializeField] 
    private SerializedRangeInt m_passengerNum;
    public SerializedRangeInt PassengerNum => m_passengerNum;

    [SerializeField] 
    private SerializedRangeInt m_generateNum;
    public SerializedRangeInt GenerateNum => m_generateNum;
}
