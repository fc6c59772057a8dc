/*
 * Action asset that forwards its serialized drone action type to a DroneActionData helper, which
 * activates, deactivates or scans with the player's drone.
 */
using Oblelin.Engine;
using UnityEngine;

[CreateAssetMenu(fileName = nameof(DroneActionConfig), menuName = "Oblelin/Config/Actions/" + nameof(DroneActionConfig))]
public class DroneActionConfig : ActionConfig
{
    #region Fields

    [SerializeField]
    private DroneActionType m_droneActionType;

    /// <summary>
    /// Helper created once per asset instance; it keeps no fields of its own.
    /// </summary>
    private DroneActionData m_droneAction = new DroneActionData();

    #endregion

    #region Public Methods

    public override void ExecuteAction()
    {
        m_droneAction.ExecuteAction(m_droneActionType);
    }

    #endregion
}
