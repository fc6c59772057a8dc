using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Character;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI
{
    /// <summary>
    /// Overview basic info.
    /// Contains panels that show info:
    /// masteries, and for non-player characters gender, type and subclass.
    /// </summary>
    public class OverviewBasicInfoPanelUI : UIWidget
    {
        [SerializeField]
        private OverviewEmployeeInfoPanelUI m_employeeInfoPanel;

        [SerializeField]
        private CharacterMasteriesView m_masteriesView;

        /// <summary>
        /// Show all of the info.
        /// </summary>
        public void Setup(Entity entity)
        {
            // Masteries are shown for every character, player or not.
            m_masteriesView.Setup(entity);
            // The employee panel is only for hired non-player characters; the player entity never
            // has it shown, so its setup is skipped rather than fed player data.
            if(!ECS.EntityManager.HasComponent<PlayerCharacterComponent>(entity))
            {
                m_employeeInfoPanel.Setup(entity);
                m_employeeInfoPanel.Show();
            }
            else
            {
                m_employeeInfoPanel.Hide();
            }
            
        }

    }
}
