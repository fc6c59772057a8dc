/*
 * Button for one item type group; each refresh sets its label from the group's localized name,
 * whatever the animation flags are.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using System.Threading;
using UnityEngine;


namespace Oblelin.Game.UI
{
    public class ItemTypeMaskSelectorButton : ViewUI<ItemTypeFlagsGroup>
    {
        [SerializeField]
        private LabelView m_itemTypeLoc = null;

        protected override void Refresh(IAnimationProcess process, bool refresh, CancellationToken cancellationToken)
        {
            UpdateToggleText();
        }

        private void UpdateToggleText()
        {
            m_itemTypeLoc.Setup(Data.GroupNameLoc);
        }
    }
}
