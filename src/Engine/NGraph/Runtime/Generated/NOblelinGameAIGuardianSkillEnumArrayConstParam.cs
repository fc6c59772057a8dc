/*
 * Serves a serialized array of guardian skill values as a graph constant; GetValue returns the
 * same stored array reference for every processor, so all callers share one array.
 */
using UnityEngine;

namespace Engine.NGraph.Runtime.Generated
{
    public class NOblelinGameAIGuardianSkillEnumArrayConstParam : NConstGeneratedParam<Oblelin.Game.AI.GuardianSkillEnum[]>
    {
        [SerializeField] private Oblelin.Game.AI.GuardianSkillEnum[] m_value;
        
        
        
        public override Oblelin.Game.AI.GuardianSkillEnum[] GetValue(NProcessor processor)
        {
            return m_value;
        }
    }
}
