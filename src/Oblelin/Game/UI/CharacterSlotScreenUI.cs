/*
 * Shows one entry per save slot, up to the save manager's slot limit, after the save file manager
 * refreshes. Choosing a filled entry loads its first save file; choosing an empty one plays a
 * cinematic and then opens character customization. A delete toggle puts every entry into deletion
 * mode, and while it is on, back and cancel only switch it off. Entries and their event
 * subscriptions are rebuilt on every show and torn down on hide.
 */
using System;
using Oblelin.Game.SaveLoad;
using UnityEngine;
using Oblelin.Engine.UI;
using Oblelin.Engine;
using System.Collections.Generic;
using System.Threading.Tasks;
using AK.Wwise;
using Oblelin.Game.BaseCamp;

namespace Oblelin.Game.UI
{
    public class CharacterSlotScreenUI : UIScreen
    {
        #region Fields
        /// <summary>
        /// Entries built by RefreshSlots. They are kept here so ClearSlots can unsubscribe from
        /// each one and the delete toggle can reach all of them.
        /// </summary>
        List<CharacterSlotUI> m_slotList = new List<CharacterSlotUI>();
        [SerializeField] ListView m_characterSlotListView;
        [SerializeField] CharacterSlotUI m_slotPrefab;
        [SerializeField] OblelinToggle m_deleteToggle;
        [SerializeField] OblelinButton m_backButton;
        #endregion


        #region Serialized Fields
        [SerializeField] AK.Wwise.Event m_enterCharacterCreationSfx;
        [SerializeField] AK.Wwise.Event m_enterSavedGameSfx;
        #endregion
        

        #region UIScreen
        protected override void OnBeforeShow()
        {
            base.OnBeforeShow();
            ClearSlots();

            // Old entries are removed at once, and the list is rebuilt only when the asynchronous
            // refresh of the save files completes. This way it reads current slot data.
            Singleton<SaveManager>.Instance.FileManager.Refresh().UnityContinueWith(RefreshSlots);
        }

        protected override void OnHidden()
        {
            base.OnHidden();
            ClearSlots();
        }

        /// <summary>
        /// Builds exactly MaxSlotCount entries, and loop index i is the slot index. For example,
        /// with a limit of 3 and saves only in slot 1, slots 0 and 2 become empty entries and slot
        /// 1 shows its first save file.
        /// </summary>
        void RefreshSlots()
        {
            // Clearing first matters because this also runs from CreateNewCharacter. Without it,
            // entries and handler subscriptions would pile up.
            ClearSlots();

            var maxSlotCount = Singleton<SaveManager>.Instance.MaxSlotCount;
            var slots = Singleton<SaveManager>.Instance.FileManager.SaveSlots;
            var hasCharacters = false;
            for (int i = 0; i < maxSlotCount; i++)
            {
                var slotUI = m_characterSlotListView.Add<CharacterSlotUI>(m_slotPrefab);
                // New entries always start out of deletion mode, which matches the toggle being
                // reset to off in ClearSlots.
                slotUI.SetDeleteState(false);

                if (slots.ContainsKey(i))
                {
                    var slot = slots[i];
                    slotUI.Setup(slot.Savefiles[0]);
                    hasCharacters = true;
                }
                else
                {
                    slotUI.SetupEmpty(i);
                }

                m_slotList.Add(slotUI);
                slotUI.OnLoadGameSubmited += OnLoadGameSubmitted;
                slotUI.OnDeletionSubmited += OnDeletionSubmited;
            }

            // With no saved character, the toggle stays disabled, so deletion mode cannot be
            // entered on an all-empty list.
            m_deleteToggle.Interactable = hasCharacters;
        }

        /// <summary>
        /// Handlers are detached before the list is dropped, so removed entries can no longer call
        /// back into this screen. The list is cleared before the toggle is reset, so the notified
        /// toggle handler loops over no entries.
        /// </summary>
        void ClearSlots() {
            for (int i = 0; i < m_slotList.Count; i++)
            {
                m_slotList[i].OnLoadGameSubmited -= OnLoadGameSubmitted;
                m_slotList[i].OnDeletionSubmited -= OnDeletionSubmited;
            }
            m_slotList.Clear();
            m_characterSlotListView.RemoveAll();
            m_deleteToggle.SetValueWithNotify(false);
        }
              

