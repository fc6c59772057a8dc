/*
 * Shows one unlock requirement as text and toggles a MeetRequirement state on its dispatcher.
 * Setup writes the requirement's string form and its met status. SetMet changes only the state,
 * and the exposed localisation and text components let callers set the text in other ways.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Research.UnlockRequirement;
using UnityEngine;

namespace Oblelin.Game.UI
{
    using I2.Loc;
    using TMPro;
    using Oblelin.Engine;
    using System;

    public class RequirementUI : MonoBehaviour, IUICustomEventProvider
    {
        private enum State
        {
            /// <summary>
            /// A single bit, 2^19, cast to UIEventMask when dispatched.
            /// </summary>
            MeetRequirement = 524288
        }

        [SerializeField] private UIEventDispatcher m_dispatcher;
        [SerializeField] private Localize m_requirementLoc;
        [SerializeField] private LocalizationParamsManager m_locParamsManager;
        [SerializeField] private TMP_Text m_requirementTMP;

        public Localize RequirementLoc => m_requirementLoc;
        public LocalizationParamsManager LocParamsManager => m_locParamsManager;
        public TMP_Text RequirementText => m_requirementTMP;

        private static readonly Type _additionalEvents = typeof(State);
        public Type AdditionalEvents => _additionalEvents;

        public UIEventDispatcher LinkedDispatcher => m_dispatcher;

        public void Setup(IUnlockRequirement requirement)
        {
            m_requirementTMP.text = requirement.ToString();
            SetMet(requirement.AreRequirementsMet());
        }

        public void SetMet(bool isMet)
        {
            m_dispatcher.Dispatch((UIEventMask)State.MeetRequirement, isMet);
        }
    }
}
