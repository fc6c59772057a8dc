/*
 * A modal window for a building. Setup hands the building entity to the basic info header and to
 * the entity view dispatcher.
 */
using UnityEngine;
using Oblelin.Engine.UI;
using Unity.Entities;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Item;
using static Oblelin.Game.UI.MainHUD;
using Oblelin.Game.Visitor;
using Oblelin.Engine;

namespace Oblelin.Game.UI
{
    public class EmployeeHiringWindowUI : UIModalWindow
    {
#pragma warning disable CS0649

        [Header("general building info")]
        [SerializeField]
        private BuildingBasicInfoUI m_buildingInfoHeader = default;

        [SerializeField]
        private OblelinButton m_closeButton = default;

        [SerializeField]
        private EntityViewDispatcher m_buildingDataDispatcher = default;

#pragma warning restore CS0649

        public void Setup(Entity buildingEntity)
        {
            m_buildingInfoHeader.Setup(buildingEntity);
            m_buildingDataDispatcher.Setup(buildingEntity);
        }

        /// <summary>
        /// The close listener is added before each show and removed before hiding, so repeated
        /// openings do not stack listeners.
        /// </summary>
        protected override void OnBeforeShow()
        {
            m_closeButton.OnClick.AddListener(RemoveWinodw);
        }

        protected override void BeforeHidden()
        {
            m_closeButton.OnClick.RemoveListener(RemoveWinodw);
        }
    }
}
