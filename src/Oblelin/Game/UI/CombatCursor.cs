using System;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Game.General.Scripts.Player;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class CombatCursor : UIWidget, IUICustomEventProvider
    {
        enum CombatCursorState
        {
            CursorShoot     = 1 << 20,
            CursorReloading = 1 << 21
        }

        [SerializeField]
        private RectTransform       m_reloadCircle;
        [SerializeField]
        private float               m_rotateAnglePerFrame;

        private ReloadBehaviour[]   m_reloadBehaviours;
        private bool                m_reloading;

        private PlayerAnimationLogic    m_playerAnimationLogic;

        public Type AdditionalEvents { get { return typeof(CombatCursorState); } }

        private void Update()
        {
            if (m_playerAnimationLogic && m_playerAnimationLogic.IsReloading)
            {
                m_reloading = true;
                m_dispatcher.Dispatch((UIEventMask)CombatCursorState.CursorReloading, true);
                m_reloadCircle.Rotate(Vector3.back, m_rotateAnglePerFrame);
            }
            else
            {
                m_reloading = false;
                m_dispatcher.Dispatch((UIEventMask)CombatCursorState.CursorReloading, false);
                m_reloadCircle.localRotation = Quaternion.identity;
            }
        }

        private void OnEnable()
        {
            if (!GameData.Instance.TryGetPlayer(out GameObject player))
                return;

            m_playerAnimationLogic = player.GetComponent<PlayerAnimationLogic>();

            m_reloading = false;

            EventBus.WithContext(player).AddListener(UIEvents.ON_PLAYER_SHOOT, OnShoot);
        }

        private void OnDisable()
        {
            if (GameData.Instance.TryGetPlayer(out GameObject player))
                EventBus.WithContext(player).RemoveListener(UIEvents.ON_PLAYER_SHOOT, OnShoot);
        }

        private void OnShoot()
        {
            if (m_reloading)
                return;

            m_dispatcher.Dispatch((UIEventMask)CombatCursorState.CursorShoot, false, true);
            m_dispatcher.Dispatch((UIEventMask)CombatCursorState.CursorShoot, true);
        }
    }
}
