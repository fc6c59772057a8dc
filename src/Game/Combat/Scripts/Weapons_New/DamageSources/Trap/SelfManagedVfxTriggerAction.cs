/*
 * Spawns a pooled self-managed VFX on each Run, either attached to a parent transform or at a
 * world point offset from the trigger. Init fills the pool with the VFX's Population count ahead
 * of use. Both Init and Run skip the pool when m_selfManagedVfx converts to false.
 */
using System;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public class SelfManagedVfxTriggerAction : BaseTriggerAction
    {
        [SerializeField]
        private Placement m_placement;
        
        [SerializeField]
        private TransformNullable m_parent;
        
        [SerializeField]
        private Vector3 m_offset;

        [SerializeField]
        private SelfManagedVfxNullable m_selfManagedVfx;
        
        public override void Init(Trigger trigger)
        {
            base.Init(trigger);
            
            if (m_selfManagedVfx)
            {
                BehaviourPool<BaseVfx, BaseVfxPool>.Populate(m_selfManagedVfx,
                    m_selfManagedVfx.Population);
            }
        }

        public override bool Run(Trigger trigger)
        {
            if (!m_selfManagedVfx)
            {
                return false;
            }

            // Any other placement value plays nothing.
            switch (m_placement)
            {
                case Placement.PARENT:
                    BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_selfManagedVfx).Pop()
                        .Play(m_parent ? m_parent : trigger.transform);
                    break;
                case Placement.OFFSET:
                    BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_selfManagedVfx).Pop()
                        .Play(trigger.transform.position + m_offset);
                    break;
            }
            
            return false;
        }
    }
}
