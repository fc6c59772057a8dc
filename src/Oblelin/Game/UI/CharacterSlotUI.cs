/*
 * Drives one save-slot card on a character selection screen. It can show a savefile's metadata, a
 * preview of a character being created, or an empty slot, and it passes load and delete requests
 * out through its three events. Each setup dispatches the custom SlotState flags (Empty,
 * CharacterCreationDummy) on the inherited dispatcher so transitions can react. SetDeleteState
 * switches the card between its load presentation and its delete presentation. A delete plays the
 * SlotDeleted transition, raises OnDeletionSubmited, empties the card and reapplies the delete
 * mode. Button listeners live only while the card is enabled, and disabling it destroys any
 * portrait texture decoded from savefile bytes.
 */
namespace Oblelin.Game.UI
{
    using Oblelin.Engine.Database;
    using Oblelin.Engine.Events;
    using Oblelin.Engine.UI;
    using Oblelin.Game.SaveLoad;
    using I2.Loc;
    using System;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class CharacterSlotUI : UIWidget, IUICustomEventProvider, IUIEventProvider
    {
        /// <summary>
        /// Reports SlotState as the enum of extra flags this card dispatches, next to the
        /// dispatcher's built-in events.
        /// </summary>
        public Type AdditionalEvents => typeof(SlotState);

        /// <summary>
        /// Each value is one bit (1 &lt;&lt; 20 through 1 &lt;&lt; 23) and is cast to UIEventMask
        /// when dispatched.
        /// </summary>
        private enum SlotState
        {
            DeleteMode = 1 << 20,
            Empty = 1 << 21,
            SlotDeleted = 1 << 22,
            CharacterCreationDummy = 1 << 23
        }

        [SerializeField] private GameObject m_detailObjectGroup;
        [SerializeField] private TMP_Text m_nameTMP;
        [SerializeField] private Localize m_promotionRank;
        [SerializeField] private TextTarget m_level;
        [SerializeField] private TMP_Text m_slotTMP;
        [SerializeField] private TMP_Text m_moneyTMP;
        [SerializeField] private TMP_Text m_dayTMP;
        [SerializeField] private TMP_Text m_baseScoreTMP;
        [SerializeField] private TMP_Text m_lastPlayTMP;
        [SerializeField] private Image m_normalGlow;
        [SerializeField] private TMP_Text m_deleteTipText;
        [SerializeField] private RawImage m_playerPortrait;
        [SerializeField] private TMP_Text m_startText;
        [SerializeField] private TMP_Text m_addIconText;

        [SerializeField] private TMP_Text m_createTipText;
        [SerializeField] private OblelinButton m_loadButton;
        [SerializeField] private OblelinHoldButton m_deleteButton;
        /// <summary>
        /// Set by the first load click so repeated clicks raise OnLoadGameSubmited once; only
        /// Setup(savefile) and SetupEmpty clear it.
        /// </summary>
        private bool m_clicked;
        /// <summary>
        /// Last value passed to SetDeleteState, reapplied to the card after a deletion empties it.
        /// </summary>
        private bool m_isDeleteState;
        /// <summary>
        /// Texture this card decoded from savefile bytes and owns; it is destroyed in OnDisable.
        /// While one is held, later savefile setups keep showing it.
        /// </summary>
        private Texture2D m_portrait;

        /// <summary>
        /// Starts true, so a card that was never set up counts as empty.
        /// </summary>
        public bool IsEmptySlot { get; private set; } = true;
        public int SaveSlotIndex { get; private set; }

        public event Action<CharacterSlotUI> OnDeletionSubmited;
        public event Action<CharacterSlotUI> OnDeletionCanceled;
        public event Action<CharacterSlotUI> OnLoadGameSubmited;

        /// <summary>
        /// In delete mode the glow and load button are off, and the delete tip and delete button
        /// appear only on a filled slot. Outside delete mode the start text appears only on a
        /// filled slot.
        /// </summary>
        public void SetDeleteState(bool enable)
        {
            this.m_dispatcher.Dispatch((UIEventMask)SlotState.DeleteMode, enable);

            this.m_startText.enabled = false;
            this.m_normalGlow.enabled = this.m_loadButton.enabled = !enable;
            this.m_deleteTipText.enabled = this.m_deleteButton.enabled = enable && !IsEmptySlot;
            this.m_startText.enabled = !enable && !IsEmptySlot;
            this.m_isDeleteState = enable;

            // Tracks emptiness alone, which also restores the button after OnDeleteButtonClicked
            // made it non-interactable.
            m_deleteButton.Interactable = !IsEmptySlot;
        }

        public void Setup(OblelinSavefile savefile)
        {
            m_dispatcher.Dispatch((UIEventMask)SlotState.Empty, false);

            IsEmptySlot = false;
            m_clicked = false;
            this.SetDataGroupState(true);

            var meta = savefile.Meta;
            this.SaveSlotIndex = meta.SaveSlotIndex;

            this.m_nameTMP.text = meta.PlayerName;
            // Shown one-based and padded to three digits: index 0 gives "001", index 11 gives
            // "012".
            this.m_slotTMP.text = $"{(meta.SaveSlotIndex + 1):D3}";
            this.m_moneyTMP.text = meta.Money.ToString();
            // A save made before the next day began shows the upcoming day: DayCount 4 with
            // IsBeforeNextDay gives "5".
            int day = (meta.IsBeforeNextDay ? meta.DayCount + 1 : meta.DayCount);
            this.m_dayTMP.text = day.ToString();
            this.m_baseScoreTMP.text = meta.BaseScore.ToString();
            this.m_lastPlayTMP.text = meta.Created.ToShortDateString();
            var promotionConfig = ObjectDatabase.Instance.GetObject<PromotionConfig>(meta.CurrentPromotion);

            // An unknown promotion id leaves whatever rank text the card already showed.
            if (promotionConfig != null)
            {
                this.m_promotionRank.SetLocalizedString(promotionConfig.PromotionInfo.Name);
            }

            this.m_level.Set(meta.Level.ToString());

            // The 2x2 size is only a placeholder, because LoadImage resizes the texture to the
            // decoded image.
            if (this.m_portrait == null && savefile.Portrait != null)
            {
                this.m_portrait = new Texture2D(2, 2);
                this.m_portrait.LoadImage(savefile.Portrait);
                this.m_playerPortrait.texture = this.m_portrait;
            }
            // Marks this card as a real save, not a creation preview.
            m_dispatcher.Dispatch((UIEventMask)SlotState.CharacterCreationDummy, false, true);
        }

        /// <summary>
        /// Preview of a character still being created, filled with starting values. The slot number
        /// comes from SaveManager's current slot, and SaveSlotIndex is left unchanged.
        /// </summary>
        public void Setup(Texture2D portrait, string name)
        {
            m_dispatcher.Dispatch((UIEventMask)SlotState.Empty, false);

            IsEmptySlot = false;
            // Keeps the preview from submitting a load.
            m_loadButton.enabled = false;
            this.SetDataGroupState(true);

            this.m_nameTMP.text = name;
            this.m_slotTMP.text = $"{(SaveManager.Instance.SaveSlotIndex + 1):D3}";
            this.m_moneyTMP.text = "0";
            this.m_dayTMP.text = "0";
            this.m_baseScoreTMP.text = "0";
            this.m_lastPlayTMP.text = DateTime.Now.ToShortDateString();
            // This texture belongs to the caller; it is not stored in m_portrait, so OnDisable
            // does not destroy it.
            this.m_playerPortrait.texture = portrait;
            this.m_level.Set("1");

            // The first promotion config is treated as the starting rank; an empty list makes this
            // index throw.
            var promotionConfig = PromotionSystemConfiguration.Instance.PromotionConfigs[0];
            this.m_promotionRank.SetLocalizedString(promotionConfig.PromotionInfo.Name);
            m_dispatcher.Dispatch((UIEventMask)SlotState.CharacterCreationDummy, true, true);
        }

        /// <summary>
        /// Detail labels keep their old text but are hidden with the detail group. Only the slot
        /// number is replaced.
        /// </summary>
        public void SetupEmpty(int slotIndex)
        {
            m_dispatcher.Dispatch((UIEventMask)SlotState.Empty, true);
            m_clicked = false;
            this.SaveSlotIndex = slotIndex;
            IsEmptySlot = true;
            this.SetDataGroupState(false);
            this.m_slotTMP.text = "---";
            m_dispatcher.Dispatch((UIEventMask)SlotState.CharacterCreationDummy, false, true);
        }

        /// <summary>
        /// A filled card shows portrait, start text and details; an empty one shows the add icon
        /// and create tip. SetDeleteState may override the start text afterwards.
        /// </summary>
        private void SetDataGroupState(bool enabled)
        {
            this.m_playerPortrait.enabled = this.m_startText.enabled = enabled;
            this.m_detailObjectGroup.SetActive(enabled);
            this.m_addIconText.enabled = this.m_createTipText.enabled = !enabled;
        }

        private void OnSlotClick()
        {
            if (m_clicked)
            {
                return;
            }
            m_clicked = true;
            this.OnLoadGameSubmited?.Invoke(this);
        }

        private void OnDeleteButtonClicked()
        {
            // Blocks another hold while the deletion transition runs.
            m_deleteButton.Interactable = false;

            // Deletion is reported only after the SlotDeleted transition finishes. The card is
            // then emptied, and its delete mode, kept as it was, is applied to the empty card.
            m_dispatcher.Trigger((UIEventMask)SlotState.SlotDeleted, () =>
            {

                // Listeners run before the card is emptied, so they still see it as a filled slot
                // with its index.
                this.OnDeletionSubmited?.Invoke(this);
                this.SetupEmpty(this.SaveSlotIndex);
                // The card is empty now, so this keeps the delete button hidden while preserving
                // the screen's current mode.
                this.SetDeleteState(this.m_isDeleteState);
            });
        }

        private void OnEnable()
        {
            // Paired with the removals in OnDisable, so re-enabling the card never adds a second
            // listener.
            this.m_loadButton.OnClick.AddListener(this.OnSlotClick);
            this.m_deleteButton.OnActivated.AddListener(this.OnDeleteButtonClicked);
        }

        private void OnDisable()
        {
            this.m_loadButton.OnClick.RemoveListener(this.OnSlotClick);
            this.m_deleteButton.OnActivated.RemoveListener(this.OnDeleteButtonClicked);

            if (this.m_portrait != null)
            {
                // The next savefile setup decodes a fresh texture once this one is gone.
                Destroy(this.m_portrait);
                this.m_portrait = null;
            }
        }
    }
}
