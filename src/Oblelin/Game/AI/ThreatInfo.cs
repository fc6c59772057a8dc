/*
 * Record of one threat held by ThreatManager: its transform, optional damageable, source and
 * accumulated threat value.
 */
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class ThreatInfo
    {
        public Transform Transform { get; set; }
        public bool HasDamageable { get; set; }
        public BaseDamageable Damageable { get; set; }
        public ThreatSource Source { get; set; }
        public float Threat { get; set; }
    }
}
