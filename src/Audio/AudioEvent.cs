/*
 * An empty ScriptableObject type whose instances are raised through AudioMessageBus.
 */
using UnityEngine;

namespace Audio
{
    public class AudioEvent : ScriptableObject
    {
    }
}
