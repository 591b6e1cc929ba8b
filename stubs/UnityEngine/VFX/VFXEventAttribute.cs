// Part of the stand-in for Unity's Visual Effect Graph (not Unity): VFXEventAttribute, a holder of event values.
namespace UnityEngine.VFX
{
    /// <summary>
    /// Holds no values, unlike Unity's, which carries event attributes.
    /// </summary>
    public class VFXEventAttribute
    {
    }
}
