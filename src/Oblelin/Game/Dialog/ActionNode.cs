/*
 * Runs each configured action in array order as one graph step, then passes control to the linked
 * next node through an already completed task.
 */
using Oblelin.Engine.ActionGraph;
using Oblelin.Engine.Tooling;
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Oblelin.Game.Dialog
{
    [Node("Game/Action", "Action")]
    public class ActionNode : ExecutionNode 
    {
        [SerializeField] ActionConfig[] m_actions;

        [HideInInspector]
        [SerializeField, ReflectionHandle(nameof(Next))]
        ExecutionNode m_next;

        public ExecutionNode Next => m_next;

        public override Task<ExecutionNode> Execute()
        {
            foreach(var action in m_actions)
            {
                // One failing action is only logged, so the later actions still run and the graph
                // still advances.
                try
                {
                    action.ExecuteAction();
                }
                catch(Exception e )
                {
                    Debug.LogException(e);
                }
            }

            return Task.FromResult(m_next);
        }
    }
}
