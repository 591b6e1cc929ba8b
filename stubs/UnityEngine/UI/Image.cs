// Part of the stand-in for Unity (not Unity): UnityEngine.UI.Image, a plain holder of what is set on it.
namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Image : Behaviour
    {
        public float fillAmount { get; set; } = 1f;

        public RectTransform rectTransform => transform as RectTransform ?? GetComponent<RectTransform>();
    }
}
