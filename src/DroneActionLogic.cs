/*
 * Scene component version of the drone actions: the same three operations as DroneActionData,
 * implemented inline and driven by a field set on the component.
 */
using Oblelin.Engine;
using UnityEngine;

public class DroneActionLogic : ActionLogic
{
    #region Fields

    [SerializeField]
    private DroneActionType m_droneActionType;

    #endregion

    #region Public Methods

    public override void ExecuteAction()
    {
        // Unhandled enum values do nothing.
        switch (m_droneActionType)
        {
            case DroneActionType.ActivateDrone:
                ActivateDrone();
                break;
            case DroneActionType.DeactivateDrone:
                DeactivateDrone();
                break;
            case DroneActionType.ScanArea:
                ScanArea();
                break;
        }
    }

    /// <summary>
    /// Public, so other code can toggle the drone without going through ExecuteAction.
    /// </summary>
    public void ActivateDrone()
    {
        Singleton<GameData>.Instance.Drone.gameObject.SetActive(true);
    }

    public void DeactivateDrone()
    {
        Singleton<GameData>.Instance.Drone.gameObject.SetActive(false);
    }

    private void ScanArea()
    {
        // Instantiate is reached through the component's inherited UnityEngine.Object members, so
        // no qualifier is needed here.
        Instantiate(SingletonScriptableObject<BasePlanningConfig>.Instance.PeaScanVFX, Singleton<GameData>.Instance.Drone.gameObject.transform.position, Quaternion.identity);
    }

    #endregion
}
