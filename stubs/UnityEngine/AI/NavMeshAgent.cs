// Part of the stand-in for Unity (not Unity): NavMeshAgent without a navmesh; Move and Warp move the transform.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public void Move(Vector3 offset)
        {
            transform.position += offset;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            return true;
        }
    }
}
