// Obtains the server-side lock of an opened file after the lock delay, unless the file was closed before.
using ch.cyberduck.core;
using ch.cyberduck.core.preferences;
using ch.renrinix.mountainduck.fs;

namespace ch.renrinix.mountainduck.sync.@lock
{
    public class DelayedLockSubmitter : DelayedSubmitter
    {
        public DelayedLockSubmitter(FilesystemOperations operations) : base(new LockCallback(operations), PreferencesFactory.get().getLong("fs.lock.delay.ms"))
        {
        }

        private sealed class LockCallback : DelayedSubmitter.Callback
        {
            private readonly FilesystemOperations operations;

            public LockCallback(FilesystemOperations operations)
            {
                this.operations = operations;
            }

            public bool invoke(object operation)
            {
                operations.@lock((Path)operation);
                return true;
            }
        }
    }
}
