// Part of the stand-in for Unity (not Unity): Light, a plain holder of its settings.
namespace UnityEngine
{
    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }
}
