// Stand-in for BehaviorDesigner.Runtime.ExternalBehavior: a behaviour tree kept as an asset and shared by many owners.
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public class ExternalBehavior : ScriptableObject
    {
        [SerializeField] internal BehaviorSource m_Source = new BehaviorSource();
    }
}
