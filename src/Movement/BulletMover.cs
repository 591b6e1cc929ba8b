/*
 * Moves the object along its forward axis at speed units per second, scaled by frame time.
 */
using UnityEngine;

namespace Movement
{
    public class BulletMover : MonoBehaviour
    {
        public float speed;

        private void Update()
        {
            transform.position += transform.forward * (speed * Time.deltaTime);
        }
    }
}
