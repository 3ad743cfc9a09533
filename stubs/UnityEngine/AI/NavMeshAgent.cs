// Stand-in for Unity's navigation (UnityEngine.AI): an agent moves straight to its destination at its speed.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour { }
    public class NavMeshPath { }
}
