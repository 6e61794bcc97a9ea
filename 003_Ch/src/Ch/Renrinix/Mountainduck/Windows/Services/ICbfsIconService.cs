/*
 * Gives the mount icon service a default icon file path for each protocol by writing the icon into
 * an Icons folder under the support directory.
 */
using ch.cyberduck.core;
using java.io;

namespace ch.renrinix.mountainduck.windows.Services
{
    /// <summary>
    /// Writes the volume icon of a bookmark's protocol.
    /// </summary>
    public interface ICbfsIconService : Ch.Renrinix.Mountainduck.Core.Fs.IMountIconService
    {
        void CopyTo(Host bookmark, OutputStream output);

        string Ch.Renrinix.Mountainduck.Core.Fs.IMountIconService.IconPath(Protocol protocol)
        {
            // CreateDirectory does nothing when the folder already exists; File.Create replaces
            // any earlier icon, so each call writes the file anew.
            var folder = System.IO.Directory.CreateDirectory(System.IO.Path.Combine(SupportDirectoryFinderFactory.get().find().getAbsolute(), "Icons"));
            var path = System.IO.Path.Combine(folder.FullName, protocol.getIdentifier() + ".ico");
            using (var file = System.IO.File.Create(path))
            {
                // The host is built from the protocol alone; using closes the file when CopyTo
                // returns or throws.
                CopyTo(new Host(protocol), new FileOutput(file));
            }
            return path;
        }

        private sealed class FileOutput : OutputStream
        {
            private readonly System.IO.Stream stream;

            public FileOutput(System.IO.Stream stream) => this.stream = stream;

            /// <summary>
            /// Only the low eight bits of the Java int are written, as OutputStream's contract
            /// requires.
            /// </summary>
            public override void write(int b) => stream.WriteByte((byte)b);

            public override void write(byte[] b, int off, int len) => stream.Write(b, off, len);
        }
    }
}
