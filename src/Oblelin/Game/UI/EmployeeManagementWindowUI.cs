/*
 * A modal window that hands a building entity to its view receiver. The close button's listener is
 * attached before the window is shown and removed before it is hidden, so the listener exists only
 * while the window is up.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using TMPro;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class EmployeeManagementWindowUI : UIModalWindow
    {
        [Header("general building info")]
        [SerializeField]
        private DataReceiver<Entity> m_buildingView;
        [SerializeField]
        private OblelinButton m_closeButton;


        public void Setup(Entity buildingEntity)
        {
            m_buildingView.Setup(buildingEntity);
        }

        protected override void OnBeforeShow()
        {
            // The close button removes the whole window rather than only hiding it.
            m_closeButton.OnClick.AddListener(RemoveWinodw);
        }

        protected override void BeforeHidden()
        {
            m_closeButton.OnClick.RemoveListener(RemoveWinodw);
        }
    }
}
