// Replaces the author's TeppichsTools library (not its code): written from what the Cywar scripts call.
namespace TeppichsTools.Time
{
    public class RepeatTicker : Ticker
    {
        public RepeatTicker(float interval) : base(interval)
        {
        }

        public override bool Tick(float delta)
        {
            elapsed += delta;
            if (elapsed < duration)
            {
                return false;
            }
            elapsed -= duration;
            return true;
        }
    }
}
