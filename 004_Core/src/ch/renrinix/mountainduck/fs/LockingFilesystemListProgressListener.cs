// Holds the lock of a folder while its listing is handed on, so no other listing of it runs meanwhile.
using ch.cyberduck.core;
using ch.renrinix.mountainduck.sync.@lock;

namespace ch.renrinix.mountainduck.fs
{
    public class LockingFilesystemListProgressListener : FilesystemListProgressListener
    {
        private readonly FilesystemListProgressListener proxy;
        /// <summary>
        /// The lock is taken on this directory, not on the folder argument of chunk.
        /// </summary>
        private readonly Path directory;
        private readonly PathLock @lock;

        public LockingFilesystemListProgressListener(FilesystemListProgressListener proxy, Path directory, PathLock @lock)
        {
            this.proxy = proxy;
            this.directory = directory;
            this.@lock = @lock;
        }

        public void chunk(Path folder, java.util.List list)
        {
            // Locked per chunk and unlocked in finally, so the lock is held only while each chunk
            // is handed on, and a throwing proxy still releases it.
            @lock.@lock(directory);
            try
            {
                proxy.chunk(folder, list);
            }
            finally
            {
                @lock.unlock(directory);
            }
        }

        /// <summary>
        /// finish, next and await pass through without taking the lock.
        /// </summary>
        public void finish(Path folder) => proxy.finish(folder);

        public Path next() => proxy.next();

        public void @await() => proxy.@await();
    }
}
