/*
 * Builds the equipment and skill slot button groups for one entity and keeps at most one slot
 * selected across both. Each selection list covers every value of its slot enum, and each button
 * is set up with the entity and its slot. Selecting a slot in one group deselects the other,
 * remembers the slot and raises the matching event. SelectLastEquipmentSlot and
 * SelectLastSkillSlot return to the remembered slots.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Game.Combat.Scripts.Equipment.Base;
using Game.Combat.Scripts.Skills.Base;
using Unity.Entities;

namespace Oblelin.Game.UI
{
    public class LoadoutSlotsGroup : DataReceiver<Entity>
    {
        [UnityEngine.SerializeField]
        private EntityViewDispatcher            m_entityViewDispatcher;

        [UnityEngine.SerializeField]
        private OblelinStaticSelectionGroup      m_equipmentStaticSelectionGroup;
        
        [UnityEngine.SerializeField]
        private OblelinStaticSelectionGroup      m_skillStaticSelectionGroup;
        
        private SelectionList<EquipmentSlot>    m_equipmentSelection;
        private SelectionList<SkillSlot>        m_skillSlotSelection;

        
        /// <summary>
        /// Holds the enum default until a slot is selected; its value is used as the index into the
        /// selection list.
        /// </summary>
        private EquipmentSlot m_lastEquipmentSlot;
        private SkillSlot     m_lastSkillSlot;
        
        public  event Action<EquipmentSlot, bool>     EquipmentSlotSelectedAction;
        public  event Action<SkillSlot, bool>         SkillSlotSelectedAction;

        /// <summary>
        /// Needs OnDataSet to have run, since the selection lists are created there.
        /// </summary>
        public void SelectFirst()
        {
            m_equipmentSelection.SelectFirst();
        }
        
        public void SelectLastEquipmentSlot()
        {
            m_equipmentSelection.Select((int)m_lastEquipmentSlot);
        }
        
        public void SelectLastSkillSlot()
        {
            m_skillSlotSelection.Select((int)m_lastSkillSlot);
        }

        protected override void OnDataSet(Entity data)
        {
            m_entityViewDispatcher.Setup(Data);

            m_equipmentSelection = new SelectionList<EquipmentSlot>(EnumTraits<EquipmentSlot>.Values, OnEquipmentSlotSelected,false);
            m_skillSlotSelection = new SelectionList<SkillSlot>(EnumTraits<SkillSlot>.Values, OnSkillSlotSelected,false);
            
            // The setup overrides are installed before each group's Setup, which receives the
            // selection list.
            m_equipmentStaticSelectionGroup.SetSetupOverride(SetupEquipmentSlot);
            m_skillStaticSelectionGroup.SetSetupOverride(SetupSkillSlot);
            
            m_equipmentStaticSelectionGroup.Setup(m_equipmentSelection);
            m_skillStaticSelectionGroup.Setup(m_skillSlotSelection);
        }

        protected override void OnDataRelease(Entity data)
        {
            // Dropping all subscribers on release keeps listeners bound to the previous entity
            // from being called.
            EquipmentSlotSelectedAction = null;
            SkillSlotSelectedAction = null;
        }

        private void SetupEquipmentSlot(OblelinSelectionButton slotComponent, int slot)
        {
            slotComponent.ISetup((Data, (EquipmentSlot)slot), SetupParameter.CloseDispatch(false, false));
        }
        
        private void SetupSkillSlot(OblelinSelectionButton slotComponent, int slot)
        {
            slotComponent.ISetup((Data, (SkillSlot)slot), SetupParameter.CloseDispatch(false, false));
        }

        private void OnEquipmentSlotSelected(EquipmentSlot slot, bool instant)
        {
            // The instant flag is passed on, so the deselection and the listeners get the same
            // value.
            m_skillSlotSelection.Deselect(instant);
            m_lastEquipmentSlot = slot;
            EquipmentSlotSelectedAction?.Invoke(slot, instant);
        }
        
        public void OnSkillSlotSelected(SkillSlot slot, bool instant)
        {
            m_equipmentSelection.Deselect(instant);
            m_lastSkillSlot = slot;
            SkillSlotSelectedAction?.Invoke(slot, instant);
        }
    }
}
