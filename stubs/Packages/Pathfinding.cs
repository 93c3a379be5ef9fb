// Stand-in for the A* Pathfinding Project (namespace Pathfinding), with no graph: Seeker keeps its
// start/end modifier; AILerp moves its transform in a straight line to its destination at speed units
// a second in its own Update, with velocity, reachedEndOfPath and Teleport.
using UnityEngine;

namespace Pathfinding
{
    public class StartEndModifier
    {
        public enum Exactness { SnapToNode, Original, Interpolate, ClosestOnNode, NodeConnection }

        public Exactness exactStartPoint = Exactness.ClosestOnNode;
        public Exactness exactEndPoint = Exactness.ClosestOnNode;
    }

    public class Seeker : MonoBehaviour
    {
        public StartEndModifier startEndModifier = new StartEndModifier();
    }

    public class AILerp : MonoBehaviour
    {
        public float speed = 3;
        public bool canSearch = true;
        public bool enableRotation = true;
        [System.NonSerialized] bool _hasDestination;
        [System.NonSerialized] Vector3 _destination;

        public Vector3 destination
        {
            get => _hasDestination ? _destination : transform.position;
            set { _destination = value; _hasDestination = true; }
        }

        public Vector3 velocity { get; private set; }

        public bool reachedEndOfPath => !_hasDestination || Vector2.Distance(transform.position, _destination) < 1e-4f;

        public void Teleport(Vector3 newPosition, bool clearPath = true)
        {
            transform.position = newPosition;
            velocity = Vector3.zero;
            if (clearPath) _hasDestination = false;
        }

        void Update()
        {
            var here = transform.position;
            var target = new Vector3(_destination.x, _destination.y, here.z);
            float step = speed * Time.deltaTime;
            if (!_hasDestination || Time.deltaTime <= 0 || Vector3.Distance(here, target) < 1e-4f)
            {
                velocity = Vector3.zero;
                return;
            }
            var to = target - here;
            transform.position = to.magnitude <= step ? target : here + to.normalized * step;
            velocity = (transform.position - here) / Time.deltaTime;
        }
    }
}
