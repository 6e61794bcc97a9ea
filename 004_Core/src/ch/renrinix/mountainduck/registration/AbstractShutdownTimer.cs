using System.Threading;
using ch.cyberduck.core;
using ch.cyberduck.core.aquaticprime;
using java.time;

namespace ch.renrinix.mountainduck.registration
{
    /// <summary>
    /// Quits the application after a fixed delay unless a valid registration cancels the timer.
    /// </summary>
    public abstract class AbstractShutdownTimer
    {
        private static readonly Duration Delay = Duration.ofMinutes(15);

        private Timer timer;

        public abstract void register(License license);

        public Duration register(Callback callback)
        {
            Interlocked.Exchange(ref timer, new Timer(_ => callback.done(), null, Delay.toMillis(), Timeout.Infinite))?.Dispose();
            return Delay;
        }

        public void unregister()
        {
            Interlocked.Exchange(ref timer, null)?.Dispose();
        }
    }
}
