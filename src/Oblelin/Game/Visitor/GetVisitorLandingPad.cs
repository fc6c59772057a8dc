/*
 * Behavior tree conditional that copies the landing pad of the visitor's spaceship into a shared
 * variable. It returns Inactive when the shared variable itself is unassigned, Failure when the
 * visitor entity no longer exists, and Success otherwise.
 */
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using ECS = Oblelin.Engine.GeneralECS.Common.ECS;
using UnityEngine;

namespace Oblelin.Game.Visitor
{
    [TaskCategory("Visitor")]
    public class GetVisitorLandingPad : Conditional
    {
        [SerializeField]
        private SharedEntity m_visitor;

        [SerializeField]
        private SharedEntity m_landingPad;

        public override TaskStatus OnUpdate()
        {
            if (m_visitor == null)
            {
                return TaskStatus.Inactive;
            }
            
            if (!ECS.Exists((Entity)m_visitor.Value))
            {
                return TaskStatus.Failure;
            }
            
            // Success is returned even when the visitor has no ship or the ship has no landing
            // pad; m_landingPad then keeps its previous value.
            if (ECS.Has<HasSpaceshipComponent>((Entity)m_visitor.Value))
            {
                var ship = ECS.Get<HasSpaceshipComponent>((Entity)m_visitor.Value).Ship;
                if (ship.Has<HasLandingPadComponent>())
                {
                    m_landingPad.Value = (EntityRef)ship.Get<HasLandingPadComponent>().LandingPad;
                }

            }

            return TaskStatus.Success;
        }
    }
}
