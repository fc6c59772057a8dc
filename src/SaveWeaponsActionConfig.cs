/*
 * Config action that copies the first two entries of the player's equipment buffer into the
 * current mission's saved primary and secondary weapon slots. It does nothing when there is no
 * player or no MissionLogic instance.
 */
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Combat.Missions;
using Game.Combat.Scripts.Equipment.Base;
using Game.General.Scripts.Player;
using Unity.Entities;
using UnityEngine;

[CreateAssetMenu(fileName = "SaveWeaponsActionConfig", menuName = "Oblelin/Config/Actions/SaveWeaponsActionConfig")]
public class SaveWeaponsActionConfig : ActionConfig
{
    public override void ExecuteAction()
    {
        // Runs the base ActionConfig behaviour before the copy.
        base.ExecuteAction();
        if (GameData.Instance.TryGetPlayer(out var playerGo))
        {
            // The buffer belongs to the ECS entity that the player's PlayerCharacterLogic points
            // to.
            var equipmentBuffer = ECS.GetDynamicBuffer<EquipmentBufferData>(playerGo.GetComponent<PlayerCharacterLogic>().CharacterEntity);
            MissionLogic missionLogic = MissionLogic.Instance;
            if (missionLogic != null)
            {
                MissionData missionData = missionLogic.MissionData;
                // Expects the buffer to hold at least two entries, with index 0 as primary and
                // index 1 as secondary.
                missionData.SavedPrimaryWeapon = equipmentBuffer[0];
                missionData.SavedSecondaryWeapon = equipmentBuffer[1];
            }
        }
    }
}
