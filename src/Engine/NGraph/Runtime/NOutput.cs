/*
 * Serializable link from a node output to the input node it leads to; NProcessor reads Delay to
 * decide whether to move on in the same call or wait.
 */
using System;
using Engine.NGraph.Runtime.Nodes.Base;
using UnityEngine;

namespace Engine.NGraph.Runtime
{
    [Serializable]
    public class NOutput : ISerializationCallbackReceiver
    {
        [SerializeField]
        private bool _delay;
        
        public bool Delay
        {
            get => _delay;
            set => _delay = value;
        }

        [SerializeField]
        private NInputNode _node;

        public NInputNode Node
        {
            get => _node;
            set => _node = value;
        }

        /// <summary>
        /// Set in both serialization callbacks, so assigning Node at runtime leaves it unchanged
        /// until the next callback.
        /// </summary>
        private bool _isNotNull;

        public NOutput()
        {
            
        }

        public NOutput(string name)
        {
            
        }

        /// <summary>
        /// True only for a non-null output whose node was present at the last serialization
        /// callback.
        /// </summary>
        public static implicit operator bool(NOutput output)
        {
            return output != null && output._isNotNull;
        }

        public void OnBeforeSerialize()
        {
            _isNotNull = _node != null;
        }

        public void OnAfterDeserialize()
        {
            _isNotNull = _node != null;
        }
    }
}
