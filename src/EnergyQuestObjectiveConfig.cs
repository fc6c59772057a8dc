/*
 * Defines an energy quest objective that completes once a configured zone's energy balance exceeds
 * a required value. For the EnergyLevel type the data object listens for energy change events, and
 * each one triggers a fresh balance check through the energy system group; the subscription is
 * removed on completion or when an unfinished objective is torn down.
 */
using Oblelin.Engine.Assets;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.Energy;
using UnityEngine;

[CreateAssetMenu(fileName = nameof(EnergyQuestObjectiveConfig), menuName = "Oblelin/Config/Quests/" + nameof(EnergyQuestObjectiveConfig))]
public class EnergyQuestObjectiveConfig : QuestObjectiveConfig
{
    [SerializeField]
    private EnergyQuestObjectiveType m_energyQuestObjectiveType;
    public EnergyQuestObjectiveType EnergyQuestObjectiveType => m_energyQuestObjectiveType;

    [SerializeField]
    private Zone m_energyTargetZone;
    public Zone EnergyTargetZone => m_energyTargetZone;

    /// <summary>
    /// Defaults to 100; the balance must be strictly above it, so 100 does not complete but 101
    /// does.
    /// </summary>
    [SerializeField]
    private int m_energyBalanceRequired = 100;
    public int EnergyBalanceRequired => m_energyBalanceRequired;
    
    protected override QuestObjectiveData SelfCreate(QuestObjectiveConfig questObjectiveConfig)
    {
        return new EnergyQuestObjectiveData(questObjectiveConfig);
    }
}

public class EnergyQuestObjectiveData : QuestObjectiveData
{
    private EnergyQuestObjectiveConfig m_energyQuestObjectiveConfig;

    public EnergyQuestObjectiveData(QuestObjectiveConfig questObjectiveConfig)
    {
        m_questObjectiveConfig = m_energyQuestObjectiveConfig = (EnergyQuestObjectiveConfig)questObjectiveConfig;

        if (m_energyQuestObjectiveConfig.EnergyQuestObjectiveType == EnergyQuestObjectiveType.EnergyLevel)
        {
            EventBus.AddListener<Oblelin.Engine.Database.ConfigId>(EnergyEvents.ON_ENERGY_CHANGED, OnEnergyChanged);
        }
    }

    public override void DestroyQuestObjectiveData()
    {
        if (QuestObjectiveStatus != QuestObjectiveStatus.Completed)
        {
            if (m_energyQuestObjectiveConfig.EnergyQuestObjectiveType == EnergyQuestObjectiveType.EnergyLevel)
            {
                EventBus.RemoveListener<Oblelin.Engine.Database.ConfigId>(EnergyEvents.ON_ENERGY_CHANGED, OnEnergyChanged);
            }
        }
    }

    protected override void OnQuestObjectiveCompleted()
    {
        base.OnQuestObjectiveCompleted();

        if (m_energyQuestObjectiveConfig.EnergyQuestObjectiveType == EnergyQuestObjectiveType.EnergyLevel)
        {
            EventBus.RemoveListener<Oblelin.Engine.Database.ConfigId>(EnergyEvents.ON_ENERGY_CHANGED, OnEnergyChanged);
        }
    }
    
    /// <summary>
    /// The changed zone's ID is ignored; every change rechecks the configured target zone.
    /// </summary>
    private void OnEnergyChanged(Oblelin.Engine.Database.ConfigId zoneId)
    {
        RetroactiveCompletionCheck();
    }

    /// <summary>
    /// If no EnergySystemGroup exists nothing happens and the objective waits for a later check.
    /// The balance is read by EnergyTargetZone's Id, so that zone must be assigned.
    /// </summary>
    protected override void RetroactiveCompletionCheck()
    {
        var updateSystem = ECS.GetExistingSystem<EnergySystemGroup>();
        if (updateSystem != null && updateSystem.GetEnergyBalance(m_energyQuestObjectiveConfig.EnergyTargetZone.Id) > m_energyQuestObjectiveConfig.EnergyBalanceRequired)
        {
            CompleteQuestObjective();
        }
    }
}
