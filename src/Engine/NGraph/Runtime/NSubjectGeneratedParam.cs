/*
 * Generated parameter tied to a type chosen by data. The ParamData struct stores a name, a long
 * index and a static flag, and ToString returns only the name. Each ParamData field in this
 * hierarchy starts at ParamData.NULL, whose name is "Null". Title is virtual so the method and
 * property subclasses can relabel their section.
 */
using System;
using UnityEngine;

namespace Engine.NGraph.Runtime
{
    public abstract class NSubjectGeneratedParam<T> : NGeneratedParam<T>
    {
        protected ParamData TypeData => m_typeData;
        
        protected virtual string Title { get; } = "Type data";
        
        [SerializeField]
        private ParamData m_typeData = ParamData.NULL;

        [Serializable]
        protected struct ParamData
        {
            public string Name => m_name;
            public long Index => m_index;
            public bool IsStatic => m_isStatic;
            
            /// <summary>
            /// It is a struct, so each field initialised from NULL gets its own copy, and changing
            /// one cannot alter the shared value.
            /// </summary>
            public static readonly ParamData NULL = new ParamData("Null", 0, false);

            public ParamData(string name, long index, bool isStatic)
            {
                m_name = name;
                m_index = index;
                m_isStatic = isStatic;
            }

            [SerializeField]
            private string m_name;

            [SerializeField]
            private long m_index;
            
            [SerializeField]
            private bool m_isStatic;

            public override string ToString()
            {
                return m_name;
            }
        }
    }
}
