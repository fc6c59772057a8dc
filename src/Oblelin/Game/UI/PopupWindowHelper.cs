/*
 * Singleton entry point that pushes a DoubleChoiceWindow with TransitionType.DontHide. It forwards
 * every argument unchanged to the window's Setup through the push callback.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class PopupWindowHelper : MonoSingleton<PopupWindowHelper>
    {
        public void ShowDoubleChoice(
            string contentKey = null,
            List<LocalizationParamsManager.ParamValue> contentParams = null,

            LocalizedString? confirmText = null,
            LocalizedString? cancelText = null,

            Action onConfirm = null,
            Action onCancel = null)
        {
            UIManager.Instance.Push<DoubleChoiceWindow>(TransitionType.DontHide, window =>
            {
                window.Setup(contentKey, contentParams, confirmText, cancelText, onConfirm, onCancel);
            });
        }
    }
}
