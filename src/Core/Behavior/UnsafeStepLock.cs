/*
 * Counts nested Lock calls and stays locked until as many Unlock calls arrive, or until
 * ForceUnlock clears the count.
 */
namespace Core.Behavior
{
    public class UnsafeStepLock
    {
        public int LockNumber { get; private set; }

        public bool IsLocked => LockNumber > 0;

        public void Lock()
        {
            LockNumber++;
        }

        public void Unlock()
        {
            // Extra unlocks are ignored, so the count never goes negative.
            if (LockNumber > 0)
            {
                LockNumber--;
            }
        }

        public void ForceUnlock()
        {
            LockNumber = 0;
        }
    }
}
