// Puts downloaded content into the local copy of a remote file.
using ch.cyberduck.core;
using ch.renrinix.mountainduck.fs.buffer;

namespace ch.renrinix.mountainduck.sync.cache
{
    /// <summary>
    /// Has two ways to fill a local copy. One takes content from a temporary local file. The other
    /// takes content from a MarkerBuffer, and implementers may leave that one unsupported.
    /// </summary>
    public interface CacheAddCallback
    {
        void materialize(Path file, Local temp, Local destination);

        /// <summary>
        /// Implementers that have no buffered content fall back to __DefaultMethods, which throws.
        /// </summary>
        void materialize(Path file, MarkerBuffer buffer, Local destination);

        public static class __DefaultMethods
        {
            /// <summary>
            /// Throws UnsupportedException naming the file, so buffered content is refused rather
            /// than silently lost.
            /// </summary>
            public static void materialize(CacheAddCallback self, Path file, MarkerBuffer buffer, Local destination)
            {
                throw new ch.cyberduck.core.exception.UnsupportedException($"No buffered content for {file}");
            }
        }
    }
}
