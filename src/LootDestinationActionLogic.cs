/*
 * Scene component that points loot at a chosen transform, or resets the target through GameData's
 * drone setter.
 */
using Oblelin.Engine;
using UnityEngine;

public class LootDestinationActionLogic : ActionLogic
{
    #region Fields

    [SerializeField]
    private LootDestinationActionType m_lootDestinationActionType;

    [SerializeField]
    private Transform m_lootDestinationTarget;

    #endregion

    #region Public Methods

    public override void ExecuteAction()
    {
        switch (m_lootDestinationActionType)
        {
            case LootDestinationActionType.SetLootDestination:
                Singleton<GameData>.Instance.LootDestinationTarget = m_lootDestinationTarget;
                break;

            case LootDestinationActionType.ResetLootDestination:
                // Reset delegates to GameData, so this component needs no reference to the drone.
                Singleton<GameData>.Instance.SetDroneLootDestinationTarget();
                break;
        }
    }

    #endregion
}
