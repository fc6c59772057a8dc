using Oblelin.Engine;
using UnityEngine;

namespace Oblelin.Game.AI
{
    /// <summary>
    /// Action that switches AI between Shooting and Melee AI type.
    /// </summary>
    [CreateAssetMenu(fileName = "SwitchAITypeActionConfig", menuName = "Oblelin/Config/Actions/SwitchAITypeActionConfig")]
    public class SwitchAITypeActionConfig : ActionConfig
    {
        /// <summary>
        /// AI type the creatures are switched to
        /// </summary>
        [SerializeField]
        private BehaviorAIType m_type;

        /// <summary>
        /// Execute action for switching AI between Shooting and Melee.
        /// </summary>
        public override void ExecuteAction()
        {
            foreach (var character in MonoSingleton<CombatManager>.Instance.Characters)
            {
                if (character is CreatureCharacterLogic creature)
                {
                    // Creatures that already have the requested type are left running untouched.
                    if (creature.BehaviorManager.AIType != m_type)
                    {
                        // The tree is stopped before its type is swapped.
                        creature.BehaviorManager.BehaviorTree.DisableBehavior();
                        // Shared variables are captured before SetAIType, whose tree is then read
                        // for the names below.
                        var vars = creature.BehaviorManager.BehaviorTree.GetAllVariables();
                        creature.BehaviorManager.SetAIType(m_type);
                        foreach (var sharedVar in vars)
                        {
                            // Values are copied by name. Names the new tree lacks are skipped by
                            // the null check.
                            var newVar = creature.BehaviorManager.BehaviorTree.GetVariable(sharedVar.Name);
                            newVar?.SetValue(sharedVar.GetValue());
                        }
                        // Restarted only after the values are copied, so the new tree starts with
                        // the old state.
                        creature.BehaviorManager.BehaviorTree.EnableBehavior();
                    }
                }
            }
        }
    }
}
