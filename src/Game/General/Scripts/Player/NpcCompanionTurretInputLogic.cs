/*
 * Drives a companion as an automatic turret by producing fake player input. ReadInput gathers live
 * damageable targets inside a sphere and then casts a line-of-sight ray toward each one in turn.
 * The first ray whose first hit is a valid damageable sets Fire1Down and a screen-space aim point.
 * MousePosition eases toward that point, movement stays zero, and the weapon input is tagged as
 * AI.
 */
using Oblelin.Game.AI;
using Oblelin.Engine.General.Runtime.BitMasks;
using Game.Combat.Scripts.Weapons_New;
using General.DataStructures;
using UnityEngine;
using System.Collections.Generic;

namespace Game.General.Scripts.Player
{
    [RequireComponent(typeof(NpcCompanionCharacterLogic))]
    [RequireComponent(typeof(TargetLogic))]
    public class NpcCompanionTurretInputLogic : PlayerInputLogic
    {
        [SerializeField]
        private NpcCompanionCharacterLogic m_characterLogic;
        [SerializeField]
        [Min(0.0f)]
        private float m_targetSearchRadius = 5f;
        [SerializeField]
        private TargetLogic m_targetLogic;
        [SerializeField]
        [Min(1f)]
        private float m_aimSensitivity = 1f;
        [SerializeField]
        private TargetBitMask m_targetBitMask;
        [SerializeField]
        private LayerMask m_targetLayer;
        /// <summary>
        /// A single static buffer is shared by every instance and by both passes of ReadInput; each
        /// use ends with Clear, so the next query starts empty.
        /// </summary>
        private static readonly NonAllocRaycast NON_ALLOC_RAYCAST = new(32);

        private List<BaseDamageable> m_targets = new();

        private Vector2 m_mousePosition = Vector2.zero;
        private Vector2 m_targetToScreenPosition;
        /// <summary>
        /// Always zero, so the companion never moves from this input.
        /// </summary>
        public override Vector2 MoveVector2 { get; } = Vector2.zero;
        public override Vector2 MousePosition => m_mousePosition;

        public override void ReadInput()
        {
            m_targets.Clear();
            NON_ALLOC_RAYCAST.SphereOverlap(transform.position, m_targetSearchRadius, m_targetLayer);
            int count = NON_ALLOC_RAYCAST.Count;
            // Sort is skipped when the sphere found nothing.
            if (NON_ALLOC_RAYCAST.NotEmpty) {
                NON_ALLOC_RAYCAST.Sort();
            }
            
            for (int i = 0; i < count; i++)
            {
                NonAllocRaycast.Data data = NON_ALLOC_RAYCAST.Results[i];
                if (TryGetDamageable(data.Collider, out var damageable)) {
                    m_targets.Add(damageable);
                }
            }
            NON_ALLOC_RAYCAST.Clear();
            
            // Both flags are cleared on each read; Fire2Down is not set again here, so secondary
            // fire stays off.
            Fire1Down = false;
            Fire2Down = false;
            
            int targetCount = m_targets.Count;
            for (int i = 0; i < targetCount; i++)
            {
                var hitPos = m_targets[i].transform.position + Vector3.up;
                // The ray starts at the top of the character controller and aims one unit above
                // the target's pivot; the distance stops the ray at the target.
                Vector3 origin = transform.position + (Vector3.up * m_characterLogic.CharacterController.height);
                Vector3 dir = hitPos - origin;
                float distance = dir.magnitude;
                Vector3 normal = dir.normalized;
                
                NON_ALLOC_RAYCAST.RayCast(origin, normal, distance, m_characterLogic.Config.SettingsConfig.TargetLayerMask);
                if (!NON_ALLOC_RAYCAST.Empty) {
                    NON_ALLOC_RAYCAST.Sort();
                    // Fire1Down is set only when the first sorted hit is itself a live damageable
                    // in the target mask. That hit may be a different damageable than
                    // m_targets[i], and its position becomes the aim point.
                    Fire1Down = TryGetDamageable(NON_ALLOC_RAYCAST.Results[0].Collider, out var d);
                    NON_ALLOC_RAYCAST.Clear();
                    if (Fire1Down) {
                        m_targetToScreenPosition = m_targetLogic.WorldToMousePosition(d.transform.position);
                        // Break keeps the first visible target, and later targets are not checked.
                        break;
                    }
                }
            }
            
            // The lerp factor is sensitivity times frame time, clamped to 1 by Vector2.Lerp. With
            // sensitivity 5 at 0.02 s, the cursor covers 10% of the remaining distance. With no
            // visible target, the old aim point is kept and the cursor keeps moving toward it.
            m_mousePosition = Vector2.Lerp(m_mousePosition, m_targetToScreenPosition, m_aimSensitivity * Time.deltaTime);
        }

        /// <summary>
        /// The fire flags are not cleared here because ReadInput resets them on each read.
        /// </summary>
        public override void ResetInput()
        {
            Interact = false;
            Roll = false;
            Reload = false;
            Skill1 = false;
            Skill2 = false;
            Skill3 = false;
            Skill4 = false;
        }

        /// <summary>
        /// Returns false for colliders not registered in the collider map, for dead damageables,
        /// and for damageables whose TargetMask fails m_targetBitMask.Contains.
        /// </summary>
        private bool TryGetDamageable(Collider collider, out BaseDamageable damageable)
        {
            if (!Map<Collider, BaseDamageable>.Contains(collider)) {
                damageable = null;
                return false;
            }

            damageable = Map<Collider, BaseDamageable>.Get(collider);
            return !damageable.IsDead && m_targetBitMask.Contains(damageable.TargetMask);
        }

        public override WeaponInputData ToWeaponInputData()
        {
            WeaponInputData data = base.ToWeaponInputData();
            // Tags the base snapshot so weapon code can tell companion input from player input.
            data.IsAI = true;
            return data;
        }
    }
}
