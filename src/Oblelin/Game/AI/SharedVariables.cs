/*
 * Typed SharedVariable wrappers that let Behavior Designer tasks in one tree share navigation
 * agents, damageables, character logic, attack slots, attraction points, path results and unique
 * ids. Each class adds only an implicit conversion, so a raw value can be assigned where its
 * wrapper is expected. The conversion builds a fresh wrapper holding the value in mValue rather
 * than updating an existing wrapper.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using BehaviorDesigner.Runtime;
using Oblelin.Game.AI.Pathfinding;
using Game.General.Scripts.Player.Base;
using UnityEngine;
using UnityEngine.AI;

namespace Oblelin.Game.AI
{
    //! Add type-specific shared variables as needed
    //! Properties do not serialize, so you must also add a field.

    //! A shared variable that contains a NavMeshAgent component
    [System.Serializable]
    public class SharedNavMeshAgent : SharedVariable<NavMeshAgent>
    {
        /// <summary>
        /// The new wrapper holds the same NavMeshAgent reference, not a copy of the component.
        /// </summary>
        public static implicit operator SharedNavMeshAgent(NavMeshAgent value) => new SharedNavMeshAgent { mValue = value };
    }

    [System.Serializable]
    public class SharedDamageable : SharedVariable<BaseDamageable>
    {
        public static implicit operator SharedDamageable(BaseDamageable value) => new SharedDamageable { mValue = value };
    }

    [System.Serializable]
    public class SharedDamageableList : SharedVariable<List<BaseDamageable>>
    {
        /// <summary>
        /// The list is wrapped by reference, so tasks reading this variable see later changes made
        /// to that same list.
        /// </summary>
        public static implicit operator SharedDamageableList(List<BaseDamageable> value) => new SharedDamageableList { mValue = value };
    }
    
    [System.Serializable]
    public class SharedCharacterLogic : SharedVariable<BaseCharacterLogic>
    {
        public static implicit operator SharedCharacterLogic(BaseCharacterLogic value) => new SharedCharacterLogic { mValue = value };
    }
    
    [System.Serializable]
    public class SharedAttackSlot : SharedVariable<AttackSlot>
    {
        public static implicit operator SharedAttackSlot(AttackSlot value) => new SharedAttackSlot { mValue = value };
    }

    [System.Serializable]
    public class SharedAttractionPoint : SharedVariable<AttractionPoint>
    {
        public static implicit operator SharedAttractionPoint(AttractionPoint value) => new SharedAttractionPoint { mValue = value };
    }

    [System.Serializable]
    public class SharedPathResult : SharedVariable<PathResult>
    {
        public static implicit operator SharedPathResult(PathResult value) => new SharedPathResult { mValue = value };
    }

    public class SharedUniqueId : SharedVariable<UniqueId>
    {
        public static implicit operator SharedUniqueId(UniqueId value) => new SharedUniqueId { mValue = value };
    }
}
