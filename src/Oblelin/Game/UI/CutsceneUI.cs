using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Cutscene;
using Oblelin.Game.Input;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Oblelin.Game.UI
{
    public class CutsceneUI : UIWidget
    {
        [SerializeField] private UIWidget m_pressEscWidget;

        private bool m_showButton;

        private void OnEnable()
        {
            InputManager.UI.Cancel.performed += OnCancelKey;
            MonoSingleton<InputManager>.Instance.SetOnlyUI   (this, active: true);
            MonoSingleton<InputManager>.Instance.SetUICancelOnly(this, active: true);
        }
        
        protected override void OnBeforeShow()
        {
            base.OnBeforeShow();
            
            m_pressEscWidget.HideInstant();
            m_showButton = false;
        }

        private void OnCancelKey(InputAction.CallbackContext obj)
        {
            if (m_showButton == false)
            {
                m_showButton = true;
                m_pressEscWidget.Show();
            }
            else
            {
                SkipCinematic();
            }
        }

        private void OnDisable()
        {
            MonoSingleton<InputManager>.Instance.SetUICancelOnly(this, active: false);
            MonoSingleton<InputManager>.Instance.SetOnlyUI(this, active: false);
            InputManager.UI.Cancel.performed -= OnCancelKey;
        }

        public void SkipCinematic()
        {
            if (m_showButton)
            {
                CutsceneLogic.Skip();
            }
        }
    }
}
