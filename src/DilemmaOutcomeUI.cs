/*
 * Presents one selectable option of a dilemma. OnDataSet fills in the text, adds a row for each
 * displayable outcome plus one combined row for the item list, and decides whether the option's
 * button can be pressed. A caller awaits WaitForSelect to learn which option was chosen. Meanwhile
 * OnOptionClicked, registered only while the widget is enabled, applies each outcome and
 * dispatches a hire event when an employee is attached. m_isClicked is reset on every data set and
 * keeps a second click from applying the outcomes again.
 */
using System;
using Oblelin.Game.WorldMap;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game.UI;
using Game.Combat.Missions;
using Game.Combat.Missions.Oblelin.Game.WorldMap.DilemmaMission;
using Unity.Entities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class DilemmaOutcomeUI : DataWidget<DilemmaOutcomeData>,  IUICustomEventProvider
{
    /// <summary>
    /// Single-bit flags cast to UIEventMask and exposed through AdditionalEvents, so bound elements
    /// can react when the option can't be selected or has no outcome.
    /// </summary>
    public enum State
    {
        MissionNotSelectable    = 1 << 19,
        MissionNonOutCome       = 1 << 20,
    }
    
    [SerializeField] TextTarget m_text;
    [SerializeField] ListView m_outcome;
    [SerializeField] ListView m_itemOutcome;
    
    [SerializeField] OblelinButton m_button;
    [SerializeField] private TextTarget m_titleNumberText;
    [SerializeField] private DilemmaItemOutcomeUI m_dilemmaItemOutcome;
    [SerializeField] private DilemmaMoneyOutcomeUI m_dilemmaMoneyOutcome;
    [SerializeField] private DilemmaHappinessOutcomeUI m_dilemmaHappinessOutcome;
    [SerializeField] private DilemmaUnlockActionOutcomeUI m_dilemmaUnlockActionOutcome;
    [SerializeField] private EntityViewDispatcher m_dilemmaEmployeeOutcome;
    
    /// <summary>
    /// Set by the first click and cleared by OnDataSet, so the outcomes are applied at most once
    /// per setup.
    /// </summary>
    private bool                m_isClicked;
    private DilemmaOutcome      m_dilemmaOutcome;
    /// <summary>
    /// Taken from the data; Entity.Null means no hire event is sent, while an Employee outcome row
    /// still uses this value.
    /// </summary>
    private Entity              m_employee;
    
    
    public Type AdditionalEvents => _additionalEvents;
    private static readonly Type _additionalEvents = typeof(State);

    public void SetTitleNumberText(string text)
    {
        m_titleNumberText.Set(text);
    }
    protected override void OnDataSet(DilemmaOutcomeData dilemmaOutcomeData)
    {
        var dilemmaOutcome = dilemmaOutcomeData.Config;
        m_employee = dilemmaOutcomeData.Employee;
        
        // The same widget can be set up again, so rows from the previous data are removed before
        // new ones are added.
        m_outcome.Clear();
        
        m_text.Set(dilemmaOutcome.Text);
        m_dilemmaOutcome = dilemmaOutcome;
        
        // Reset so that a reused widget accepts a click for its new data.
        m_isClicked = false;
        
        // Starts from the option's own requirements; any single outcome that reports itself
        // invalid in the loop below also makes the option unselectable.
        var isOutcomeValid = dilemmaOutcome.Outcome.AreRequirementsAllMet();

        // The combined item row is added only inside this branch, so an item list is not shown
        // when there is no outcome list.
        if (!dilemmaOutcome.Outcome.DilemmaOutcomes.IsNullOrEmpty())
        {
            foreach (var outcome in dilemmaOutcome.Outcome.DilemmaOutcomes)
            {
                if (outcome == null)
                    continue;
                
                SetupDilemmaOutcomeUI(outcome);

                if (!outcome.IsOutcomeValid()) 
                    isOutcomeValid = false;
            }
            
            // Items are shown as one combined row built from the data's list;
            // SetupDilemmaOutcomeUI adds nothing for the Items type.
            if (!dilemmaOutcomeData.ItemList.IsNullOrEmpty() == true)
            {
                var itemUI = m_outcome.Add(m_dilemmaItemOutcome);
                itemUI.Setup(dilemmaOutcomeData.ItemList);
            }
        }
        
        // Only the first entry is checked: [Empty, Money] counts as having no outcome, but [Money,
        // Empty] does not. The result drives the MissionNonOutCome event.
        var unLockOutcomeValid = dilemmaOutcome.Outcome.DilemmaOutcomes.IsNullOrEmpty()  
                                || dilemmaOutcome.Outcome.DilemmaOutcomes[0] == null 
                                || dilemmaOutcome.Outcome.DilemmaOutcomes[0].OutcomeType == DilemmaOutcomeType.Empty;
        
        // The button is optional; without one the option can't be pressed, but the state events
        // below are still sent.
        if (m_button != null)
        {
            m_button.Interactable = isOutcomeValid;
        }
        
        // Both states are dispatched on every setup, with true or false, so visuals left from
        // earlier data are reset.
        m_dispatcher.Dispatch((UIEventMask)State.MissionNotSelectable, !isOutcomeValid);
        m_dispatcher.Dispatch((UIEventMask)State.MissionNonOutCome, unLockOutcomeValid);
    }

    /// <summary>
    /// Adding the listener on enable and removing it on disable means a disabled option ignores
    /// clicks and re-enabling does not register it twice.
    /// </summary>
    private void OnEnable()
    {
        m_button?.OnClick.AddListener(OnOptionClicked);
    }

    private void OnDisable()
    {
        m_button?.OnClick.RemoveListener(OnOptionClicked);
    }

    protected override void OnDataRelease(DilemmaOutcomeData dilemmaOutcomeData) { }

    /// <summary>
    /// Waits until this option is selected.
    /// </summary>
    public async System.Threading.Tasks.Task<DilemmaOutcomeData> WaitForSelect(System.Threading.CancellationToken cancellationToken)
    {
        // Completes on the next button click or ends through the token. Data is read at that
        // moment, so if the data was set again before the click, the newer data is returned.
        await UITaskUtils.WaitForUnityEvent(m_button?.OnClick, cancellationToken);
        return Data;
    }

    private void OnOptionClicked()
    {
        // A repeated click after the first does nothing until OnDataSet resets the flag.
        if (m_isClicked)
            return;
        
        if (!m_dilemmaOutcome.Outcome.DilemmaOutcomes.IsNullOrEmpty())
        {
            foreach (var dilemmaOutcome in m_dilemmaOutcome.Outcome.DilemmaOutcomes)
            {
                // Null entries are skipped; each remaining outcome applies its own effect.
                dilemmaOutcome?.OnOutcomeReached();
            }
        }

        // An employee is attached only when the entity isn't Entity.Null; in that case a
        // DilemmaMissionHire hire event is sent with that entity.
        if (m_employee != Entity.Null)
        {
            EventBus.Dispatch(VisitorEvents.HIRE, new ValueTuple<Entity, VisitorHireType>(m_employee, VisitorHireType.DilemmaMissionHire));
        }
        
        m_isClicked = true;
    }
	
    private void SetupDilemmaOutcomeUI(IDilemmaOutcome outcome)
    {
        if (outcome == null)
            return;
        
        // Items, both Reputation types and Empty add no row. Employee builds its row from
        // m_employee rather than from the outcome. Any other type throws
        // ArgumentOutOfRangeException, which then escapes OnDataSet.
        switch (outcome.OutcomeType)
        {
            case DilemmaOutcomeType.Items:
                break;
            case DilemmaOutcomeType.Happiness:
                var happinessUi = m_outcome.Add(m_dilemmaHappinessOutcome);
                // These casts require OutcomeType to match the concrete class; if it does not, an
                // InvalidCastException is thrown.
                happinessUi.Setup((DilemmaHappinessOutcome)outcome);
                break;
            case DilemmaOutcomeType.Money:
                var moneyUi = m_outcome.Add(m_dilemmaMoneyOutcome);
                moneyUi.Setup((DilemmaMoneyOutcome)outcome);
                break;
            case DilemmaOutcomeType.Employee:
                var employeeUi = m_outcome.Add(m_dilemmaEmployeeOutcome);
                employeeUi.Setup(m_employee);
                break;
            case DilemmaOutcomeType.ReputationGained:
                break;
            case DilemmaOutcomeType.ReputationLost:
                break;
            case DilemmaOutcomeType.UnlockMissionPoi:
                var unlockActionUi = m_outcome.Add(m_dilemmaUnlockActionOutcome);
                unlockActionUi.Setup((DilemmaUnlockActionOutcome)outcome);
                break;
            case DilemmaOutcomeType.Empty:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
}
