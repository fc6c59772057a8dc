/*
 * Reads a GuardianSkillEnum from a GuardianAISkillAgent resolved at run time. GetValue picks a
 * delegate by TypeData.Index and then by PropertyData.Index, and the delegate reads CachedSkillKey
 * from the object NTarget returns. GetIntValue casts the result to int for IEnum callers.
 */
using Oblelin.Game.AI;

namespace Engine.NGraph.Runtime.Generated
{
    public class NOblelinGameAIGuardianSkillEnumEnumPropertyParam : NPropertyGeneratedParam<GuardianSkillEnum>, IEnum
    {
        public override GuardianSkillEnum GetValue(NProcessor processor)
        {
            return m_funcMap[TypeData.Index][PropertyData.Index](processor);
        }

        public int GetIntValue(NProcessor processor)
        {
            return (int)GetValue(processor);
        }

        #region Property Map

        /// <summary>
        /// Only CachedSkillKey on GuardianAISkillAgent is mapped; any other index pair makes the
        /// indexer throw KeyNotFoundException. Each instance builds its own copy of this map.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<long, System.Collections.Generic.Dictionary<long, System.Func<NProcessor, GuardianSkillEnum>>> m_funcMap = new System.Collections.Generic.Dictionary<long, System.Collections.Generic.Dictionary<long, System.Func<NProcessor, GuardianSkillEnum>>>
        {
            // Oblelin.Game.AI,GuardianAISkillAgent
            {1206300520311871769, new System.Collections.Generic.Dictionary<long, System.Func<NProcessor, GuardianSkillEnum>>
                {
                    // Oblelin.Game.AI,GuardianSkillEnum CachedSkillKey
                    {2756493240460512982, ( p) => NTarget.Get<GuardianAISkillAgent>(p).CachedSkillKey},

                }
            },
        };

        #endregion
    }
}
