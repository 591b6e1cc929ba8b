/*
 * Sizes a rectangular telegraph child to a width and length, tiles its texture along the length,
 * and scrolls the texture each frame.
 */
using UnityEngine;

namespace Pawn.Enemies.Vfx
{
    public class RectTelegraphScaler : MonoBehaviour
    {
        [SerializeField] private float baseSize = 10f;
        [SerializeField] private float textureRatio = 0.5f;
        [SerializeField] private float baseScrollSpeed = 2f;
        private float scrollSpeedMultiplier;
        
        [SerializeField] private Renderer rend;

        private void OnValidate()
        {
            rend = GetComponentInChildren<Renderer>();
        }

        public void ChangeToScale(float xScale, float yScale)
        {
            // Example: xScale 2, yScale 10 and ratio 0.5 give 2.5, which truncates to 2 tiles; the
            // minimum is 1.
            rend.material.SetTextureScale("_MainTex",
                new Vector2(1f, Mathf.Max(1, (int)(yScale * textureRatio / xScale))));

            // The child is scaled relative to baseSize and moved forward by half its length, so
            // the rectangle starts at this object.
            transform.GetChild(0).localScale = new Vector3(xScale / baseSize, 1, yScale / baseSize);
            transform.GetChild(0).localPosition = new Vector3(0f, 0.05f, yScale / 2);

            // Wider telegraphs scroll more slowly.
            scrollSpeedMultiplier = 1f / xScale;
        }

        void Update()
        {
            // The % 1 keeps the texture offset within 0..1.
            rend.material.SetTextureOffset("_MainTex",
                new Vector2(0f, (Time.time * baseScrollSpeed * scrollSpeedMultiplier) % 1));
        }
    }
}
