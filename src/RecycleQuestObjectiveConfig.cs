/*
 * A config asset for recycle objectives that exposes a recycle type, a target item and a target
 * energy amount as read-only properties. Its SelfCreate override makes objectives built from this
 * asset RecycleQuestObjectiveData instances.
 */
using Oblelin.Game.Item;
using Oblelin.Game.Production;
using UnityEngine;

[CreateAssetMenu(fileName = "RecycleQuestObjectiveConfig", menuName = "Oblelin/Config/Quests/RecycleQuestObjectiveConfig")]
public class RecycleQuestObjectiveConfig : QuestObjectiveConfig
{
    [SerializeField]
    private RecycleType m_recycleQuestObjectiveType;
    
    [SerializeField]
    private ItemConfig m_targetItemConfig;

    [SerializeField]
    private int m_targetEnergyAmount;

    public RecycleType RecycleQuestObjectiveType => m_recycleQuestObjectiveType;
    public ItemConfig TargetItemConfig => m_targetItemConfig;
    public int TargetEnergyAmount => m_targetEnergyAmount;
    
    /// <summary>
    /// Builds the data from the config it is given, not from this instance.
    /// </summary>
    protected override QuestObjectiveData SelfCreate(QuestObjectiveConfig questObjectiveConfig)
    {
        return new RecycleQuestObjectiveData(questObjectiveConfig);
    }
}
