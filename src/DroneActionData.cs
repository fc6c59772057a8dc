/*
 * Plain helper that maps a drone action type to an operation on the drone held by GameData:
 * toggling its game object active or spawning the scan visual effect at its position.
 */
using Oblelin.Engine;


public class DroneActionData
{
    #region Public Methods

    public void ExecuteAction(DroneActionType droneActionType)
    {
        // Any value other than the three handled cases falls through with no effect.
        switch (droneActionType)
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
        // The effect is spawned at the drone's current world position with identity rotation and
        // no parent, so it stays where it was spawned.
        UnityEngine.Object.Instantiate(SingletonScriptableObject<BasePlanningConfig>.Instance.PeaScanVFX, Singleton<GameData>.Instance.Drone.gameObject.transform.position, UnityEngine.Quaternion.identity);
    }

    #endregion
}
