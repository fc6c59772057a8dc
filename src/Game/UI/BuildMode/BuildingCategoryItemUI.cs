/*
 * A widget that shows a building category title, set either from a building group's general-info
 * name or directly from a localized string.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Building;
using UnityEngine;

namespace Game.UI.BuildMode
{
    using I2.Loc;

    public class BuildingCategoryItemUI : UIWidget, ISetupable<BuildingGroupConfig>
                                          , ISetupable<LocalizedString>
    {
        [SerializeField]
        private TextTarget m_buildingCategoryTitle;

        public void Setup(BuildingGroupConfig data)
        {
            m_buildingCategoryTitle.Set(data.GeneralInfo.Name);
        }

        public void Setup(LocalizedString data)
        {
            m_buildingCategoryTitle.Set(data);
        }
    }
}
