// Stand-in for Behavior Designer's Unity task BehaviorDesigner.Runtime.Tasks.Unity.UnityNavMeshAgent.SetDestination: sets the destination
// of the NavMeshAgent on the target object (the tree's own object when none is given).
using UnityEngine.AI;

namespace BehaviorDesigner.Runtime.Tasks.Unity.UnityNavMeshAgent
{
    public class SetDestination : Action
    {
        public SharedGameObject targetGameObject;
        public SharedVector3 destination;

        public override TaskStatus OnUpdate()
        {
            var agent = GetDefaultGameObject(targetGameObject.Value).GetComponent<NavMeshAgent>();
            return agent != null && agent.SetDestination(destination.Value) ? TaskStatus.Success : TaskStatus.Failure;
        }
    }
}
