/*
 * Turns recycler events into completion of a single quest objective. The constructor reads the
 * recycle type from the config and subscribes one handler. Disassembly and salvage events both
 * lead to RecycleCompleted, which checks the recycled item against an optional target. Energy
 * events compare the produced amount with a threshold. Completion unsubscribes that same handler,
 * and teardown unsubscribes it only if completion has not already done so. The two removal
 * switches must therefore stay in step with the subscribing switch.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.Item;
using Oblelin.Game.Production;
using Oblelin.Game.Production.Recycling;

public class RecycleQuestObjectiveData : QuestObjectiveData
{
    /// <summary>
    /// Typed view of the same config the base class stores, so recycle-only fields can be read
    /// without casting again.
    /// </summary>
    RecycleQuestObjectiveConfig m_recycleQuestObjectiveConfig;    
    public RecycleQuestObjectiveData(QuestObjectiveConfig questObjectiveConfig):base(questObjectiveConfig)
    {
        m_questObjectiveConfig
            =
        m_recycleQuestObjectiveConfig
            = (RecycleQuestObjectiveConfig) questObjectiveConfig;

        // A recycle type not listed here subscribes no handler, so such an objective cannot
        // complete through recycler events.
        switch (m_recycleQuestObjectiveConfig.RecycleQuestObjectiveType)
        {
            case RecycleType.Disassemble:
                EventBus.AddListener<ItemQuantity>(RecyclerEvents.ON_DISASSEMBLED, OnItemsDisassembled);
                break;

            case RecycleType.Salvage:
                EventBus.AddListener<ItemQuantity>(RecyclerEvents.ON_SALVAGED, OnItemsSalvaged);
                break;

            case RecycleType.ProduceElectricity:
                EventBus.AddListener<int>(RecyclerEvents.ON_ENERGY_PRODUCED, OnEnergyProduced);
                break;
        }

    }

    public override void DestroyQuestObjectiveData()
    {
        // Skipped once completed, since OnQuestObjectiveCompleted has already removed the
        // listener.
        if (QuestObjectiveStatus != QuestObjectiveStatus.Completed)
        {
            switch (m_recycleQuestObjectiveConfig.RecycleQuestObjectiveType)
            {
                case RecycleType.Disassemble:
                    EventBus.RemoveListener<ItemQuantity>(RecyclerEvents.ON_DISASSEMBLED, OnItemsDisassembled);
                    break;

                case RecycleType.Salvage:
                    EventBus.RemoveListener<ItemQuantity>(RecyclerEvents.ON_SALVAGED, OnItemsSalvaged);
                    break;

                case RecycleType.ProduceElectricity:
                    EventBus.RemoveListener<int>(RecyclerEvents.ON_ENERGY_PRODUCED, OnEnergyProduced);
                    break;
            }
        }
    }

    protected override void OnQuestObjectiveCompleted()
    {
        base.OnQuestObjectiveCompleted();
        switch (m_recycleQuestObjectiveConfig.RecycleQuestObjectiveType)
        {
            case RecycleType.Disassemble:
                EventBus.RemoveListener<ItemQuantity>(RecyclerEvents.ON_DISASSEMBLED, OnItemsDisassembled);
                break;

            case RecycleType.Salvage:
                EventBus.RemoveListener<ItemQuantity>(RecyclerEvents.ON_SALVAGED, OnItemsSalvaged);
                break;

            case RecycleType.ProduceElectricity:
                EventBus.RemoveListener<int>(RecyclerEvents.ON_ENERGY_PRODUCED, OnEnergyProduced);
                break;
        }
    }

    void OnItemsDisassembled(ItemQuantity itemQuantity)
    {
        RecycleCompleted(itemQuantity);
    }

    void OnItemsSalvaged(ItemQuantity itemQuantity)
    {
        RecycleCompleted(itemQuantity);
    }

    void RecycleCompleted(ItemQuantity itemQuantity)
    {
        ItemConfig item = itemQuantity.Config;

        // A null target item means any recycled item counts; otherwise only an item with the same
        // Id completes the objective.
        if (m_recycleQuestObjectiveConfig.TargetItemConfig == null || m_recycleQuestObjectiveConfig.TargetItemConfig.Id == item.Id)
        {
            CompleteQuestObjective();
        }
    }

    void OnEnergyProduced(int amount)
    {
        // Each event is judged on its own with no running total: with a target of 50, two events
        // of 30 each leave the objective incomplete.
        if (amount >= m_recycleQuestObjectiveConfig.TargetEnergyAmount)
        {
            CompleteQuestObjective();
        }
    }
}
