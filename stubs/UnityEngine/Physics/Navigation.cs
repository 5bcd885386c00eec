// Stand-in for UnityEngine's NavMeshAgent and NavMeshObstacle: no nav mesh here; the agent keeps its destination.
namespace UnityEngine
{
	public class NavMeshAgent : Behaviour
	{
		public Vector3 destination { get; private set; }
		public bool SetDestination(Vector3 target) { destination = target; return true; }
	}

	public class NavMeshObstacle : Behaviour
	{
		public bool carving;
	}
}
