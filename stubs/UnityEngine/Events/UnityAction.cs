// Part of the stand-in for Unity (not Unity): UnityEngine.Events, only so that `using UnityEngine.Events;` resolves.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
