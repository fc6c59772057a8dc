/*
 * Promotion objective that completes when the player's level reaches the configured requirement.
 * While the objective is active, base-class SetStatus registers a listener for the player's
 * level-changed event. Each event reads the level from the player's BaseLevelData component and
 * calls CompletePromotionObjective once it meets the threshold.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Character;
using Game.Character.Scripts.Level;
using Unity.Entities;

public class PlayerLevelPromotionObjectiveData : PromotionObjectiveData
{
    // First level should be 1
    private int m_playerLevel = 1;

    private PlayerLevelPromotionObjectiveConfig m_playerLevelPromotionObjectiveConfig;

    public PlayerLevelPromotionObjectiveData(PromotionObjectiveConfig promotionObjectiveConfig) : base(promotionObjectiveConfig)
    {
        m_playerLevelPromotionObjectiveConfig = (PlayerLevelPromotionObjectiveConfig)promotionObjectiveConfig;
    }

    protected override void RegisterEvents()
    {
        EventBus.WithContext(Singleton<GameData>.Instance.PlayerEntity).AddListener<Entity>(CharacterEvents.LEVEL_CHANGED, OnPlayerLevelChanged);
    }

    protected override void UnregisterEvents()
    {
        EventBus.WithContext(Singleton<GameData>.Instance.PlayerEntity).RemoveListener<Entity>(CharacterEvents.LEVEL_CHANGED, OnPlayerLevelChanged);
    }

    private void OnPlayerLevelChanged(Entity character)
    {
        // The event's entity argument is ignored, and the level is always read from the player
        // entity.
        Entity playerEntity = Singleton<GameData>.Instance.PlayerEntity;
        BaseLevelData baseLevelData = ECS.EntityManager.GetComponentObject<BaseLevelData>(playerEntity);

        m_playerLevel = baseLevelData.Level;

        if (m_playerLevel >= m_playerLevelPromotionObjectiveConfig.PlayerLevelRequired)
        {
            CompletePromotionObjective();
        }
    }
}
