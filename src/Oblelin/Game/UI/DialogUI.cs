/*
 * Runs a dialog line on a screen pushed over the HUD, puts the HUD into dialog mode, and returns
 * the chosen answer index or -1. ShowDialog reuses the screen when it is already current, so
 * back-to-back lines share it. CloseNextFrame closes the screen one yield later unless another
 * line has claimed it. The static scope and instance tie the running dialog to the screen: closing
 * it cancels the dialog, and the static Pause and Resume reach its voice-over.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Dialog;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class DialogUI : UIScreen
    {
#pragma warning disable CS0649

        [SerializeField]
        private DialogBoxUI m_dialogBox = default;

        [SerializeField]
        private UIWidget m_talkingIcon = default;

        [SerializeField]
        private RectTransform m_talkingIconCanvas = default;

#pragma warning restore CS0649

        private static UICancellationScope m_cancellationScope;
        private static DialogUI m_instance;

        private bool m_cancelClose = false;

        public static async Task<int> ShowDialog(DialogEntry dialogEntry, Entity targetVisitor, I2.Loc.LocalizedString[] answers, CancellationToken cancellationToken = default)
        {
            // The static scope is replaced on every call and disposed when this call ends. OnClose
            // cancels it to stop the running line.
            using (m_cancellationScope = new UICancellationScope(cancellationToken))
            {
                MainHUD mainHUD = UIManager.Instance.CurrentScreen as MainHUD;
                mainHUD?.SetDialogMode(true);

                DialogUI dialogUI = UIManager.Instance.CurrentScreen as DialogUI;
                try
                {
                    if (dialogUI == null)
                    {
                        dialogUI = await UIManager.Instance.Push<DialogUI>(TransitionType.DontHide);
                    }

                    m_instance = dialogUI;
                    // Marks the screen as in use, so a CloseNextFrame still pending from the
                    // previous line leaves it open.
                    dialogUI.m_cancelClose = true;

                    int index = await dialogUI.ShowDialogs(dialogEntry, targetVisitor, m_cancellationScope.Token, answers);

                    dialogUI.CloseNextFrame();
                    m_instance = null;

                    // A close or outer cancel during the line takes priority over any index the
                    // box returned.
                    if (m_cancellationScope.Token.IsCancellationRequested)
                    {
                        return -1;
                    }

                    return index;
                }
                catch (Exception e)
                {
                    // Any failure is logged and the screen is closed, and the call then falls
                    // through to return -1.
                    Debug.LogError("[DialogUI] Error when executing dialog");
                    Debug.LogException(e);
                    dialogUI.CloseScreen();
                }
            }

            return -1;
        }

        private async Task<int> ShowDialogs(DialogEntry dialogEntry, Entity targetVisitor, CancellationToken cancellationToken, I2.Loc.LocalizedString[] answers = null)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return -1;
            }

            UIWidget talkingIcon = null;

            // The talking icon appears only when the entry names an actor that the dialog manager
            // can place. It is taken from the pool and anchored to the actor with the entry's
            // world offset. It follows the actor on every Update and ignores its rotation.
            if (dialogEntry.DialogActor != null && LiteDialogManager.Instance.TryGetActorTransform(dialogEntry.DialogActor, out Transform targetTransform))
            {
                talkingIcon = UIPool.Instance.Get(m_talkingIcon, m_talkingIconCanvas);
                talkingIcon.Show(cancellationToken);

                UIAnchor talkingIconAnchor;
                if (!talkingIcon.TryGetComponent<UIAnchor>(out talkingIconAnchor))
                {
                    talkingIconAnchor = talkingIcon.gameObject.AddComponent<UIAnchor>();
                }

                talkingIconAnchor.Setup(
                    targetTransform,
                    dialogEntry.DialogActor.LiteTextOffsetWorldSpace,
                    applyRotation: false,
                    updateType: UpdateType.Update);
            }

            int index = await m_dialogBox.SetDialog(dialogEntry, targetVisitor, cancellationToken, answers);

            // The icon is hidden and returned to the pool after the line, whatever index the line
            // produced.
            if (talkingIcon != null)
            {
                talkingIcon.Hide(cancellationToken);
                UIPool.Instance.Store(talkingIcon, true);
            }

            return index;
        }

        /// <summary>
        /// Clears the in-use flag and yields once. If a new ShowDialog sets the flag again in the
        /// meantime, the screen stays open for that line.
        /// </summary>
        private async Task CloseNextFrame()
        {
            m_cancelClose = false;
            await Task.Yield();
            if (!m_cancelClose)
            {
                CloseScreen();
            }
        }


        protected override void OnCancel()
        {
        }

        protected override void OnClose()
        {
            base.OnClose();
            MainHUD mainHUD = UIManager.Instance.CurrentScreen as MainHUD;
            mainHUD?.SetDialogMode(false);

            // Closing the screen cancels the dialog running on it, which then returns -1; a dialog
            // started while this screen was still hiding is not this screen's.
            if (m_instance == this)
            {
                m_cancellationScope?.Cancel();
            }
        }

        /// <summary>
        /// Pause and Resume do nothing when no dialog is running.
        /// </summary>
        public static void Pause()
        {
            m_instance?.m_dialogBox.Pause();
        }

        public static void Resume()
        {
            m_instance?.m_dialogBox.Resume();
        }
    }
}
