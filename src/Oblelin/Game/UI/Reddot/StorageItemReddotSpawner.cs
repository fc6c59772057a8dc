/*
 * A reddot spawner for list entries that show storage item stacks. It pairs each entry with its
 * stack's InstanceID, tries to spawn a dot on enable if that context is lit, and destroys the dot
 * on disable.
 */
using Oblelin.Engine.UI.Reddot;
using Oblelin.Game.Item;

namespace Oblelin.Game.UI.Reddot
{
    public class StorageItemReddotSpawner : ListViewDataPairReddotUISpawner<ItemStackInstance, ItemInstanceID>
    {
        protected override ItemInstanceID TargetData
        {
            get
            {
                return SourceData.InstanceID;
            }
        }

        protected override void OnMonoEnable()
        {
            base.OnMonoEnable();
            SpawnIfContextActivated(false);
        }

        protected override void OnMonoDisable()
        {
            base.OnMonoDisable();
            DestoryDot(false);
        }
    }

}
