/*
 * Weapon model exposing a Transform named Out and a TransformNullable for overheat placement, both
 * assigned in the inspector.
 */
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.Weapons.Ranged {
  public class ShootableWeaponModel : BaseWeaponModel {
    [SerializeField] private Transform m_out;
    [SerializeField] private TransformNullable m_overheatTransform;

    public Transform Out => m_out;
    public TransformNullable OverheatTransform => m_overheatTransform;
  }
}
