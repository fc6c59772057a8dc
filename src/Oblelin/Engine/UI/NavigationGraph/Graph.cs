/*
 * Runs a navigation state machine over serialized nodes. Start gives each node a reference to this
 * graph, enters the start node, and then subscribes every configured input, so a performed input
 * forwards its action name through TriggerAction to whichever node is current. Nodes change state
 * through SetNode, which exits the old node before entering the new one. Stop only unsubscribes
 * and disables the inputs and leaves the current node as it is. TriggerAction depends on Start
 * having run first, because the current node is unset until then.
 */
using System;
using Oblelin.Engine.Tooling;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Serialization;
using Object = UnityEngine.Object;

namespace Oblelin.Engine.UI.NavigationGraph
{
    [Serializable]
    public class Graph
    {
        public const string NODES_HANDLE_NAME = "Nodes";
        public const string START_NODE = "StartNode";
        public const string ACTIONS = "Actions";
        
        /// <summary>
        /// Pairs one input binding with the action name it raises. Bind and Release must be called
        /// as a pair so the performed handler is not left subscribed to the input.
        /// </summary>
        [Serializable]
        private class InputToAction
        {
            public InputAction Input;
            public GraphAction Action;
            private Action<string> m_actionTrigger;
            
            public void Bind(Action<string> actionTrigger)
            {
                m_actionTrigger = actionTrigger;
                Input.Enable();
                Input.performed += OnInputPerformed;
            }
            
            public void Release()
            {
                m_actionTrigger = null;
                Input.performed -= OnInputPerformed;
                Input.Disable();
            }
            
            private void OnInputPerformed(InputAction.CallbackContext context)
            {
                // Forwards only in the performed phase, and the null-conditional call drops any
                // input that arrives after Release has cleared the trigger.
                if (context.performed)
                {
                    m_actionTrigger?.Invoke(Action.ActionName);
                }
            }
        }

        [ReflectionHandle(ACTIONS)]  [SerializeField] private string[] m_actions;

        [SerializeField] private InputToAction[] m_inputs;
        
        [ReflectionHandle(NODES_HANDLE_NAME)]
        [SerializeReference]
        [HideInInspector]
        private NavigationGraphNode[] m_nodes;

        [HideInInspector] [SerializeReference] [ReflectionHandle(START_NODE)]
        private NavigationGraphNode m_startNode;
        
        private NavigationGraphNode m_currentNode;

        public NavigationGraphNode StartNode => m_startNode;
        
        public void Start()
        {
            foreach (var node in m_nodes)
            {
                node.BindGraph(this);
            }
            
            // Inputs are bound only after the start node has been entered, so the first action
            // reaches a current node.
            SetNode(m_startNode);
            
            for (int i = 0; i < m_inputs.Length; i++)
            {
                m_inputs[i].Bind(TriggerAction);
            }
        }

        public void Stop()
        {
            for (int i = 0; i < m_inputs.Length; i++)
            {
                m_inputs[i].Release();
            }
        }
        
        public void TriggerAction(string action)
        {
            m_currentNode.OnActionTriggered(action);
        }

        public void SetNode(NavigationGraphNode target)
        {
            // Null on the first call from Start, so there is no earlier node to exit.
            m_currentNode?.OnExit();
            m_currentNode = target;
            m_currentNode.OnEnter();
        }
    }
    
    [Serializable]
    public struct GraphAction
    {
        public string ActionName;

        public static implicit operator string(GraphAction action)
        {
            return action.ActionName;
        }
    }
}
