// A persistent FIFO of objects in a tape2 queue file, shared by threads: poll waits for the head, remove drops it once handled, close wakes and stops pollers.
using System.Threading;
using ch.cyberduck.core;
using com.squareup.tape2;

namespace ch.renrinix.mountainduck.sync.queue.tape
{
    /// <summary>
    /// One monitor object serializes every access to the tape queue and carries the wake-ups for
    /// poll.
    /// </summary>
    public class ConcurrentObjectQueue
    {
        private readonly ObjectQueue queue;
        private readonly QueueCallbacks callbacks;
        private readonly object monitor = new object();
        private bool closed;

        /// <summary>
        /// Creates the parent folder first so that the queue file can be created in a folder that
        /// did not exist yet.
        /// </summary>
        public ConcurrentObjectQueue(Local file, ObjectQueue.Converter converter, QueueCallbacks callbacks)
        {
            file.getParent().mkdir();
            queue = ObjectQueue.create(new QueueFile.Builder(file).build(), converter);
            this.callbacks = callbacks;
        }

        public void add(object entry)
        {
            lock (monitor)
            {
                Check();
                queue.add(entry);
                // The callback is told the new size while the lock is held, so size reports arrive
                // in the order of the changes.
                callbacks.changed(queue.size());
                Monitor.PulseAll(monitor);
            }
        }

        /// <summary>
        /// Returns the head without removing it, so the entry stays in the file until the caller
        /// calls remove. Two pollers that wake together receive the same head.
        /// </summary>
        public object poll()
        {
            lock (monitor)
            {
                while (true)
                {
                    Check();
                    if (queue.size() > 0)
                    {
                        return queue.peek();
                    }
                    // Woken by add or by close. After close, the next Check throws
                    // IllegalStateException, so a blocked poller leaves by that exception.
                    Monitor.Wait(monitor);
                }
            }
        }

        /// <summary>
        /// Does not pulse, since a shrinking queue gives no waiting poller anything to take.
        /// </summary>
        public void remove()
        {
            lock (monitor)
            {
                Check();
                queue.remove();
                callbacks.changed(queue.size());
            }
        }

        public int size()
        {
            lock (monitor)
            {
                // Reports 0 once the queue is closed instead of throwing as the other members do.
                return closed ? 0 : queue.size();
            }
        }

        public void close()
        {
            lock (monitor)
            {
                // A second close does nothing, so the tape file is closed only once.
                if (closed) return;
                closed = true;
                queue.close();
                Monitor.PulseAll(monitor);
            }
        }

        private void Check()
        {
            if (closed) throw new java.lang.IllegalStateException("Queue closed");
        }
    }
}
