/*
 * Declares the asset for equip-item quest objectives: an objective type, the item, a character
 * entity config and an equipment slot are serialized in the inspector and exposed through
 * read-only properties, and SelfCreate builds an EquipItemQuestObjectiveData from a config.
 */
using Game.Combat.Scripts.Equipment.Base;
using Oblelin.Engine.Assets;
using Oblelin.Engine.Events;
using Oblelin.Game.Character;
using Oblelin.Game.Item;
using UnityEngine;

[CreateAssetMenu(fileName = nameof(EquipItemQuestObjectiveConfig), menuName = "Oblelin/Config/Quests/" + nameof(EquipItemQuestObjectiveConfig))]
public class EquipItemQuestObjectiveConfig : QuestObjectiveConfig
{
    [SerializeField]
    private EquipItemQuestObjectiveType m_equipItemQuestObjectiveType;
    public EquipItemQuestObjectiveType EquipItemQuestObjectiveType => m_equipItemQuestObjectiveType;
    
    [SerializeField]
    private ItemConfig m_item;
    public ItemConfig Item => m_item;
    
    [SerializeField]
    private CharacterEntityConfig m_characterEntityConfig;
    public CharacterEntityConfig CharacterEntityConfig => m_characterEntityConfig;
    
    [SerializeField]
    private EquipmentSlot m_equipmentSlot;
    public EquipmentSlot EquipmentSlot => m_equipmentSlot;
    
    /// <summary>
    /// Follows the same factory pattern as the other objective configs, handing the config to the
    /// data constructor.
    /// </summary>
    protected override QuestObjectiveData SelfCreate(QuestObjectiveConfig questObjectiveConfig)
    {
        return new EquipItemQuestObjectiveData(questObjectiveConfig);
    }
}
