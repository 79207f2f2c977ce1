// Stand-in for Unity's NavMeshAgent: no navigation; only enabled is used.
namespace UnityEngine
{
    public class NavMeshAgent : Behaviour
    {
    }
}
