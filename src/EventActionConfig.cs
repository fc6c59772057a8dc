/*
 * Database asset that binds a list of action assets to a trigger type, plus an optional zone or
 * cinematic filter and unlock requirements. EventActionManager groups these by trigger, asks
 * CanExecute, then calls ExecuteActions, which runs the actions and records the id in GameData so
 * one-shot events are skipped later.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.Cinematic;
using Oblelin.Game.Research.UnlockRequirement;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = nameof(EventActionConfig), menuName = "Oblelin/Config/EventActions/" + nameof(EventActionConfig))]
public class EventActionConfig : DatabaseObject
{
    #region Fields

    [SerializeField]
    private EventActionID m_eventActionID;

    [SerializeField]
    private Zone m_zone;

    [SerializeField]
    private List<ActionConfig> m_actionConfigs = new List<ActionConfig>();

    [SerializeField]
    private CinematicID m_cinematicID;

    [SerializeField]
    private UnlockRequirements m_unlockRequirements;

    /// <summary>
    /// Defaults to true, so a new asset fires only once unless this is unchecked.
    /// </summary>
    [SerializeField]
    private bool m_executeOnlyOnce = true;

    #endregion

    #region Public Properties

    public EventActionID EventActionID => m_eventActionID;

    public Zone Zone => m_zone;

    public CinematicID CinematicID => m_cinematicID;

    #endregion

    #region Public Methods

    /// <summary>
    /// True only for the two cinematic trigger types, the ones matched against CinematicID.
    /// </summary>
    public bool IsCinematicEvent()
    {
        return m_eventActionID == EventActionID.CinematicStarted || m_eventActionID == EventActionID.CinematicFinished;
    }

    public List<ActionConfig> ActionConfigs => m_actionConfigs;

    public void ExecuteActions()
    {
        ActionSystem.ExecuteActionConfigs(name, m_actionConfigs);
        // Marks the event as executed after its actions run; CanExecute reads this mark.
        Singleton<GameData>.Instance.OnEventActionExecuted(Id);
    }

    public bool CanExecute()
    {
        // Equivalent to !m_executeOnlyOnce || !executed; repeating events skip the GameData
        // lookup.
        bool conditionMetOne = !m_executeOnlyOnce || (m_executeOnlyOnce && !Singleton<GameData>.Instance.IsEventActionExecuted(Id));
        if (!conditionMetOne)
        {
            return false;
        }

        // Requirements are only evaluated once the once-only check has passed.
        bool conditionMetTwo = m_unlockRequirements.AreAllRequirementsMet();

        return conditionMetOne && conditionMetTwo;
    }

    #endregion
}
