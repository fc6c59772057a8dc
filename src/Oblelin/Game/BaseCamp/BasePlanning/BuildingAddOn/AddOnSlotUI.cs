/*
 * Button slot that shows a slot-to-add-on pairing and, when clicked, broadcasts that pairing as a
 * SWITCH_ADDON event. Setup stores the data that OnClick later sends, so Setup must run before any
 * click.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.Building;
using TMPro;
using UnityEngine;

namespace Oblelin.Game.BaseCamp.BasePlanning.BuildingAddOn
{
    public class AddOnSlotUI : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI m_text;
    
        private BuildingAddOnSwitchData m_switchAddOnData;
    
        public void Setup(BuildingAddOnSwitchData data)
        {
            m_switchAddOnData = data;
            m_text.text = $"Slot {data.SlotIndex} -> Add-On {data.AddOnIndex}";
        }

        public void OnClick()
        {
            EventBus.Dispatch(BuildingEvents.SWITCH_ADDON, m_switchAddOnData);
        }
    }
}
