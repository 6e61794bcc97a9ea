// A lock per remote path that the holding thread may take again.
using System.Collections.Generic;
using System.Threading;
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.sync.@lock
{
    /// <summary>
    /// Monitor-based: the holding thread may lock the same path again and must unlock once per
    /// lock. Unlocking from a thread that does not hold it throws SynchronizationLockException.
    /// </summary>
    public class ReentrantPathLock : PathLock
    {
        /// <summary>
        /// One monitor object per absolute path, created on first use and kept.
        /// </summary>
        private readonly Dictionary<string, object> locks = new Dictionary<string, object>();

        public void @lock(Path file) => Monitor.Enter(Get(file));

        public void unlock(Path file) => Monitor.Exit(Get(file));

        private object Get(Path file)
        {
            lock (locks)
            {
                // Keyed by absolute path, so distinct Path instances for one location share a
                // monitor. Guarded by locks so two threads never get different monitors for one
                // path.
                if (!locks.TryGetValue(file.getAbsolute(), out var o))
                {
                    locks[file.getAbsolute()] = o = new object();
                }
                return o;
            }
        }
    }
}
