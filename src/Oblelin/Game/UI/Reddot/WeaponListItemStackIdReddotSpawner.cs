/*
 * A reddot spawner for equipment buttons in a list. It pairs each button's data pack with its
 * equipment item's InstanceID, which matches the ID-keyed dots set by the item reddot handler.
 */
using Oblelin.Engine.UI;
using Oblelin.Engine.UI.Reddot;
using Oblelin.Game.Item;
using Oblelin.Game.Character.UI;

namespace Oblelin.Game.UI.Reddot
{
    public class WeaponListItemStackIdReddotSpawner : ListViewDataPairReddotUISpawner<EquipmentItemButton.DataPack, ItemInstanceID>
    {
        protected override ItemInstanceID TargetData
        {
            get
            {
                var dataPack = SourceData;
                return dataPack.EquipmentItemInstance.InstanceID;
            }
        }
    }
}
