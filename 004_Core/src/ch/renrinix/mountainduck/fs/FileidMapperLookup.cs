// Looks up the stored id of a file without creating one.
using ch.cyberduck.core;
using ch.cyberduck.core.exception;

namespace ch.renrinix.mountainduck.fs
{
    public static class FileidMapperLookup
    {
        public static bool TryGetId(this FileidMapper mapper, Path file, out string id)
        {
            try
            {
                id = mapper.get(file)?.ToString();
                return id != null;
            }
            catch (NotfoundException)
            {
                id = null;
                return false;
            }
        }
    }
}
