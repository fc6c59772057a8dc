/*
 * Passes Player contact with this trigger to the parent TentacleLogic as a slam request, except
 * while the HyperCube is in Phase0.
 */
using System;
using UnityEngine;

public class TentacleTriggerLogic : MonoBehaviour
{
    private TentacleLogic m_tentacleLogic;
    
    private void Start()
    {
        m_tentacleLogic = GetComponentInParent<TentacleLogic>();
    }
    
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals("Player"))
        {
            if(m_tentacleLogic.HyperCubeLogic.Phase != HyperCubePhase.Phase0)
                m_tentacleLogic.TriggerSlamAttack();
        }
    }
}
