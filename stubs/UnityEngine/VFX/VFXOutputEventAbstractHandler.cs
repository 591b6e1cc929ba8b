// Part of the stand-in for Unity's Visual Effect Graph (not Unity): the base of output event handlers; the
// VisualEffect on the same GameObject calls OnVFXOutputEvent (see the rule at the top of VisualEffect.cs).
namespace UnityEngine.VFX.Utility
{
    [ExecuteAlways]
    [RequireComponent(typeof(VisualEffect))]
    public abstract class VFXOutputEventAbstractHandler : MonoBehaviour
    {
        public virtual bool canExecuteInEditor => false;

        public abstract void OnVFXOutputEvent(VFXEventAttribute eventAttribute);
    }
}
