/*
 * Exposes the drone's own GameObject to the graph as the Wwise listener.
 */
using Engine.NGraph.Runtime;
using UnityEngine;

namespace Game.Drone
{
  [NSubject]
  public class DroneSfxLogic : MonoBehaviour
  {
    [NProperty]
    public GameObject DroneWwiseListener => gameObject;
  }
}
