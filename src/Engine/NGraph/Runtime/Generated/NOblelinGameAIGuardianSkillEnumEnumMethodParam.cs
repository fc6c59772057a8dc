/*
 * Produces a GuardianSkillEnum by calling one of three skill-selection methods on a
 * GuardianAISkillAgent. GetValue picks a delegate by TypeData.Index and then by MethodData.Index,
 * and passes it the processor and Params. Each delegate casts Params to the Parameters class
 * generated for its own method. If that class's UsePropertyInstance is set, the agent comes from
 * its nested PropertyInstance parameter; otherwise it comes from NTarget.
 */
using Oblelin.Game.AI;

namespace Engine.NGraph.Runtime.Generated
{
    public class NOblelinGameAIGuardianSkillEnumEnumMethodParam : NMethodGeneratedParam<GuardianSkillEnum>, IEnum
    {
        public override GuardianSkillEnum GetValue(NProcessor processor)
        {
            // Both lookups use the Dictionary indexer, so an index pair with no entry throws
            // KeyNotFoundException.
            return m_funcMap[TypeData.Index][MethodData.Index](processor, Params);
        }

        public int GetIntValue(NProcessor processor)
        {
            return (int)GetValue(processor);
        }

        #region Method Map

        /// <summary>
        /// Only GuardianAISkillAgent is mapped, with one inner key per method: SelectSkill,
        /// TrySelectShootComboSkill and DistanceBasedSelectSkill. MethodData.Index alone chooses
        /// among them, and the Params object must match the chosen method. For example, pairing the
        /// SelectSkill key with the TrySelectShootComboSkill Parameters class makes the cast throw
        /// InvalidCastException.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<long, System.Collections.Generic.Dictionary<long, System.Func<NProcessor, Parameters, GuardianSkillEnum>>> m_funcMap = new System.Collections.Generic.Dictionary<long, System.Collections.Generic.Dictionary<long, System.Func<NProcessor, Parameters, GuardianSkillEnum>>>
        {
            // Oblelin.Game.AI,GuardianAISkillAgent
            {1206300520311871769, new System.Collections.Generic.Dictionary<long, System.Func<NProcessor, Parameters, GuardianSkillEnum>>
                {
                    // Oblelin.Game.AI,GuardianSkillEnum SelectSkill()
                    {2345004963263831537, (p, pr) => 
                    {
                        // The cast ties this entry to SelectSkill's Parameters class; the nested
                        // instance is evaluated on every call.
                        var param = (OblelinGameAIGuardianAISkillAgent_OblelinGameAIGuardianSkillEnum_SelectSkill_)pr;
                        if (param.UsePropertyInstance)
                        {
                            return param.PropertyInstance.GetValue(p).SelectSkill();
                        }

                        return NTarget.Get<Oblelin.Game.AI.GuardianAISkillAgent>(p).SelectSkill();
                    }},
                    
                    // Oblelin.Game.AI,GuardianSkillEnum TrySelectShootComboSkill()
                    {-9179916054084400526, (p, pr) => 
                    {
                        // Same pattern as above, but the cast requires TrySelectShootComboSkill's
                        // own Parameters class.
                        var param = (OblelinGameAIGuardianAISkillAgent_OblelinGameAIGuardianSkillEnum_TrySelectShootComboSkill_)pr;
                        if (param.UsePropertyInstance)
                        {
                            return param.PropertyInstance.GetValue(p).TrySelectShootComboSkill();
                        }

                        return NTarget.Get<Oblelin.Game.AI.GuardianAISkillAgent>(p).TrySelectShootComboSkill();
                    }},
                    
                    // Oblelin.Game.AI,GuardianSkillEnum DistanceBasedSelectSkill()
                    {-8430952186334898445, (p, pr) => 
                    {
                        // Same pattern again; Params must be DistanceBasedSelectSkill's Parameters
                        // class, or the cast throws.
                        var param = (OblelinGameAIGuardianAISkillAgent_OblelinGameAIGuardianSkillEnum_DistanceBasedSelectSkill_)pr;
                        if (param.UsePropertyInstance)
                        {
                            return param.PropertyInstance.GetValue(p).DistanceBasedSelectSkill();
                        }

                        return NTarget.Get<Oblelin.Game.AI.GuardianAISkillAgent>(p).DistanceBasedSelectSkill();
                    }},
                    
                }
            },
        };

        #endregion
    }
}
