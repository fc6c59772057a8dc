/*
 * Mutable state for one simulated particle, recycled through ObjectPool<Particle>. Setting
 * Position raises MoveEvent, Expire raises ExpiredEvent, and OnVfxReleased returns the particle to
 * the pool once the BaseVfx it is subscribed to is released.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.VFX;

namespace Game.Combat.Scripts.Weapons_New.VFX {
  [Serializable]
  public class Particle {
    private Vector3 m_position;

    public event Action<Particle> MoveEvent;
    public event Action<Particle> ExpiredEvent;

    public Vector3 Up { get; set; }

    public Vector3 Right { get; set; }

    public Vector3 Position {
      get => m_position;
      set {
        m_position = value;
        MoveEvent?.Invoke(this);
      }
    }

    public Vector3 ResultPosition { get; set; }

    public Vector3 Velocity { get; set; }

    public float MaxLifeTime { get; set; }

    public float LifeTime { get; set; }

    public BaseVfx Vfx { get; set; }

    public HashSet<Collider> Collisions { get; } = new HashSet<Collider>();

    public int CollisionsCount { get; set; }

    public void Expire() => ExpiredEvent?.Invoke(this);

    public void OnVfxReleased(BaseVfx vfx) {
      // Unsubscribing first keeps a later release of the same reused BaseVfx from pushing this
      // particle into the pool again.
      vfx.ReleaseEvent -= OnVfxReleased;
      ObjectPool<Particle>.Push(this);
    }
  }
}
