/*
 * Lets an enum field drive an int Animator parameter; the non-generic base exposes Value as an
 * int, so AnimatorSetEnumNode can take a config for any enum type.
 */
using Engine.OperationGraph.Base;
using System;
using UnityEngine;

namespace Engine.OperationGraph.Operations.Configs.Base
{
    public abstract class BaseAnimatorSetEnumNodeConfig<T> : BaseAnimatorSetEnumNodeConfig where T : Enum
    {
        [SerializeField]
        private T m_value;

        /// <summary>
        /// Boxing and then unboxing to int works only for int-backed enums; other underlying types
        /// throw InvalidCastException.
        /// </summary>
        public override int Value => (int)(object)m_value;

        public override BaseOperationNode Create(OperationObject target)
        {
            return new AnimatorSetEnumNode(target, this);
        }
    }

    public abstract class BaseAnimatorSetEnumNodeConfig : BaseAnimatorParameterChainNodeConfig
    {
        public abstract int Value { get; }
    }
}
