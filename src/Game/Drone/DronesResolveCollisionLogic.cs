/*
 * Pushes each registered pair of movement drones apart once per LateUpdate, then writes each
 * drone's resolved position to its transform.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Drone
{
  public class DronesResolveCollisionLogic : MonoBehaviour
  {
    private readonly List<SpringDroneMovementLogic> m_drones = new();

    void LateUpdate()
    {
      for (int i = 0; i < m_drones.Count; i++)
      {
        var firstDrone = m_drones[i];
        // Starting j at i+1 visits each unordered pair once. No later pass touches drone i, so its
        // position is final when written.
        for (int j = i+1; j < m_drones.Count; j++)
          firstDrone.Resolve(m_drones[j]);
        
        firstDrone.UpdateTransform();
      }
    }

    public void Add(SpringDroneMovementLogic drone) => m_drones.Add(drone);
    public void Remove(SpringDroneMovementLogic drone) => m_drones.Remove(drone);
  }
}
