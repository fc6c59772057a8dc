/*
 * Counts the ThreatManagers this object currently threatens. It raises onThreateningEvent when the
 * count goes from zero to one, and onNotThreateningEvent when the count reaches zero.
 */
using Oblelin.Engine.GeneralECS.Common;
using UnityEngine;
using Unity.Entities;
using System.Collections.Generic;

namespace Oblelin.Game.AI
{
    public class ThreatSource : MonoBehaviour
    {
        private List<ThreatManager> m_threateneds = new List<ThreatManager>();
        public System.Action onThreateningEvent;
        public System.Action onNotThreateningEvent;

        public void OnThreatened(ThreatManager target)
        {
            m_threateneds.Add(target);
            if (m_threateneds.Count == 1)
            {
                onThreateningEvent?.Invoke();
            }
        }

        public void OnNotThreatened(ThreatManager target)
        {
            // The zero check runs after every call, so calling this for a manager that is not in
            // an already empty list raises the event again.
            m_threateneds.Remove(target);
            if (m_threateneds.Count == 0)
            {
                onNotThreateningEvent?.Invoke();
            }
        }

        public List<ThreatManager> Threateneds => m_threateneds;
    }
}
