/*
 * Config action that adds, spends or resets stamina on the ActionPointManager singleton, depending
 * on an ActionPointEvent.EventType field. GetDescription builds matching editor text.
 */
using UnityEngine;
using Oblelin.Engine;
using Oblelin.Game.ActionPoint;

[CreateAssetMenu(fileName = "StaminaActionConfig", menuName = "Oblelin/Config/Actions/StaminaActionConfig")]
public class StaminaActionConfig : ActionConfig
{
    [SerializeField]
    private ActionPointEvent.EventType m_actionPointEventType = ActionPointEvent.EventType.Add;

    /// <summary>
    /// The amount is unsigned, so the direction of the change comes from the event type and not
    /// from a sign.
    /// </summary>
    [SerializeField]
    private uint m_amount;

    /// <summary>
    /// Passed to AddActionPoint together with the amount. The manager decides how the cap applies.
    /// </summary>
    [SerializeField]
    private bool m_limitedByCurrentMax = false;
    
    public override void ExecuteAction()
    {
        switch (m_actionPointEventType)
        {
            case ActionPointEvent.EventType.Add:
                AddStamina();
                break;
            case ActionPointEvent.EventType.Cost:
                ReduceStamina();
                break;
            case ActionPointEvent.EventType.Reset:
                ResetStamina();
                break;
        }
    }

    private void AddStamina()
    {
        ActionPointManager.Instance.AddActionPoint(m_amount, m_limitedByCurrentMax);
    }

    private void ReduceStamina()
    {
        ActionPointManager.Instance.SpendActionPoint(m_amount);
    }

    private void ResetStamina()
    {
        ActionPointManager.Instance.ResetActionPoint();
    }

    public override string GetDescription()
    {
        // Reset ignores the amount, so its text leaves the amount out. For example, Reset gives
        // "Reset Stamina", while Cost with an amount of 3 gives "Cost 3 Stamina".
        if (m_actionPointEventType == ActionPointEvent.EventType.Reset)
        {
            return m_actionPointEventType.ToString()  + " Stamina";
        }
        return string.Format("{0} {1} Stamina", m_actionPointEventType.ToString(), m_amount);
    }
}
