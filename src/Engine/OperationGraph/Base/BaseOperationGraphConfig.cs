/*
 * Asset factory that builds a graph bound to a given target.
 */
using UnityEngine;

namespace Engine.OperationGraph.Base
{
    public abstract class BaseOperationGraphConfig : ScriptableObject
    {
        public abstract BaseOperationGraph Create(OperationObject target);
    }
}
