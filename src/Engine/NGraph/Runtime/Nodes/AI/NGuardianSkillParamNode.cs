/*
 * Binds the prefixed skill node to the guardian skill enum, config, skill and agent types, giving
 * the graph an Invoke Guardian Skill node under AI.
 */
using Oblelin.Game.AI;
using Engine.NGraph.Runtime.Nodes.Base;

namespace Engine.NGraph.Runtime.Nodes.AI
{
    [NNode("Invoke Guardian Skill", "AI", "#c040c0", false, false, false)]
    public class NGuardianSkillParamNode :
        NPrefixedSkillParamNode<GuardianSkillEnum, GuardianAISkillConfig, GuardianAISkill, GuardianAISkillAgent>
    {
    }
}
