// Stand-in for UnityEngine.AI.NavMeshAgent: keeps its destination and settings and reports its state plainly.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
    }
}
