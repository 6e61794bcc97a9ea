// Runs a callback for each submitted job after its delay on a background timer; a job whose callback returns false is tried again after the delay while repeat is set. One job per reference.
using System.Collections.Generic;
using System.Threading;
using org.apache.logging.log4j;

namespace ch.renrinix.mountainduck.fs
{
    public class DelayedSubmitter
    {
        private static readonly Logger Log = LogManager.getLogger(typeof(DelayedSubmitter).FullName);

        private readonly Callback callback;
        private readonly long delay;
        /// <summary>
        /// Pending jobs keyed by reference; submitting again with an equal reference replaces the
        /// waiting job and its due time, so at most one job per reference waits. This dictionary is
        /// also the lock that guards the timer and all job state.
        /// </summary>
        private readonly Dictionary<object, Job> jobs = new Dictionary<object, Job>();
        /// <summary>
        /// Null before open() and again after close(). Schedule arms nothing while it is null, so
        /// jobs submitted before open() run only through flush() or once a later submit after
        /// open() schedules them.
        /// </summary>
        private Timer timer;

        protected DelayedSubmitter(Callback callback, long delay)
        {
            this.callback = callback;
            this.delay = delay;
        }

        public virtual void open()
        {
            lock (jobs)
            {
                // The timer starts disarmed, with infinite due time and period. Schedule arms it
                // as a one-shot for the earliest job, and each Run ends by arming it again.
                timer ??= new Timer(_ => Run(false), null, Timeout.Infinite, Timeout.Infinite);
            }
        }

        public virtual void close()
        {
            lock (jobs)
            {
                timer?.Dispose();
                timer = null;
                jobs.Clear();
            }
        }

        public void submit(object reference, object operation) => submit(reference, operation, false);

        public virtual void submit(object reference, object operation, bool repeat) =>
            submit(reference, operation, java.lang.Long.valueOf(java.lang.System.currentTimeMillis()), java.lang.Long.valueOf(delay), repeat);

        public virtual void submit(object reference, object operation, java.lang.Long timestamp, java.lang.Long delay, bool repeat)
        {
            lock (jobs)
            {
                // Due is an absolute time in milliseconds: a timestamp of 1000 with a delay of 500
                // gives Due 1500. Delay is kept so that a retry can count it again from the end of
                // a failed run.
                jobs[reference] = new Job { Operation = operation, Due = timestamp.longValue() + delay.longValue(), Delay = delay.longValue(), Repeat = repeat };
                Schedule();
            }
        }

        public bool contains(object reference)
        {
            lock (jobs)
            {
                return jobs.ContainsKey(reference);
            }
        }

        public virtual void remove(object reference)
        {
            lock (jobs)
            {
                jobs.Remove(reference);
            }
        }

        /// <summary>
        /// Takes every pending job at once, whatever its due time, and runs each on the calling
        /// thread.
        /// </summary>
        public void flush() => Run(true);

        private void Run(bool all)
        {
            // Due jobs are removed under the lock and run after it is released, so other threads
            // can submit, remove or check jobs while callbacks run.
            List<KeyValuePair<object, Job>> due = new List<KeyValuePair<object, Job>>();
            var now = java.lang.System.currentTimeMillis();
            lock (jobs)
            {
                foreach (var job in jobs)
                {
                    if (all || job.Value.Due <= now) due.Add(job);
                }
                foreach (var job in due) jobs.Remove(job.Key);
            }
            foreach (var job in due)
            {
                bool done;
                try
                {
                    done = callback.invoke(job.Value.Operation);
                }
                catch (global::System.Exception e)
                {
                    Log.warn($"Failure running delayed job {job.Value.Operation}", e);
                    // A thrown exception counts as a failed run, so a repeating job is tried
                    // again.
                    done = false;
                }
                if (!done && job.Value.Repeat)
                {
                    lock (jobs)
                    {
                        // If the same reference was submitted again while the callback ran, that
                        // newer job wins and the retry is dropped. Otherwise the retry is due one
                        // Delay after the callback ended: ending at 2000 with Delay 500 gives
                        // 2500.
                        if (!jobs.ContainsKey(job.Key))
                        {
                            job.Value.Due = java.lang.System.currentTimeMillis() + job.Value.Delay;
                            jobs[job.Key] = job.Value;
                        }
                    }
                }
            }
            lock (jobs)
            {
                // Arms the timer for the earliest remaining job, retries included.
                Schedule();
            }
        }

        private void Schedule()
        {
            // Returns when closed or empty. A timer armed earlier for a job removed since then
            // still fires, and its Run finds nothing due.
            if (timer == null || jobs.Count == 0) return;
            long next = long.MaxValue;
            foreach (var job in jobs.Values) next = global::System.Math.Min(next, job.Due);
            // An overdue job gives a negative wait, which is clamped to 0 so the timer fires at
            // once. An earliest Due of 1500 at time 1200 arms it for 300 ms.
            timer.Change(global::System.Math.Max(0, next - java.lang.System.currentTimeMillis()), Timeout.Infinite);
        }

        private sealed class Job
        {
            public object Operation;
            public long Due;
            public long Delay;
            public bool Repeat;
        }

        public interface Callback
        {
            bool invoke(object operation);
        }
    }
}
