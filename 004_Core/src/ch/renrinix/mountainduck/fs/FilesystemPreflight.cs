// Checks whether a file may be written before a write session is opened: 1 when allowed, 0 when not.
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.fs
{
    public static class FilesystemPreflight
    {
        public static java.lang.Number preflight(Path file, WriteCapability capability, int allowed) => java.lang.Integer.valueOf(capability.writable(file) ? allowed : 0);

        public class WriteCapability
        {
            private readonly FilesystemOperations operations;

            public WriteCapability(FilesystemOperations operations)
            {
                this.operations = operations;
            }

            public bool writable(Path file)
            {
                var permission = file.attributes().getPermission();
                return permission == null || permission.isWritable();
            }
        }
    }
}
