// Stand-in for the core library's Windows local files: a local path with the system's folder separator.
namespace Ch.Cyberduck.Core.Local
{
    public class SystemLocal : ch.cyberduck.core.Local
    {
        public SystemLocal(string path) : base(path.Replace('/', System.IO.Path.DirectorySeparatorChar))
        {
        }
    }
}
