// Part of the stand-in for Unity (not Unity): RectTransform, a Transform that holds its UI rectangle settings.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }
}
