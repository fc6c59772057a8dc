/*
 * Sets a building group's localized name as the tooltip header, taking it from the category's UI
 * pack. An unknown category logs an error and uses a default pack.
 */
using Oblelin.Engine.UI;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class BuildingGroupTooltip
        : UIWidget,
            ISetupable<BasePlanningUIConfig.Category>
    {
        [SerializeField]
        private I2.Loc.Localize m_headerLoc;

        public void Setup(BasePlanningUIConfig.Category groupType)
        {
            var uiPack = BasePlanningUIConfig.GetCategoryUIPack(groupType);
            m_headerLoc.SetLocalizedString(uiPack.CategoryName);
        }
    }
}
