/*
 * Runs an action on a thread-pool task at most once per delay window, and merges calls that arrive
 * while a run is already scheduled. A lock guards the pending flag and the time of the last run.
 * The first caller schedules a Task.Delay for whatever is left of the window, and later callers
 * return at once until that delay ends.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ch.renrinix.mountainduck.windows.Utilities
{
    public class RateLimit
    {
        private readonly Action action;
        private readonly int delay;
        private readonly CancellationToken cancellation;
        private readonly object sync = new object();
        /// <summary>
        /// Stays true from scheduling until the delayed continuation starts; calls made in that
        /// span are dropped, not queued.
        /// </summary>
        private bool pending;
        private DateTime last = DateTime.MinValue;

        public RateLimit(Action action, int delay) : this(action, delay, CancellationToken.None)
        {
        }

        public RateLimit(Action action, int delay, CancellationToken cancellation)
        {
            this.action = action;
            this.delay = delay;
            this.cancellation = cancellation;
        }

        public void Invoke() => Invoke(false, false);

        public void Invoke(bool immediate) => Invoke(immediate, false);

        public void Invoke(bool immediate, bool restart)
        {
            lock (sync)
            {
                if (restart)
                {
                    // Forgetting the last run makes the next wait clamp to zero, so restart
                    // together with a fresh call runs almost at once.
                    last = DateTime.MinValue;
                }
                if (pending)
                {
                    return;
                }
                pending = true;
            }
            // Example: with delay 500 and the last run at T, a call at T+200 waits 300 ms. With
            // last still at MinValue the sum is far negative and clamps to zero.
            var wait = immediate ? TimeSpan.Zero : last + TimeSpan.FromMilliseconds(delay) - DateTime.UtcNow;
            Task.Delay(wait > TimeSpan.Zero ? wait : TimeSpan.Zero, cancellation).ContinueWith(t =>
            {
                lock (sync)
                {
                    // This continuation also runs when the token is cancelled: it resets the state
                    // but skips the action. Because pending is cleared before the action runs, a
                    // call made during the action schedules a new run, timed from this moment.
                    pending = false;
                    last = DateTime.UtcNow;
                }
                if (!t.IsCanceled)
                {
                    action();
                }
            });
        }
    }
}
