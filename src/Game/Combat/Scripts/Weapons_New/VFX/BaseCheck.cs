/*
 * Abstract resettable polling check; converting it to bool tests only that the reference is
 * non-null.
 */
using System;

namespace  Game.Combat.Scripts.Weapons_New.VFX {
  [Serializable]
  public abstract class BaseCheck {
    public abstract void Reset();
    public abstract bool Tick();
    public static implicit operator bool(BaseCheck check) => check != null;
  }
}
