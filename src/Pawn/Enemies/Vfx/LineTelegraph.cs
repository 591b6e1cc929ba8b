/*
 * Draws a line from this object toward a target point at the object's own height, always at the
 * given length whatever the distance.
 */
using UnityEngine;

namespace Pawn.Enemies.Vfx
{
    public class LineTelegraph : MonoBehaviour
    {
        [SerializeField] private float width = 1f;
        [SerializeField] private LineRenderer lineRenderer;


        private void OnValidate()
        {
            lineRenderer = GetComponentInChildren<LineRenderer>();
        }

        public void OvershootTargetPosition(Vector3 position, float width, float length)
        {
            position = new Vector3(position.x, transform.position.y, position.z);
            lineRenderer.SetPosition(0, transform.position);
            // Example: a target 2 units away with length 10 puts the end point 10 units along that
            // direction, past the target.
            lineRenderer.SetPosition(1, transform.position + (position - transform.position).normalized * length);
            lineRenderer.startWidth = width;
            lineRenderer.endWidth = width;
        }
    }
}
