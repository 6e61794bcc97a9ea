// Stand-in for the ch.cyberduck core library (LocalAttributes: size and dates of a local file).
using System.IO;

namespace ch.cyberduck.core
{
    public class LocalAttributes
    {
        private readonly string path;

        public LocalAttributes(string path)
        {
            this.path = path;
        }

        public long getSize() => File.Exists(path) ? new FileInfo(path).Length : -1;

        public long getModificationDate() => File.Exists(path) || Directory.Exists(path)
            ? new System.DateTimeOffset(File.GetLastWriteTimeUtc(path)).ToUnixTimeMilliseconds()
            : -1;
    }
}
