/*
 * Drives one line of dialog in the box. It fills in the speaker name, bold style and shake, types
 * the text, and starts an optional voice-over. It then waits either for a continue click or for
 * the player to pick one of several answers. SetDialog runs these phases in order, and
 * ProposeAnswer builds one answer button per choice. The shared m_currentActiveSound lets Pause,
 * Resume and every exit path act on the running voice.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Dialog;
using Oblelin.Game.Input;
using Oblelin.Game.Item;
using Oblelin.Game.Visitor;
using DG.Tweening;
using I2.Loc;
using TMPro;
using Unity.Entities;
using UnityEngine;
using UnityEngine.Events;

namespace Oblelin.Game.UI
{
    public class DialogBoxUI : UIWidget
    {
#pragma warning disable CS0649

        [SerializeField]
        private DialogAnswerButtonUI m_dialogAnswerPrefab = default;

        [SerializeField]
        private UIWidget m_talkingIcon = default;

        [SerializeField]
        private TMP_Text m_name = default;

        [SerializeField]
        private UIWidget m_nextDialogCursor = default;

        [SerializeField]
        private TextTyper m_dialogText = default;

        [SerializeField]
        private UIWidget m_answerWidget = default;

        [SerializeField]
        private ListView m_answerList = default;

        [SerializeField]
        private RectTransform m_shakeTransform = default;

        [SerializeField]
        private OblelinButton m_nextButton = default;

#pragma warning restore CS0649

        /// <summary>
        /// Voice-over of the current line, or null for a silent line. SetDialog sets it for each
        /// line and CancelCurrentSound clears it, so Pause and Resume only reach this line's voice.
        /// </summary>
        private PausableSound m_currentActiveSound;

        /// <summary>
        /// Set the dialog, the function will return if the dialog has completed
        /// </summary>
        public async Task<int> SetDialog(DialogEntry dialogEntry, Entity targetVisitor, CancellationToken cancellationToken, LocalizedString[] answers = null)
        {
            // With no answers, the box waits for a continue click and returns -1. With answers, it
            // returns the index of the chosen answer.
            bool needProposeAnswer = answers != null && answers.Length > 0;

            // Setup NPC name
            if (ECS.Exists(targetVisitor) && ECS.HasObject<EntityNameComponent>(targetVisitor))
            {
                // A visitor with a name component overrides the entry's speaker name, so one entry
                // can serve different visitors.
                EntityNameComponent entityName = ECS.GetObject<EntityNameComponent>(targetVisitor);
                m_name.SetText(entityName.Name, syncTextInputBox: true);
            }
            else
            {
                m_name.SetText(dialogEntry.Name, syncTextInputBox: true);
            }
            // Setup bold style
            m_dialogText.TextComponent.fontStyle = dialogEntry.IsBold ? FontStyles.Bold : FontStyles.Normal;

            // shake UI
            if (dialogEntry.IsShaking)
            {
                m_shakeTransform.DOShakeAnchorPos(dialogEntry.ShakingLength, dialogEntry.ShakingStrength, (int)dialogEntry.ShakingVibrato);
            }

            m_nextDialogCursor.HideInstant();
            await UITaskUtils.WaitUntil(() => m_dialogText.isActiveAndEnabled, cancellationToken);
            SetText(dialogEntry, targetVisitor);

            m_currentActiveSound = null;
            if (!string.IsNullOrEmpty(dialogEntry.DialogSoundEvent))
            {
                // The voice-over key is adjusted for gender before being hashed to a Wwise ID. It
                // is paired with the configured pause and resume events so that Pause and Resume
                // can act on it.
                uint pauseEvent = SingletonScriptableObject<VoiceOverConfig>.Instance.PauseEvent.Id;
                uint resumeEvent = SingletonScriptableObject<VoiceOverConfig>.Instance.ResumeEvent.Id;
                uint dialogSoundID = AkSoundEngine.GetIDFromString(VoiceOverUtils.GetKeyWithGender(dialogEntry.DialogSoundEvent));
                m_currentActiveSound = new PausableSound(dialogSoundID, gameObject, pauseEvent, resumeEvent);
            }

            // Typing phase: the scope joins the Skip input with the caller's token and uses the
            // typer's Skip as its cancel action, and the next button skips too. Either way, the
            // wait ends when PrintCompleted fires.
            using (var actionScope = new UICancellationScope(InputManager.UI.Skip, cancellationToken, onCancel: m_dialogText.Skip))
            {
                m_nextButton.OnClick.AddListener(m_dialogText.Skip);
                await UITaskUtils.WaitForUnityEvent(m_dialogText.PrintCompleted, actionScope.Token);
                // Without this removal, each SetDialog call would add one more Skip listener to
                // the shared next button.
                m_nextButton.OnClick.RemoveListener(m_dialogText.Skip);
            }

            // Only the caller's token returns early here. After a skip, the voice keeps playing
            // into the next phase.
            if (cancellationToken.IsCancellationRequested)
            {
                CancelCurrentSound();
                return -1;
            }

            // Wait for input to continue if not need to propose answer
            if (!needProposeAnswer)
            {
                // The voice stops only on the continue click, and -1 is returned because no answer
                // exists.
                using (var actionScope = new UICancellationScope(InputManager.UI.Skip, cancellationToken))
                {
                    await m_nextDialogCursor.Show();
                    await UITaskUtils.WaitForUnityEvent(m_nextButton.OnClick, actionScope.Token);
                    CancelCurrentSound();
                }
                return -1;
            }
            else
            {
                m_answerList.Clear();

                // Every answer gets its button and its own waiting task at once, and each answer
                // is converted to a string as it is passed. For three answers and a click on the
                // second, the task for index 1 finishes first and 1 is returned.
                Task<int>[] dialogAnswerTasks = new Task<int>[answers.Length];
                for (int i = 0; i < answers.Length; i++)
                {
                    dialogAnswerTasks[i] = ProposeAnswer(answers[i], i, cancellationToken);
                }
                m_answerWidget.Show();
                Task<int> answerTask = await Task.WhenAny(dialogAnswerTasks);
                bool answered = !cancellationToken.IsCancellationRequested && answerTask.Status == TaskStatus.RanToCompletion;
                CancelCurrentSound();

                m_answerList.Clear();
                await m_answerWidget.Hide();

                // Result is only read when the finished task completed from a click rather than
                // from the outer cancellation.
                return answered ? answerTask.Result : -1;
            }
        }

        private void CancelCurrentSound()
        {
            m_currentActiveSound?.Cancel();
            m_currentActiveSound = null;
        }

        private void SetText(DialogEntry dialogEntry, Entity targetVisitor)
        {
            switch (dialogEntry.ContentType)
            {
                case DialogContentType.Normal:
                    m_dialogText.TypeText(string.IsNullOrEmpty(dialogEntry.Dialog) ? "TEXT IS NULL OR EMPTY!!!! CHECK LOCALIZATION!!!!" : dialogEntry.Dialog, SingletonScriptableObject<GlobalUIConfig>.Instance.DialogPrintDelaySetting);
                    break;
                case DialogContentType.ShoppingList:
                    var wish = World.DefaultGameObjectInjectionWorld.EntityManager.GetBuffer<VisitorWishListElementData>(targetVisitor);
                    if (wish.Length == 0)
                    {
                        m_dialogText.TypeText("I don't wanna buy anything.", SingletonScriptableObject<GlobalUIConfig>.Instance.DialogPrintDelaySetting);
                        break;
                    }

                    string wishText = "I want to buy: ";
                    foreach (var w in wish)
                    {
                        ItemConfig item = SingletonScriptableObject<ObjectDatabase>.Instance.GetObject<ItemConfig>(w.Id);
                        wishText += (item.ItemName + " ,");
                    }
                    wishText = wishText.Remove(wishText.Length - 1);
                    m_dialogText.TypeText(wishText, SingletonScriptableObject<GlobalUIConfig>.Instance.DialogPrintDelaySetting);
                    break;
            }
        }

        /// <summary>
        /// Adds one answer button to the list and finishes with this answer's index once that
        /// button is answered. The voice stops as soon as any choice is made.
        /// </summary>
        private async Task<int> ProposeAnswer(string answer, int index, CancellationToken cancellationToken)
        {
            DialogAnswerButtonUI dialogAnswerUI = m_answerList.Add<DialogAnswerButtonUI>(m_dialogAnswerPrefab);
            await dialogAnswerUI.WaitForAnswer(answer, index, cancellationToken);
            CancelCurrentSound();
            return index;
        }

        public void Pause()
        {
            m_currentActiveSound?.Pause();
        }

        public void Resume()
        {
            m_currentActiveSound?.Resume();
        }
    }
}
