// Makes the remote path of a name below a folder; a name with "/" in it makes the folders between.
using ch.cyberduck.core;
using java.util;

namespace ch.renrinix.mountainduck.fs
{
    public class SimplePathNameComposer : PathFilenameComposer
    {
        public Path compose(Path parent, string filename, EnumSet type)
        {
            var segments = filename.Split(Path.DELIMITER, System.StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < segments.Length; i++)
            {
                parent = new Path(parent, segments[i], i == segments.Length - 1 ? type : EnumSet.of(AbstractPath.Type.directory));
            }
            return parent;
        }
    }
}
