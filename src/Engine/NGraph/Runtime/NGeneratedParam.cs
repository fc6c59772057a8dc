/*
 * Base for parameters whose value is computed for each NProcessor. GetObject boxes the typed
 * GetValue result, and ParamType records T.
 */
using System;

namespace Engine.NGraph.Runtime
{
    [Serializable]
    public abstract class NGeneratedParam<T> : NParam, IGenerateParam
    {
        public System.Type ParamType { get; } = typeof(T);
       
        public abstract T GetValue(NProcessor processor);
        
        public override object GetObject(NProcessor processor) => GetValue(processor);
    }
}
