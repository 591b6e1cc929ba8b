// Part of the stand-in for Unity (not Unity): asset types the scripts only hold references to.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }
}
