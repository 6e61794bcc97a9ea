// Stand-in for the ch.cyberduck core library (PathNormalizer: parent and name of a path string).
namespace ch.cyberduck.core
{
    public static class PathNormalizer
    {
        public static string name(string path)
        {
            var p = path.TrimEnd('/');
            int i = p.LastIndexOf('/');
            return i < 0 ? p : p.Substring(i + 1);
        }

        public static string parent(string path, char delimiter)
        {
            if (!path.StartsWith(delimiter))
            {
                path = delimiter + path;
            }
            if (path == delimiter.ToString())
            {
                return null;
            }
            var p = path.TrimEnd(delimiter);
            int i = p.LastIndexOf(delimiter);
            return i == 0 ? delimiter.ToString() : p.Substring(0, i);
        }
    }
}
