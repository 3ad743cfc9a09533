// Stand-in for Unity's navigation (UnityEngine.AI): there is no navmesh; an agent moves straight to its
// destination at its speed each frame, facing the way it moves when it updates its rotation.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour, ITickable
    {
        Vector3 target;
        bool hasPath;

        public float speed { get; set; } = 3.5f;
        public bool isStopped { get; set; }
        public bool updateRotation { get; set; } = true;
        public Vector3 velocity { get; set; }

        /// <summary>Where the agent is going (its own position when it has no path).</summary>
        public Vector3 destination
        {
            get => hasPath ? target : transform.position;
            set => SetDestination(value);
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            this.target = target;
            hasPath = true;
            return true;
        }

        void OnDisable()
        {
            hasPath = false;
            velocity = Vector3.zero;
        }

        void ITickable.Tick()
        {
            Vector3 from = transform.position;
            if (!hasPath || isStopped || Time.deltaTime <= 0f) { velocity = Vector3.zero; return; }
            Vector3 to = Vector3.MoveTowards(from, target, speed * Time.deltaTime);
            transform.position = to;
            velocity = (to - from) / Time.deltaTime;
            Vector3 flat = new Vector3(velocity.x, 0f, velocity.z);
            if (updateRotation && flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(flat);
            if (to == target) hasPath = false;
        }
    }

    public class NavMeshPath { }
}
