/*
 * Opens a lootbox on interaction, reports the interaction finished, awards any research mastery
 * points the lootbox carries to the interacting character, and then deactivates itself so the box
 * is used once.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.Interactions;
using Game.Character.Scripts.Mastery;
using Game.General.Scripts.Player.Base;
using UnityEngine;
using Unity.Entities;

namespace Oblelin.Game.Building.Interactions
{
    public class LootboxInteractionExecutor : BaseInteractionExecutor
    {
        [SerializeField]
        private LootboxLogic m_lootboxLogic;

        public override void OnInteractStart(global::General.DataStructures.MapNullable<BaseCharacterLogic> character)
        {
            m_lootboxLogic.OpenLootbox();
            InvokeOnFinished();

            DispatchMasteryData(character);
            gameObject.SetActive(false);
        }

        private void DispatchMasteryData(global::General.DataStructures.MapNullable<BaseCharacterLogic> character)
        {
            const NonCombatMasteryType researchMasteryType = NonCombatMasteryType.Research;

            int masteryPointsToAdd = m_lootboxLogic.PickUpMasteryPoints;
            // Lootboxes with zero or negative mastery points broadcast nothing.
            if (masteryPointsToAdd <= 0)
            {
                return;
            }

            Entity characterEntity = character.Value.CharacterEntity;
            var masteryData = (characterEntity, researchMasteryType, masteryPointsToAdd);

            // The character entity is passed both in the payload and as the broadcast's last
            // argument.
            EventBus.Broadcast(MasteryEvents.NONCOMBAT_MASTERY_POINTS_RECEIVED,
                (masteryData.Item1, masteryData.Item2, masteryData.Item3),
                characterEntity);
        }
    }
}
