/*
 * Base for radius-sized VFX Graph field effects: subclasses start them through Enable and stop
 * them through StopAndRelease, which uses ReleaseWithDelay to raise ReleaseEvent after
 * m_delayBeforeDestroy seconds so trailing particles can play out first.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.VFX;

namespace Game.Combat.Scripts.Weapons_New.VFX {
  public abstract class BaseFieldVFX : MonoBehaviour, IReleasable<BaseFieldVFX> {
    [SerializeField] protected VisualEffect m_visualEffect;

    [SerializeField] protected float m_delayBeforeDestroy;

    public event Action<BaseFieldVFX> ReleaseEvent;

    public abstract void Enable(float radius);
    public abstract void StopAndRelease();
    
    protected IEnumerator ReleaseWithDelay() {
      yield return new WaitForSeconds(m_delayBeforeDestroy);
      ReleaseEvent?.Invoke(this);
    }
  }
}
