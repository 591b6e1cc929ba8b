// Part of the stand-in for Unity (not Unity): NavMeshAgent without a navmesh; Move and Warp move the transform.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed { get; set; } = 3.5f;

        public Vector3 velocity { get; set; }

        public bool isStopped { get; set; }

        public bool updateRotation { get; set; } = true;

        public Vector3 destination { get; set; }

        public void Move(Vector3 offset)
        {
            transform.position += offset;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            return true;
        }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }
    }
}
