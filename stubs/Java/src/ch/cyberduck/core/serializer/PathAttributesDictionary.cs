// Stand-in for the ch.cyberduck core library (PathAttributesDictionary: reads attributes back from their serialized dictionary).
using com.dd.plist;

namespace ch.cyberduck.core.serializer
{
    public class PathAttributesDictionary
    {
        public PathAttributes deserialize(NSDictionary dictionary)
        {
            long Read(string key) => long.TryParse(dictionary?.get(key)?.ToString(), out var v) ? v : -1;
            return new PathAttributes().setSize(Read("Size")).setModificationDate(Read("Modified")).setCreationDate(Read("Created")).setAccessedDate(Read("Accessed"));
        }
    }
}
