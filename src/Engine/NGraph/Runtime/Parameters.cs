/*
 * Serializable holder for the UsePropertyInstance flag. It and ShowUsePropertyInstance, false
 * here, are virtual, so subclasses can override them.
 */
using System;
using UnityEngine;

namespace Engine.NGraph.Runtime
{
    [Serializable]
    public class Parameters
    {
        protected virtual bool ShowUsePropertyInstance => false;
        public virtual bool UsePropertyInstance => m_usePropertyInstance;
        
        [SerializeField]
        private bool m_usePropertyInstance;
    }
}
