// Stand-in for the ch.cyberduck core library (PathRelativizer: a path below a root, written from that root).
namespace ch.cyberduck.core
{
    public static class PathRelativizer
    {
        public static string relativize(string root, string path)
        {
            var prefix = root.TrimEnd('/');
            if (path == prefix || path == root)
            {
                return "/";
            }
            return path.StartsWith(prefix + "/") ? path.Substring(prefix.Length) : path;
        }
    }
}
