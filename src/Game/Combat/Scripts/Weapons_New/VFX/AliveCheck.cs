/*
 * Polled check that stays true while its assigned VFX Graph effects or non-looping particle
 * systems are alive; Reset clears its latch before the check is reused.
 */
using System;
using UnityEngine;
using UnityEngine.VFX;

namespace  Game.Combat.Scripts.Weapons_New.VFX {
  [Serializable]
  public class AliveCheck : BaseCheck {
    private bool m_hasParticle;

    [SerializeField] private VisualEffect[] m_visualEffects;
    [SerializeField] private ParticleSystem[] m_particleSystems;

    public override void Reset() => m_hasParticle = false;

    public override bool Tick() => CheckVisualEffects() || CheckParticleSystems();

    /// <summary>
    /// Until any effect has shown a particle, a non-empty array counts as alive, so an effect that
    /// has not spawned yet does not end the check early; e.g. counts 0,0 return true, then 3,0
    /// latches and returns true, then 0,0 returns false and the particle systems decide.
    /// </summary>
    private bool CheckVisualEffects() {
      for (int i = m_visualEffects.Length, j = 0; j < i; j++) {
        if (!m_hasParticle) {
          if (m_visualEffects[j].aliveParticleCount > 0) m_hasParticle = true;

          if (m_hasParticle || j == i - 1) return true;

          continue;
        }

        if (m_visualEffects[j].aliveParticleCount > 0) return true;
      }

      return false;
    }

    private bool CheckParticleSystems() {
      for (int i = m_particleSystems.Length, j = 0; j < i; j++) {
        ParticleSystem particleSystem = m_particleSystems[j];

        // Looping systems never count as alive here.
        if (!particleSystem.main.loop && particleSystem.IsAlive()) {
          return true;
        }
      }

      return false;
    }
  }
}
