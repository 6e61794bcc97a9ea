// Receives the entries of a remote folder listing and hands them out one by one.
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.fs
{
    public interface FilesystemListProgressListener
    {
        void chunk(Path folder, java.util.List list);

        void finish(Path folder);

        Path next();

        void @await();
    }
}
