/*
 * Config asset action that passes its serialized needs event to a NeedsEventAction helper when
 * executed.
 */
using UnityEngine;
using UnityEngine.UI;

using Oblelin.Game.Visitor.Needs;

[CreateAssetMenu(fileName = "NeedsEventActionConfig", menuName = "Oblelin/Config/Actions/NeedsEventActionConfig")]
public class NeedsEventActionConfig : ActionConfig
{
    [SerializeField]
    private NeedsEvent m_needsEvent;

    /// <summary>
    /// Each asset gets its own helper instance from this field initializer.
    /// </summary>
    private NeedsEventAction m_needsEventAction = new NeedsEventAction();

    public override void ExecuteAction()
    {
        m_needsEventAction.ExecuteAction(m_needsEvent);
    }
}
