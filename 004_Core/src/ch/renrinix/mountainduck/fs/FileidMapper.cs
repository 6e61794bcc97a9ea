// Maps remote files to the ids a filesystem driver keeps for them, and back.
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.fs
{
    public interface FileidMapper
    {
        object getOrCreate(Path file);

        object updateOrCreate(Path file);

        Path reverse(object id);

        object get(Path file);

        void remove(Path file);

        object swap(Path file, Path target);

        string generateIdentifier(Path file);
    }
}
