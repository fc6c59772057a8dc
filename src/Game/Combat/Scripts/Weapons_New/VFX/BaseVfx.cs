/*
 * Poolable wrapper that plays and stops a set of VFX Graph effects and particle systems together.
 * The Play overloads first place the object, either under a parent or at a local pose, and then
 * all funnel into Play(), which activates the GameObject and starts every effect. Stop halts
 * emission without deactivating anything, and Release raises ReleaseEvent so a listener can
 * reclaim the instance.
 */
using System;
using UnityEngine;
using UnityEngine.VFX;

namespace  Game.Combat.Scripts.Weapons_New.VFX {
  public abstract class BaseVfx : MonoBehaviour, IReleasable<BaseVfx> {
    [SerializeField] private VisualEffect[] m_visualEffects;

    [SerializeField] private ParticleSystem[] m_particleSystems;

    private bool m_inited;

    public bool IsPlaying { get; private set; }

    public VisualEffect[] VisualEffects => m_visualEffects;

    public ParticleSystem[] ParticleSystems => m_particleSystems;

    public BaseVfx SetParent(Transform parent) {
      Transform t = transform;
      
      // Resetting the local pose snaps the effect onto the parent's origin and orientation.
      t.SetParent(parent);
      t.localPosition = Vector3.zero;
      t.localRotation = Quaternion.identity;

      return this;
    }

    public BaseVfx Play(Transform parent) {
      SetParent(parent);
      Play();
      
      return this;
    }
    
    public BaseVfx Play(Vector3 position) {
      Play(position, Quaternion.identity);

      return this;
    }

    public BaseVfx Play(Vector3 position, Quaternion rotation) {
      Transform t = transform;
      
      // These are local values: relative to the current parent, or world space when the object is
      // unparented.
      t.localPosition = position;
      t.localRotation = rotation;
        
      Play();

      return this;
    }
    
    public virtual BaseVfx Play() {
      gameObject.SetActive(true);
      IsPlaying = true;
      
      PlayVisualEffects();
      PlayParticleSystems();

      // The flag is set only after PlayVisualEffects has run, so the first Play skips Reinit and
      // every later Play restarts each graph from a fresh state.
      if (!m_inited) {
        m_inited = true;
      }

      return this;
    }
    
    public virtual BaseVfx Stop() {
      // The GameObject stays active, so particles already emitted can finish.
      IsPlaying = false;
      
      StopVisualEffects();
      StopParticleSystems();

      return this;
    }

    public virtual void Release() => ReleaseEvent?.Invoke(this);

    private void PlayParticleSystems() {
      for (int i = ParticleSystems.Length, j = 0; j < i; j++) {
        ParticleSystems[j].Play();
      }
    }
    
    private void PlayVisualEffects() {
      for (int i = VisualEffects.Length, j = 0; j < i; j++) {
        VisualEffect visualEffect = VisualEffects[j];

        if (m_inited) {
          visualEffect.Reinit();
        }

        visualEffect.Play();
      }
    }

    private void StopParticleSystems() {
      for (int i = ParticleSystems.Length, j = 0; j < i; j++) {
        ParticleSystems[j].Stop();
      }
    }
    
    private void StopVisualEffects() {
      for (int i = VisualEffects.Length, j = 0; j < i; j++) {
        VisualEffects[j].Stop();
      }
    }

    private void DebugPlay() {
      Play();
    }

    private void DebugStop() {
      Stop();
    }

    public event Action<BaseVfx> ReleaseEvent;
  }
}
