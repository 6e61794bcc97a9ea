/*
 * Builds a Windows ICO file in memory from a bookmark's protocol disk icon and copies it into a
 * Java output stream. Each of four sizes is fetched from the icon provider, encoded as PNG and
 * appended after a reserved directory. The matching 16-byte directory entry is then written back
 * into its fixed slot. The Write helpers write every number little endian.
 */
using ch.cyberduck.core;
using Ch.Cyberduck.Core.Refresh.Services;
using Ch.Renrinix.Mountainduck.Fs.Cbfs;
using java.io;
using System.IO;
using System.Windows.Media.Imaging;

namespace ch.renrinix.mountainduck.windows.Services
{
    public class CbfsIconService : ICbfsIconService
    {
        private readonly WpfIconProvider iconProvider;
        public CbfsIconService(WpfIconProvider iconProvider)
        {
            this.iconProvider = iconProvider;
        }
        public void CopyTo(Host bookmark, OutputStream output)
        {
            var protocol = bookmark.getProtocol();
            // The header below states a count of 4 and the directory space is reserved from this
            // array's length, so the two must stay equal.
            int[] sizes = { 16, 32, 48, 256 };
            using var ms = new MemoryStream();
            // Types our ico file will have. 1 == icon
            Write(ms, (short)0);
            Write(ms, (short)1);
            Write(ms, (short)4);
            // Reserve space for the icon directory
            ms.SetLength(ms.Length + 16 * sizes.Length);
            //ICONENTRY list
            for (var index = 0; index < sizes.Length; index++)
            {
                var size = sizes[index];
                // Only the low byte fits in the entry: 16, 32 and 48 keep their value, while 256 &
                // 0xFF gives 0, which the ICO format reads as 256.
                byte width = (byte)(size & 0xFF);
                var icon = iconProvider.GetDisk(protocol, size);
                long position, length;
                //Icon data
                using (var stream = new MemoryStream())
                {
                    var encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(icon));
                    encoder.Save(stream);
                    stream.Seek(0, SeekOrigin.Begin);
                    // The previous entry write left the position inside the directory (on the
                    // first pass it is still at 6 after SetLength), so the image is appended at
                    // the true end.
                    ms.Seek(0, SeekOrigin.End);
                    position = ms.Position;
                    stream.WriteTo(ms);
                }
                length = ms.Position - position;
                // Move back to directory
                ms.Seek(6 + (16 * index), SeekOrigin.Begin);
                // Icon Directory Entry
                var height = width;
                Write(ms, width); // width
                Write(ms, height); // height
                Write(ms, (byte)0); // palette colors, is 8bit icon
                Write(ms, (byte)0); // reserved
                Write(ms, (short)0); // Color planes
                Write(ms, (short)32); // Bits per pixel
                Write(ms, (int)length); // Size
                Write(ms, (int)position); // offset
            }
            ms.Seek(0, SeekOrigin.Begin);
            var buffer = new byte[4096];
            var read = 0;
            // Copies in 4096-byte chunks and stops after the first short read; when the total size
            // is an exact multiple of 4096, one last read of 0 bytes writes nothing.
            do
            {
                read = ms.Read(buffer, 0, buffer.Length);
                output.write(buffer, 0, read);
            }
            while (read == buffer.Length);
        }

        private static void Write(Stream stream, byte value)
        {
            stream.WriteByte(value);
        }
        private static void Write(Stream stream, short value)
        {
            Write(stream, (byte)value);
            Write(stream, (byte)(value >> 8));
        }
        private static void Write(Stream stream, int value)
        {
            Write(stream, (byte)value);
            Write(stream, (byte)(value >> 8));
            Write(stream, (byte)(value >> 16));
            Write(stream, (byte)(value >> 24));
        }
    }

}
