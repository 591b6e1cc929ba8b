// Part of the stand-in for Unity (not Unity): Behaviour, a component that can be enabled and disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledValue = true;

        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value)
                {
                    return;
                }
                enabledValue = value;
                if (owner != null)
                {
                    Host.Sync(this);
                }
            }
        }

        public bool isActiveAndEnabled => running;
    }
}
