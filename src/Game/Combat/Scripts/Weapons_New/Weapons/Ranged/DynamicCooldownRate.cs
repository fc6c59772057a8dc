/*
 * Rate multiplier that climbs toward its maximum while Accumulate is called each frame and falls
 * toward its minimum while Attenuate is called. Both changes are scaled by Time.deltaTime and
 * clamped to the sorted bounds.
 */
using System;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.Weapons.Ranged {
  [Serializable]
  public class DynamicCooldownRate {
    private const float MIN = 0.01f;

    [SerializeField] [Min(MIN)] private float m_min = 1.0f;
    [SerializeField] [Min(MIN)] private float m_max = 1.0f;
    [SerializeField] [Min(0)] private float m_accumulationRate;
    [SerializeField] [Min(0)] private float m_attenuationRate;

    private float m_accumulation;
    
    /// <summary>
    /// Copies only the tuning values; the copy's accumulation starts at 0 and reads as Min.
    /// </summary>
    public DynamicCooldownRate(DynamicCooldownRate prototype) {
      m_min = prototype.m_min;
      m_max = prototype.m_max;
      m_accumulationRate = prototype.m_accumulationRate;
      m_attenuationRate = prototype.m_attenuationRate;
    }

    public DynamicCooldownRate() {
    }

    public void Accumulate() {
      m_accumulation += m_accumulationRate * Time.deltaTime;
      // E.g. with min 1, max 3 and rate 2, the first call lifts 0 to 1; after that the value rises
      // 2 per second and stops at 3.
      m_accumulation = Mathf.Clamp(m_accumulation, Min, Max);
    }

    public void Attenuate() {
      m_accumulation -= m_attenuationRate * Time.deltaTime;
      m_accumulation = Mathf.Clamp(m_accumulation, Min, Max);
    }

    private string DebugColor => m_accumulationRate < m_attenuationRate ? "red" : "green";

    private string DebugInfo =>
        $"<color={DebugColor}>Max attenuation time =</color><color=white>{(Max - Min) / m_attenuationRate}s</color>\n" +
        $"<color={DebugColor}>Max accumulation time =</color><color=white>{(Max - Min) / (m_accumulationRate - m_attenuationRate)}s</color>";

    /// <summary>
    /// Sorting the bounds keeps swapped inspector values working.
    /// </summary>
    private float Min => Mathf.Min(m_min, m_max);
    private float Max => Mathf.Max(m_min, m_max);

    public float BaseMin => m_min;
    public float BaseMax => m_max;
    public float Accumulation => Mathf.Clamp(m_accumulation, Min, Max);
  }
}
