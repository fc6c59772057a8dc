/*
 * Reads an InteractionType from an object resolved at run time. GetValue picks a delegate by
 * TypeData.Index and then by PropertyData.Index, and the delegate reads InteractionType from the
 * object NTarget returns. GetIntValue casts the result to int for IEnum callers.
 */
using Game.Drone;

using Oblelin.Game.Interactions;

namespace Engine.NGraph.Runtime.Generated
{
    public class NOblelinGameInteractionsInteractionTypeEnumPropertyParam : NPropertyGeneratedParam<InteractionType>, IEnum
    {
        public override InteractionType GetValue(NProcessor processor)
        {
            return m_funcMap[TypeData.Index][PropertyData.Index](processor);
        }

        public int GetIntValue(NProcessor processor)
        {
            return (int)GetValue(processor);
        }

        #region Property Map

        /// <summary>
        /// Only DroneInteractionLogic's InteractionType is mapped; any other index pair makes the
        /// indexer throw KeyNotFoundException. Each instance builds its own copy of this map.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<long, System.Collections.Generic.Dictionary<long, System.Func<NProcessor, InteractionType>>> m_funcMap = new System.Collections.Generic.Dictionary<long, System.Collections.Generic.Dictionary<long, System.Func<NProcessor, InteractionType>>>
        {
            // Game.Drone,DroneInteractionLogic
            {5720086317302086273, new System.Collections.Generic.Dictionary<long, System.Func<NProcessor, InteractionType>>
                {
                    // Oblelin.Game.Interactions,InteractionType InteractionType
                    {8555804544991673063, ( p) => NTarget.Get<DroneInteractionLogic>(p).InteractionType},

                }
            },
        };

        #endregion
    }
}
