// Matches paths by absolute path and file or folder type.
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.fs
{
    public class SimplePathPredicate
    {
        private readonly Path file;

        public SimplePathPredicate(Path file)
        {
            this.file = file;
        }

        public bool test(Path other) => other != null && other.getAbsolute() == file.getAbsolute() && other.isDirectory() == file.isDirectory();
    }
}
