/*
 * Action asset that equips the configured equipment item on the player, either through the
 * equipment assignment system or as a temporary weapon replacement. Nothing happens if GameData
 * cannot supply a player object.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Game.Equipment;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Game.Combat.Scripts.Equipment.Base;
using Game.General.Scripts.Player;
using UnityEngine;

[CreateAssetMenu(fileName = nameof(EquipItemActionConfig), menuName = "Oblelin/Config/Actions/" + nameof(EquipItemActionConfig))]
public class EquipItemActionConfig : ActionConfig
{
    #region Fields

    /// <summary>
    /// Only the temporary path uses the level; the inventory path ignores it.
    /// </summary>
    [SerializeField]
    [Min(1)]
    private int m_level = 1;

    [SerializeField]
    private bool m_assignATemporaryEquipment;

    [SerializeField]
    private EquipmentItemConfig m_itemConfig;

    [SerializeField]
    private EquipmentSlot m_equipmentSlot;

    #endregion

    #region Public Methods

    public override void ExecuteAction()
    {
        base.ExecuteAction();

        if (Singleton<GameData>.Instance.TryGetPlayer(out GameObject player))
        {
            PlayerCharacterLogic weaponHolder = player.GetComponent<PlayerCharacterLogic>();
            if (!m_assignATemporaryEquipment)
            {
                // Equip a equipment from the player inventory
                List<ItemStackInstance> itemStackInstanceList = new List<ItemStackInstance>();
                // Fills the list with warehouse stacks whose item config id matches the configured
                // item.
                Singleton<InventorySystem>.Instance.GetStorage(StorageType.Warehouse).GetItemInstances(StorageExtension.IfItemConfigIdMatch(m_itemConfig.Id), in itemStackInstanceList);

                // Uses the first matching stack; when the warehouse holds none, a fresh stack of
                // quantity 1 is created so the item is still equipped.
                ItemStackInstance itemStackInstance = itemStackInstanceList.Count > 0 ? itemStackInstanceList[0] : new ItemStackInstance(m_itemConfig, 1);
                Singleton<EquipmentAssignSystem>.Instance.GiveEquipmentTo(itemStackInstance, weaponHolder.CharacterEntity, m_equipmentSlot);
            }
            else
            {
                // Assign a temporary equipment
                weaponHolder.ReplaceWeapon(m_itemConfig, m_equipmentSlot, m_level);
            }
        }
    }

    #endregion
}
