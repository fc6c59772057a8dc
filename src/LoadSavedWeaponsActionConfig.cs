/*
 * Action asset that restores the primary and secondary weapons saved in the current mission's data
 * onto the player entity.
 */
using Oblelin.Engine;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.Equipment;
using Game.Combat.Scripts.Equipment.Base;
using UnityEngine;

[CreateAssetMenu(fileName = nameof(LoadSavedWeaponsActionConfig), menuName = "Oblelin/Config/Actions/" + nameof(LoadSavedWeaponsActionConfig))]
public class LoadSavedWeaponsActionConfig : ActionConfig
{
    #region Public Methods

    public override void ExecuteAction()
    {
        base.ExecuteAction();

        MissionLogic missionLogic = MonoSingleton<MissionLogic>.Instance;

        // Does nothing when no MissionLogic instance exists.
        if (missionLogic != null)
        {
            MissionData missionData = missionLogic.MissionData;

            // Each slot is restored from its own saved item instance id, primary first, then
            // secondary.
            Singleton<EquipmentAssignSystem>.Instance.GiveMaybeEmptyEquipmentTo(missionData.SavedPrimaryWeapon.ItemInstanceID, Singleton<GameData>.Instance.PlayerEntity, EquipmentSlot.PrimaryWeapon);
            Singleton<EquipmentAssignSystem>.Instance.GiveMaybeEmptyEquipmentTo(missionData.SavedSecondaryWeapon.ItemInstanceID, Singleton<GameData>.Instance.PlayerEntity, EquipmentSlot.SecondaryWeapon);
        }
    }

    #endregion
}
