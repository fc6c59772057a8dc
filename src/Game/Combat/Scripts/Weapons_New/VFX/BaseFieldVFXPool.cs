/*
 * Pool specialization of BehaviourPool for BaseFieldVFX instances; it adds no members.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.VFX {
  public class BaseFieldVFXPool : BehaviourPool<BaseFieldVFX, BaseFieldVFXPool> {
    
  }
}
