/*
 * Collection of FileSizeSuffix items that adds no members of its own.
 */
using System.Collections.ObjectModel;

namespace ch.renrinix.mountainduck.windows.Model
{
    public class FileSizeSuffixCollection : Collection<FileSizeSuffix>
    {

    }
}
