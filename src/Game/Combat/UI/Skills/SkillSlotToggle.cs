/*
 * Shows the skill equipped in one active skill slot of an entity and lets a right click remove it.
 * On new data, the slot enum value is used as an index into the entity's ActiveSkillBufferData
 * buffer, and the config ID stored there is looked up in the object database to set the icon and a
 * tooltip binder. Uninstall overwrites that same buffer entry with an empty config ID and then
 * dispatches ACTIVE_SKILLS_CHANGED on the entity's event context.
 */
namespace Game.Combat.UI.Skills
{
    using Oblelin.Engine;
    using Oblelin.Engine.Database;
    using Oblelin.Engine.UI;

    using Oblelin.Engine.Events;

    using Oblelin.Engine.GeneralECS.Common;

    using Oblelin.Game.Character;

    using Oblelin.Game.UI;

    using Scripts.Skills.Base;

    using Unity.Entities;

    using UnityEngine;
    using UnityEngine.EventSystems;

    /// <summary>
    /// This class is a toggle button for a skill slot
    /// </summary>
    public class SkillSlotToggle : DataReceiver<(Entity entity, SkillSlot slot)>, IPointerRightClickHandler
    {
        [SerializeField][Header("Data")] private SpriteTarget m_icon;
        [SerializeField] private TooltipElement m_tooltipElement;

        protected override void OnDataSet((Entity entity, SkillSlot slot) data)
        {
            DynamicBuffer<ActiveSkillBufferData> activeSkills =
                ECS.GetDynamicBuffer<ActiveSkillBufferData>(data.entity);

            // The slot enum is cast straight to a buffer index, so a slot past the end of the
            // buffer (for example index 3 with a buffer of length 2) counts as empty and the
            // widget is cleared without animation.
            int slotIndex = (int)data.slot;
            if (slotIndex >= activeSkills.Length)
            {
                Clear(false, AnimationFactory.None);
                return;
            }

            BaseSkillConfig skillConfig =
                ObjectDatabase.Instance.GetObject<BaseSkillConfig>(activeSkills[slotIndex].ConfigID);

            if (skillConfig != null)
            {
                m_icon.Set(skillConfig.Icon);

                m_tooltipElement.enabled = true;

                // The binder captures this call's entity and config, so the tooltip built later
                // shows the skill that was current when the data was set.
                m_tooltipElement.SetBinder(go =>
                {
                    go.ISetup(new SkillTreeNodeTipData(data.entity, skillConfig));
                });
            }
            else
            {
                m_tooltipElement.enabled = false;

                Clear(false, AnimationFactory.None);
            }
        }

        protected override void OnDataRelease((Entity entity, SkillSlot slot) data)
        {
        }

        public void OnPointerRightClick(PointerEventData eventData)
        {
            if (HasData)
            {
                Uninstall();
            }
        }

        public void Uninstall()
        {
            m_tooltipElement.enabled = false;
            DynamicBuffer<ActiveSkillBufferData> activeSkills = ECS.GetDynamicBuffer<ActiveSkillBufferData>(Data.entity);

            int slotIndex = (int)Data.slot;
            // Same bounds check as in OnDataSet; the tooltip is already disabled before this early
            // return.
            if (slotIndex >= activeSkills.Length)
                return;

            // The entry is overwritten rather than removed, so the buffer keeps its length and the
            // other slots keep their indices.
            activeSkills[slotIndex] = new ActiveSkillBufferData
            {
                ConfigID = ConfigId.Empty
            };

            // Dispatched after the write, so listeners read the updated buffer.
            EventBus.WithContext(Data.entity).Dispatch(CharacterEvents.ACTIVE_SKILLS_CHANGED);
        }
    }
}
