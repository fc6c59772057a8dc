/*
 * Field effect that fires a separate explosion graph alongside the main field and sizes the field
 * from the radius; stopping halts only the field graph before the delayed release.
 */
using System;
using UnityEngine;
using UnityEngine.VFX;

namespace Game.Combat.Scripts.Weapons_New.VFX {
  public class DeathExplosionFieldVFX : BaseFieldVFX {
    private static readonly int RADIUS_SIZE = Shader.PropertyToID("Mucus Range");
    
    [SerializeField] private VisualEffect m_explosionVfx;

    public override void Enable(float radius) {
      m_explosionVfx.Play();
      
      // A graph without this exposed float is still played, just unsized.
      if (m_visualEffect.HasFloat(RADIUS_SIZE)) {
        m_visualEffect.SetFloat(RADIUS_SIZE, radius);
      }
      
      m_visualEffect.Play();
    }

    public override void StopAndRelease() {
      m_visualEffect.Stop();
      StartCoroutine(ReleaseWithDelay());
    }
  }
}
