// Replaces the author's TeppichsTools library (not its code): written from what the Cywar scripts call.
namespace TeppichsTools.Time
{
    public class Ticker
    {
        protected readonly float duration;
        protected float elapsed;

        public Ticker(float duration)
        {
            this.duration = duration;
        }

        public float Remaining => elapsed >= duration ? 0f : duration - elapsed;

        public virtual bool Tick(float delta)
        {
            elapsed += delta;
            return elapsed >= duration;
        }

        public void Reset()
        {
            elapsed = 0f;
        }
    }
}
