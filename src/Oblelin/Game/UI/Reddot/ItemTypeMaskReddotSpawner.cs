/*
 * Before new source data is applied, builds the reddot path from the prefix, the split character
 * and the group's English name.
 */
using Oblelin.Engine.UI;
using Oblelin.Engine.UI.Reddot;
using Oblelin.Game.Item;
using UnityEngine;

namespace Oblelin.Game.UI.Reddot
{
    public class ItemTypeMaskReddotSpawner : ListViewReddotUISpawner<ItemTypeFlagsGroup>
    {
        [SerializeField]
        [UITag]
        private string m_tagPrefix;

        protected override void BeforeSourceDataChanged()
        {
            Tag.RefTag = $"{m_tagPrefix}{ReddotUtils.SPLIT_CHAR}{SourceData.GroupNameLoc.GetEnglishString()}";
        }
    }
}
