/*
 * Defines the animator-parameter types as NParam subclasses. The named-parameter branch stores a
 * hidden integer hash, which NAnimatorUtils passes to Animator.GetBool, GetFloat and SetFloat. The
 * *Value variants add a serialized value that anyone can read and only subclasses can set.
 * NStateAnimParam stores a layer index and a state hash instead. The hash fields are private and
 * have no setter, so their values come only from the serialized asset.
 */
using System;
using UnityEngine;

namespace Engine.NGraph.Runtime
{
    public abstract class NAnimParam : NParam
    {
    }

    public abstract class NBaseAnimParam : NAnimParam
    {
        [SerializeField]
        [HideInInspector]
        private int m_paramHash;
        
        public int ParamHash => m_paramHash;
    }
    
    public abstract class NBaseNumAnimParam : NBaseAnimParam
    {
    }
    
    public class NFloatAnimParam : NBaseNumAnimParam
    {
        
    }
    
    /// <summary>
    /// It derives from NBooleanAnimParam, which is declared further down. C# allows that, so its
    /// hash comes through the same NBaseAnimParam field.
    /// </summary>
    public class NBoolValueAnimParam : NBooleanAnimParam
    {
        [SerializeField]
        private bool m_paramValue;
        
        public bool ParamValue 
        {
            get => m_paramValue;
            
            protected set => m_paramValue = value;
        }
    }
    
    public class NFloatValueAnimParam : NFloatAnimParam
    {
        [SerializeField]
        private float m_paramValue;
        public float ParamValue
        {
            get => m_paramValue;
            
            protected set => m_paramValue = value;
        }
    }

    public class NIntegerAnimParam : NBaseNumAnimParam
    {
        
    }
    
    public class NTriggerAnimParam : NBaseAnimParam
    {
        
    }
    
    public class NTriggerValueAnimParam : NBaseAnimParam
    {
        [Serializable]
        public enum Action { TRIGGER, RESET }

        [SerializeField]
        private Action m_paramValue;
        public Action ParamValue => m_paramValue;
    }
    
    public class NBooleanAnimParam : NBaseAnimParam
    {
        
    }

    public class NStateAnimParam : NAnimParam
    {
        [HideInInspector]
        [SerializeField]
        private int m_layerIndex = -1;


        [SerializeField]
        [HideInInspector]
        private int m_stateHash;
        
        public int LayerIndex => m_layerIndex;
        
        public int StateHash => m_stateHash;
    }
}
