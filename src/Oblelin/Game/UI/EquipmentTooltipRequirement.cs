/*
 * Shows one attribute requirement as the attribute's configured name followed by the required
 * value, and raises RequirementMet when the current value reaches it.
 */
using Oblelin.Engine.UI;
using Oblelin.Engine;
using Oblelin.Game.Character;
using Oblelin.Game.UI;
using TMPro;
using System;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class EquipmentTooltipRequirement : UIWidget, IUICustomEventProvider
    {
        [SerializeField]
        private TMP_Text m_reqText;
        public Type AdditionalEvents => typeof(AdditionalUIState);

        enum AdditionalUIState
        {
            RequirementMet = 1 << 20,
        }

        public void Setup(CharacterAttribute attribute, float requirement, float current)
        {
            GeneralInfo info = SingletonScriptableObject<GlobalUIConfig>.Instance.GetBaseAttributeInfo(attribute);
            m_reqText.text = $"{info.Name} {requirement}";
            // Equality counts as met. EquipmentTooltip passes only unmet attributes, so there the
            // flag is always false.
            m_dispatcher.Dispatch((UIEventMask)AdditionalUIState.RequirementMet, current >= requirement);
        }
    }
}
