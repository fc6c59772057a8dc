/*
 * Routes flow by the global game state rather than by anything on the processor's target.
 * GameStateManager.Instance is read on each Run, and the node completes in the same call through
 * Combat, Normal or BasePlanning to match.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Game
{
    [NNodeAttribute("HandleGameState", "Game", "#A93226")]
    public class NHandleGameStateNode : NInputNode
    {
        [HideInInspector]
        [SerializeField]
        [Output(Name = "Default", ShowDelay = false)]
        private NOutput m_defaultOutput = new NOutput();

        [HideInInspector]
        [SerializeField]
        [Output(Name = "Combat", ShowDelay = false)]
        private NOutput m_combatOutput = new NOutput();
        
        [HideInInspector]
        [SerializeField]
        [Output(Name = "Normal", ShowDelay = false)]
        private NOutput m_normalOutput = new NOutput();

        [HideInInspector]
        [SerializeField]
        [Output(Name = "BasePlanning", ShowDelay = false)]
        private NOutput m_basePlanningOutput = new NOutput();

        internal override NResult Run(NProcessor processor)
        {
            // Because this is a shared singleton, every processor that runs this node in the same
            // frame sees the same state.
            var gameState = GameStateManager.Instance.CurrentGameState;

            switch (gameState)
            {
                case GameState.Combat:
                    return NResult.COMPLETE.SetOutput(m_combatOutput);
                
                case GameState.Normal:
                    return NResult.COMPLETE.SetOutput(m_normalOutput);
                
                case GameState.BasePlanning:
                    return NResult.COMPLETE.SetOutput(m_basePlanningOutput);
                
                // Any other GameState value completes through Default.
                default:
                    return NResult.COMPLETE.SetOutput(m_defaultOutput);
            }
        }
    }
}
