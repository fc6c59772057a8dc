/*
 * Loadout editor for one character entity. It sets up the slot group and both selection lists with
 * the entity. It then shows either the equipment list or the skill list, depending on which slot
 * the group reports as selected, with the matching category title and icon.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game.Character.UI;
using Oblelin.Game.Equipment;
using Game.Combat.Scripts.Equipment.Base;
using Game.Combat.Scripts.Skills.Base;
using I2.Loc;
using Unity.Entities;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class CharacterEquipmentSelectionUI : DataWidget<Entity>
    {
        [SerializeField] private LoadoutSlotsGroup m_loadoutSlotsGroup;
        [SerializeField] private CharacterEquipmentSelectionList m_equipmentSelectionList;
        [SerializeField] private CharacterSkillSelectionList m_skillSelectionList;

        [SerializeField] private Localize m_categoryTitle;
        [SerializeField] private Image m_categoryIcon;

        /// <summary>
        /// Setup comes before selection because the slot-selected handlers are only attached in
        /// OnDataSet. The three SetupAndSelect methods differ only in which slot they select.
        /// </summary>
        public void SetupAndSelectFirst(Entity entity)
        {
            Setup(entity);
            m_loadoutSlotsGroup.SelectFirst();
        }

        public void SetupAndSelectLastEquipmentSlot(Entity entity)
        {
            Setup(entity);
            m_loadoutSlotsGroup.SelectLastEquipmentSlot();
        }

        public void SetupAndSelectLastSkillSlot(Entity entity)
        {
            Setup(entity);
            m_loadoutSlotsGroup.SelectLastSkillSlot();
        }

        protected override void OnDataSet(Entity entity)
        {
            m_loadoutSlotsGroup.Setup(Data);
            // These handlers are added each time data is set. OnDataRelease clears the group,
            // whose own release drops its handlers, so each set adds the only copy of each.
            m_loadoutSlotsGroup.EquipmentSlotSelectedAction += SelectEquipmentSlot;
            m_loadoutSlotsGroup.SkillSlotSelectedAction += SelectSkillSlot;
            m_equipmentSelectionList.Setup(Data);
            m_skillSelectionList.Setup(Data);

            // Clear stat preview on widget that want to display stats
            EventBus.Dispatch(UIEvents.OPEN_LOADOUT_SCREEN);
        }

        protected override void OnDataRelease(Entity entity)
        {
            // Clears the slot group with no animation, so the next OnDataSet starts from an empty
            // group.
            m_loadoutSlotsGroup.Clear(false, AnimationFactory.None);
        }

        private void SelectSkillSlot(SkillSlot slot, bool instant)
        {
            // The skill slot's numeric value is the index for the category name. The icon is the
            // same for every skill category.
            m_categoryTitle.SetLocalizedString(SingletonScriptableObject<GlobalUIConfig>.Instance.GetSkillCategoryName((int) slot));
            m_categoryIcon.sprite = SingletonScriptableObject<GlobalUIConfig>.Instance.SkillCategoryIcon;
            m_equipmentSelectionList.Hide();
            // The slot is set before the refresh so the list is built for that slot.
            m_skillSelectionList.SetCurrentSlot((int)slot);
            m_skillSelectionList.Show();
            m_skillSelectionList.RefreshSkillList();
        }

        private void SelectEquipmentSlot(EquipmentSlot slot, bool instant)
        {
            m_categoryTitle.SetLocalizedString(SingletonScriptableObject<GlobalUIConfig>.Instance.GetEquipmentCategoryName(slot));
            m_categoryIcon.sprite = SingletonScriptableObject<GlobalUIConfig>.Instance.GetEquipmentCategoryIcon(slot);
            m_skillSelectionList.Hide();
            // Unlike the skill list, the equipment list is refilled before it is shown.
            m_equipmentSelectionList.RefreshEquipmentList(slot);
            m_equipmentSelectionList.Show();
        }
    }
}
