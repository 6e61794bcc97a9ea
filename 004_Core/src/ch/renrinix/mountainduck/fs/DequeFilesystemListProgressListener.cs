// Hands out listed entries in order; next() waits for more until the listing is finished, then gives null.
using System.Collections.Generic;
using System.Threading;
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.fs
{
    public class DequeFilesystemListProgressListener : FilesystemListProgressListener
    {
        private readonly Host bookmark;
        private readonly ProgressListener progress;
        /// <summary>
        /// Its own monitor guards both the queue and finished. chunk and finish pulse it to wake
        /// threads blocked in next or await.
        /// </summary>
        private readonly Queue<Path> entries = new Queue<Path>();
        private bool finished;

        public DequeFilesystemListProgressListener(Host bookmark) : this(bookmark, new DisabledProgressListener())
        {
        }

        public DequeFilesystemListProgressListener(Host bookmark, ProgressListener progress)
        {
            this.bookmark = bookmark;
            this.progress = progress;
        }

        public void chunk(Path folder, java.util.List list)
        {
            lock (entries)
            {
                foreach (Path p in list)
                {
                    entries.Enqueue(p);
                }
                // The count is what is still queued, not what has been listed: 3 entries left
                // untaken plus a chunk of 5 reports 8.
                progress.message($"Listing {folder.getAbsolute()} on {BookmarkNameProvider.toString(bookmark)} ({entries.Count} items)");
                Monitor.PulseAll(entries);
            }
        }

        public void finish(Path folder)
        {
            lock (entries)
            {
                finished = true;
                Monitor.PulseAll(entries);
            }
        }

        public Path next()
        {
            lock (entries)
            {
                // The check repeats after every wake-up, because PulseAll wakes all waiters and
                // only one of them may get the new entry.
                while (entries.Count == 0 && !finished)
                {
                    Monitor.Wait(entries);
                }
                // Null comes only once finish was called and the queue is drained. Entries queued
                // before finish are still handed out first.
                return entries.Count > 0 ? entries.Dequeue() : null;
            }
        }

        public void @await()
        {
            lock (entries)
            {
                // Waits with no timeout until finish is called, whether or not entries are still
                // queued.
                while (!finished)
                {
                    Monitor.Wait(entries);
                }
            }
        }
    }
}
