// A cache key for a remote file: equal for the same absolute path and type.
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.fs
{
    public sealed class FilesystemCacheReference
    {
        private readonly Path file;

        public FilesystemCacheReference(Path file)
        {
            this.file = file;
        }

        public Path getFile() => file;

        public override bool Equals(object obj) => obj is FilesystemCacheReference r && r.file.Equals(file);

        public override int GetHashCode() => file.GetHashCode();

        public override string ToString() => file.ToString();
    }
}
