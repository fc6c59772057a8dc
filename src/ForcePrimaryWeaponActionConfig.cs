/*
 * Action asset that forces a given weapon item into the player's primary slot and then removes the
 * secondary weapon. Non-weapon configs are rejected with an error. Removal waits until the weapon
 * logic is on index 0, either immediately or through a one-shot ActiveWeaponChanged handler.
 */
using Oblelin.Engine;
using Oblelin.Game.Equipment;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Game.Combat.Scripts.Equipment.Base;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.General.Scripts.Player;
using UnityEngine;

[CreateAssetMenu(fileName = nameof(ForcePrimaryWeaponActionConfig), menuName = "Oblelin/Config/Actions/" + nameof(ForcePrimaryWeaponActionConfig))]
public class ForcePrimaryWeaponActionConfig : ActionConfig
{
    #region Fields

    [SerializeField]
    private EquipmentItemConfig m_itemConfig;

    [Min(1)]
    [SerializeField]
    private int m_level = 1;

    #endregion

    #region Public Methods

    public override void ExecuteAction()
    {
        base.ExecuteAction();

        // Only weapon equipment is accepted; anything else logs and aborts before the player is
        // touched.
        if (m_itemConfig.EquipmentConfig is not BaseWeaponConfig)
        {
            Debug.LogError("The config is not for a weapon.");
            return;
        }

        if (Singleton<GameData>.Instance.TryGetPlayer(out GameObject player))
        {
            PlayerCharacterLogic playerLogic = player.GetComponent<PlayerCharacterLogic>();
            
            // Force the player equipment on the primary slot
            ItemStackInstance itemStackInstance = new ItemStackInstance(m_itemConfig, 1, m_level);
            // A new stack of one at the configured level is created rather than taken from the
            // inventory.
            Singleton<EquipmentAssignSystem>.Instance.GiveEquipmentTo(itemStackInstance, Singleton<GameData>.Instance.PlayerEntity, EquipmentSlot.PrimaryWeapon);
            
            // We remove the secondary weapon
            void ThenRemoveSecondaryWeapon(int i, BaseWeapon w)
            {
                playerLogic.WeaponLogic.ActiveWeaponChanged -= ThenRemoveSecondaryWeapon;
                Singleton<EquipmentAssignSystem>.Instance.RemoveEquipmentFrom(Singleton<GameData>.Instance.PlayerEntity, EquipmentSlot.SecondaryWeapon);
            }
            
            // Index 0 is the weapon the player is switched to before the secondary is dropped.
            int leftIndex = 0;
            // If another index is active, subscribe first and then Enable so the change event is
            // caught; the handler unsubscribes itself, so it runs only once.
            if (playerLogic.WeaponLogic.ActiveWeaponIndex != leftIndex)
            {
                playerLogic.WeaponLogic.ActiveWeaponChanged += ThenRemoveSecondaryWeapon;
                playerLogic.WeaponLogic.Enable(leftIndex);
            }
            else
            {
                // Already on index 0, so remove at once; the handler ignores both arguments.
                ThenRemoveSecondaryWeapon(-1, null);
            }
        }
    }

    #endregion
}
