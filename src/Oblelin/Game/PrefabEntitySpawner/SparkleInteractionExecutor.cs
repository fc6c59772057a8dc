/*
 * Handles a character picking up a sparkle. The controller picks up first, then the interaction is
 * reported finished, research mastery points are broadcast for that character's entity, and the
 * sparkle's GameObject is deactivated.
 */
using Oblelin.Engine.Events;
using Game.Character.Scripts.Mastery;
using Oblelin.Game.Interactions;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using UnityEngine;

namespace Oblelin.Game.PrefabEntitySpawner
{
  public class SparkleInteractionExecutor : BaseInteractionExecutor
  {
    [SerializeField] 
    private SparkleController m_controller;
    
    public override void OnInteractStart(MapNullable<BaseCharacterLogic> character)
    {
      m_controller.PickUp();
      InvokeOnFinished();

      DispatchMasteryData(character);

      gameObject.SetActive(false);
    }

    private void DispatchMasteryData(MapNullable<BaseCharacterLogic> character)
    {
      var characterEntity = character.Value.CharacterEntity;
      var masteryPoints = m_controller.Config.MasteryPoints;
      // The middle tuple element is named after the enum value. The broadcast casts the points to
      // float, so a config value of 1 is sent as 1f.
      var data = (characterEntity, NonCombatMasteryType.Research, masteryPoints);
      EventBus.Broadcast(
          MasteryEvents.NONCOMBAT_MASTERY_POINTS_RECEIVED, (data.characterEntity, data.Research, (float) data.masteryPoints), characterEntity);
    }
  }
}
