/*
 * Switches a statue's light and beacon objects together: both start off in Start, and
 * SetLightEnabled turns them on or off as a pair.
 */
using UnityEngine;

namespace Oblelin.Game.Combat.HyperCube
{
    public class StatueLogic : MonoBehaviour
    {
        [SerializeField] private GameObject m_light; 
        [SerializeField] private GameObject m_beacon;

        private void Start()
        {
            SetLightEnabled(false);
        }

        public void SetLightEnabled(bool enable)
        {
            m_light.SetActive(enable);
            m_beacon.SetActive(enable);
        }
    }
}
