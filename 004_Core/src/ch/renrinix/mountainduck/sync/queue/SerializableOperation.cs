// One queued sync operation: its kind, the local item and remote file, and what the kind needs besides (rename target, times, lock id,
// the application that wrote the file).
using ch.cyberduck.core;
using ch.renrinix.mountainduck.fs;

namespace ch.renrinix.mountainduck.sync.queue
{
    public class SerializableOperation
    {
        public SerializableOperation(Operation operation, Local local, Path file)
        {
            this.operation = operation;
            this.local = local;
            this.file = file;
        }

        public readonly Operation operation;
        public readonly Local local;
        public readonly Path file;
        public Local targetLocal;
        public Path target;
        public java.lang.Long ctime;
        public java.lang.Long mtime;
        public java.lang.Long atime;
        public string lockId;
        public ch.cyberduck.core.local.Application application;
        public FileStatusService.Status status;
        public int attempts;

        public override string ToString() => operation.name() + " " + file;
    }
}
