// A file id mapper that knows no ids: every lookup fails as not found.
using ch.cyberduck.core;
using ch.cyberduck.core.exception;

namespace ch.renrinix.mountainduck.fs
{
    public class NullFileidMapper : FileidMapper
    {
        public object getOrCreate(Path file) => null;

        public object updateOrCreate(Path file) => null;

        public Path reverse(object id) => throw new NotfoundException(global::System.Convert.ToString(id));

        public object get(Path file) => throw new NotfoundException(file.getAbsolute());

        public void remove(Path file)
        {
        }

        public object swap(Path file, Path target) => null;

        public string generateIdentifier(Path file) => null;
    }
}
