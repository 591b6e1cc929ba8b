// Replaces the author's TeppichsTools library (not its code): written from what the Cywar scripts call.
using UnityEngine;

namespace TeppichsTools.Data
{
    public class PickedColor : ScriptableObject
    {
    }
}
