// Stand-in for BehaviorDesigner.Runtime.BehaviorSource: the serialized tree (root task and variables) of a behaviour.
using System;
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    [Serializable]
    internal class BehaviorSource
    {
        [SerializeReference] internal Task m_RootTask;
        [SerializeReference] internal List<SharedVariable> m_Variables = new List<SharedVariable>();
    }
}
