/*
 * Contract for a value resolved to an int through an NProcessor, together with its parameter Type.
 */
using System;

namespace Engine.NGraph.Runtime
{
    public interface IEnum
    {
        public int GetIntValue(NProcessor processor);
        public Type ParamType { get; }
    }
}
