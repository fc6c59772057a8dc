using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Oblelin.Engine.Tooling;
using UnityEngine;

namespace Oblelin.Engine.ActionGraph
{
    /// <summary>
    /// Selects a single next node based on random chance. The actual chance of each weighted selection try to succeed is determined by calculating :
    /// the desired selection's weight divided by the sum of all eligible selections'(the conditions are met) weight. You can connect a selection
    /// with its condition to guarantee a choice to be selected when a certain conditions is met.
    /// </summary>
    [System.Serializable]
    [Node("Random", "Weighted Selector")]
    public class WeightedRandomSelector : ExecutionNode
    {
        #region Private Fields
        [SerializeField]
        [ReflectionHandle("WeightList")]
        [HideInInspector] private List<WeightedExecution> m_next = new List<WeightedExecution>();
        #endregion
        #region Public Methods
        public override Task<ExecutionNode> Execute()
        {
            // Adds to the list of WeightedExecutions nodes whose conditions are met, in addition to those that have no conditions
            List<WeightedExecution> applicable =
                m_next.FindAll((node) =>
                {
                    // Unconditional entries are always eligible; conditions are evaluated on every
                    // execution.
                    return node.Condition == null || node.Condition.Evaluate();
                });

            // Count the number of choices that are eligible
            int applicableCount = applicable.Count;

            // Consider when we have no wieghted selections connected
            if (applicableCount == 0)
            {
                // With no eligible entries the run ends here.
                return Task.FromResult<ExecutionNode>(null);
            }

            // Sum the weights of the WeightedExecutions nodes that are eligible
            int sumWeights = 0;
            for (int i = 0; i < applicable.Count; i++)
            {
                sumWeights += applicable[i].Weight;
            }

            // Prevent null for division
            if (sumWeights == 0)
            {
                // Range(0, 0) would always return 0 and select nothing, so a zero total ends the
                // run.
                return Task.FromResult<ExecutionNode>(null);
            }

            // Generate a random value, by weights
            int random = UnityEngine.Random.Range(0, sumWeights);
            int counter = 0;
            int selectedIndex = -1;

            // Select the WeightedExecution corresponding the the random number generated
            for (int i = 0; i < applicableCount; ++i)
            {
                // Pick up the selected index
                if (random < counter + applicable[i].Weight)
                {
                    // A weight of 0 never matches unless negative weights come before it; such
                    // entries are effectively disabled.
                    selectedIndex = i;
                    break;
                }
                // Update the counter
                counter += applicable[i].Weight;
            }

            // Return the selected node, or null if something wrong happened or none selected
            return Task.FromResult(selectedIndex >= 0 ? applicable[selectedIndex].Next : null);
        }
        #endregion

        /// <summary>
        /// Mapping between int* -> ExecutionNode, where * is the wanted chance of the node to be chosen randomly, from 0 -> 100.
        /// </summary>
        [System.Serializable]
        public class WeightedExecution
        {
            /// <summary>
            /// Relative weight. Values are not checked against a 0 to 100 range, and negative
            /// values distort the totals.
            /// </summary>
            public int Weight;
            [ReflectionHandle("Condition")]
            public ConditionNode Condition;
            [ReflectionHandle("Next")]
            public ExecutionNode Next;
        }
    }
}
