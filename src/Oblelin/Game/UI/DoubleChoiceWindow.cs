/*
 * A two-button confirm/cancel dialog. Setup fills in the message, its localization parameters, the
 * two button labels and the two callbacks. OnOpen and OnClose attach and detach the button
 * listeners and toggle the buttons' interactability, so clicks only act while the screen is open.
 * Confirm runs its callback and then closes the screen. Cancel goes through the OnCancel override,
 * so its callback runs before the base cancel handling.
 */
using Oblelin.Engine.UI;
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Game.UI
{

    /// <summary>
    /// 二选一选择框
    /// </summary>
    public class DoubleChoiceWindow : UIScreen
    {
        [SerializeField]
        TextTarget m_content;
        [SerializeField]
        LocalizationParamsManager m_contentParamsManager;

        [SerializeField]
        TextTarget m_confirmText;

        [SerializeField]
        TextTarget m_cancelText;

        [SerializeField]
        LocalizedString m_defaultConfirmText;

        [SerializeField]
        LocalizedString m_defaultCancelText;

        [SerializeField]
        OblelinButton m_confirmButton;

        [SerializeField]
        OblelinButton m_cancelButton;

        Action m_confirmAction;

        Action m_cancelAction;


        /// <summary>
        /// Every argument is optional. A null contentKey leaves whatever content text was set
        /// before. Null label arguments fall back to the serialized default labels, and null
        /// callbacks are skipped by the null-conditional invoke.
        /// </summary>
        public void Setup(
            string contentKey = null, 
            List<LocalizationParamsManager.ParamValue> contentParams = null,
            LocalizedString? confirmText = null,
            LocalizedString? cancelText = null,
            Action onConfirm = null,
            Action onCancel = null)
        {
            if ( contentKey != null )
            {
                if ( contentParams != null )
                {
                    // Each parameter is written into the params manager before the key is set on
                    // the content text, so the values are already in place when the content
                    // changes. A null or empty value is stored as an empty string.
                    for ( var i = 0; i < contentParams.Count; ++i )
                    {
                        var pval = contentParams[i];

                        var pValue = pval.Value;
                        if ( string.IsNullOrEmpty( pval.Value ) )
                        {
                            pValue = string.Empty;
                        }

                        m_contentParamsManager.SetParameterValue( pval.Name, pValue, true );
                    }
                }
                m_content.Set( contentKey );
            }

            m_confirmText.Set( confirmText ?? m_defaultConfirmText );
            m_cancelText.Set( cancelText ?? m_defaultCancelText );

            m_confirmAction = onConfirm;
            m_cancelAction = onCancel;
        }


        protected override void OnOpen()
        {
            base.OnOpen();
            m_confirmButton.OnClick.AddListener( ConfirmAction );
            m_cancelButton.OnClick.AddListener( CancelAction );
            m_confirmButton.Interactable = true;
            m_cancelButton.Interactable = true;
        }

        protected override void OnClose()
        {
            base.OnClose();

            m_confirmButton.OnClick.RemoveListener( ConfirmAction );
            m_cancelButton.OnClick.RemoveListener( CancelAction );
            m_confirmButton.Interactable = false;
            m_cancelButton.Interactable = false;
        }

        private void ConfirmAction()
        {
            m_confirmAction?.Invoke();
            CloseScreen();
        }


        /// <summary>
        /// The cancel button reaches this through CancelAction, and any base-class path that calls
        /// OnCancel runs the same way: the cancel callback first, then the base handling.
        /// </summary>
        protected override void OnCancel()
        {
            m_cancelAction?.Invoke();
            base.OnCancel();
        }

        private void CancelAction()
        {
            OnCancel();
        }
    }
}
