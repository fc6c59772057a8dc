/*
 * Writes a fixed log message each time Receive is called.
 */
using UnityEngine;

public class VehicleSignalReceiverExample : MonoBehaviour
{
    public void Receive()
    {
        Debug.Log("Vehicle Landed");
    }
}