        private void OnLoadGameSubmitted(CharacterSlotUI slotUI)
        {
            if (slotUI.IsEmptySlot)
            {
                // The chosen index is stored before creation starts, so the new character is tied
                // to this empty slot.
                Singleton<SaveManager>.Instance.SaveSlotIndex = slotUI.SaveSlotIndex;
                
                // The returned task is not awaited, so the sound below is posted as soon as the
                // cinematic starts.
                CreateNewCharacter();
                m_enterCharacterCreationSfx.Post(this.gameObject);
            }
            else
            {
                // Looked up by the entry's slot index. This assumes the slot still exists in the
                // refreshed SaveSlots.
                SaveSlot slot = Singleton<SaveManager>.Instance.FileManager.SaveSlots[slotUI.SaveSlotIndex];
                Singleton<SaveManager>.Instance.Load(slot.Savefiles[0]).UnityDebugCatch<Exception>();
                m_enterSavedGameSfx.Post(this.gameObject);
            }
        }

        /// <summary>
        /// Pushes the cinematic without hiding this screen and plays cinematic 0. It then rebuilds
        /// the slot list and switches to character customization. The cancellation scope is
        /// disposed when the method ends.
        /// </summary>
        async Task CreateNewCharacter()
        {
            using var cancelScope = new UICancellationScope();
            
            var cinematic = await UIManager.Instance.Push<CinematicScreen>(TransitionType.DontHide);
            await cinematic.Play(0, cancelScope.Token);
            
            RefreshSlots();

            await UIManager.Instance.SwitchScreen<CharacterCustomizationScreen>();
        }

        /// <summary>
        /// Only the affected entry is reset to empty rather than rebuilding the list. This keeps
        /// the other entries and the delete mode as they are.
        /// </summary>
        private void OnDeletionSubmited(CharacterSlotUI slot)
        {
            Singleton<SaveManager>.Instance.Delete(slot.SaveSlotIndex);
            
            Singleton<SaveManager>.Instance.FileManager.Refresh().UnityContinueWith(() =>
            {
                slot.SetupEmpty(slot.SaveSlotIndex);
                // Once the last save is gone, the toggle is disabled and forced off. This takes
                // every entry out of deletion mode through the notify call.
                m_deleteToggle.Interactable = Singleton<SaveManager>.Instance.FileManager.SaveSlots.Count != 0;
                if (Singleton<SaveManager>.Instance.FileManager.SaveSlots.Count == 0)
                {
                    m_deleteToggle.SetValueWithNotify(false);
                }
            });
        }

        private void OnDeleteToggleValueChanged(bool nextValue)
        {
            for (int i = 0; i < m_slotList.Count; i++)
            {
                m_slotList[i].SetDeleteState(nextValue);
            }
        }

        /// <summary>
        /// The first press leaves deletion mode, and only a press with the toggle off cancels the
        /// screen. OnCancel applies the same rule to the cancel input.
        /// </summary>
        void OnBackButtonClicked()
        {
            if (m_deleteToggle.IsOn)
                m_deleteToggle.SetValueWithNotify(false);
            else Cancel();
        }
        
        protected override void OnCancel()
        {
            if (m_deleteToggle.IsOn)
                m_deleteToggle.SetValueWithNotify(false);
            else
                base.OnCancel();
        }

        /// <summary>
        /// Listeners are added on enable and removed on disable in matching pairs, so re-enabling
        /// the screen does not add duplicate handlers.
        /// </summary>
        private void OnEnable()
        {
            m_deleteToggle.OnValueChanged.AddListener(OnDeleteToggleValueChanged);
            m_backButton.OnClick.AddListener(OnBackButtonClicked);
        }

        private void OnDisable()
        {
            m_deleteToggle.OnValueChanged.RemoveListener(OnDeleteToggleValueChanged);
            m_backButton.OnClick.RemoveListener(OnBackButtonClicked);
        }
        #endregion
    }
}
