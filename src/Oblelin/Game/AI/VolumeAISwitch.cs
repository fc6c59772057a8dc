/*
 * Trigger volume that switches a creature's behavior tree to a configured AI type, carries over
 * the values of variables with matching names, and hands the HQ transform to DestroyTarget trees.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class VolumeAISwitch : MonoBehaviour
    {
        [SerializeField]
        private BehaviorAIType m_type;

        [SerializeField]
        private Transform m_hq;

        private HashSet<Collider> m_colliders = new HashSet<Collider>();

        private void OnTriggerEnter(Collider other)
        {
            // Each collider is switched once for the life of this volume, because colliders are
            // never removed from the set.
            if (m_colliders.Contains(other))
                return;

            if (!other.TryGetComponent<CreatureCharacterLogic>(out var logic))
                return;
            
            m_colliders.Add(other);
            var btForResource = logic.BehaviorManager.BehaviorTree;
            btForResource.DisableBehavior();

            // Values are captured before SetAIType, and the tree is read again afterwards;
            // variables missing from the new tree are skipped by the null check.
            var oldVariables = btForResource.GetAllVariables();
            
            logic.BehaviorManager.SetAIType(m_type);
            
            foreach (var variable in oldVariables)
            {
                var newVariable = logic.BehaviorManager.BehaviorTree.GetVariable(variable.Name);
                newVariable?.SetValue(variable.GetValue());
            }

            if (m_type == BehaviorAIType.DestroyTarget)
            {
                logic.BehaviorManager.SetVariableValue("HQ", m_hq);
            }
            
            logic.BehaviorManager.BehaviorTree.EnableBehavior();
        }
    }
}
