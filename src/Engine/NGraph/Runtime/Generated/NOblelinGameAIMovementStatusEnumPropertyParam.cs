/*
 * Reads a MovementStatus from an object resolved at run time. GetValue picks a delegate by
 * TypeData.Index and then by PropertyData.Index, and the delegate reads Status from the object
 * NTarget returns. GetIntValue casts the result to int for IEnum callers.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using Oblelin.Game.AI;

namespace Engine.NGraph.Runtime.Generated
{
    public class NOblelinGameAIMovementStatusEnumPropertyParam : NPropertyGeneratedParam<MovementStatus>, IEnum
    {
        public override MovementStatus GetValue(NProcessor processor)
        {
            return m_funcMap[TypeData.Index][PropertyData.Index](processor);
        }

        public int GetIntValue(NProcessor processor)
        {
            return (int)GetValue(processor);
        }

        #region Property Map

        /// <summary>
        /// Only Status on CircularRingGoalAIMovementAgent is mapped; any other index pair makes the
        /// indexer throw KeyNotFoundException. Each instance builds its own copy of this map.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<long, System.Collections.Generic.Dictionary<long, System.Func<NProcessor, MovementStatus>>> m_funcMap = new System.Collections.Generic.Dictionary<long, System.Collections.Generic.Dictionary<long, System.Func<NProcessor, MovementStatus>>>
        {
            // Oblelin.Game.AI,CircularRingGoalAIMovementAgent
            {-1969854084452708759, new System.Collections.Generic.Dictionary<long, System.Func<NProcessor, MovementStatus>>
                {
                    // Oblelin.Game.AI,MovementStatus Status
                    {-3049363623661513748, ( p) => NTarget.Get<CircularRingGoalAIMovementAgent>(p).Status},

                }
            },
        };

        #endregion
    }
}
