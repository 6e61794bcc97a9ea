// Stand-in for the tape2 library (QueueFile: a FIFO queue of byte records kept in a file, so entries survive a restart).
using System;
using System.IO;

namespace com.squareup.tape2
{
    /// <summary>
    /// Unlike tape2's circular file, records here are length-prefixed and appended at the end after
    /// a 16-byte header of the int 1, the count and the head offset. Files therefore don't mix with
    /// tape2's, and space before the head is reclaimed only when the queue empties.
    /// </summary>
    public sealed class QueueFile : IDisposable
    {
        private const int Header = 16;
        private readonly FileStream file;
        private long head;
        private int count;
        private bool closed;

        private QueueFile(string path)
        {
            file = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
            if (file.Length < Header)
            {
                head = Header;
                WriteHeader();
            }
            else
            {
                var bytes = new byte[Header];
                file.Position = 0;
                file.ReadExactly(bytes);
                count = BitConverter.ToInt32(bytes, 4);
                head = BitConverter.ToInt64(bytes, 8);
            }
        }

        public sealed class Builder
        {
            private readonly string path;

            public Builder(ch.cyberduck.core.Local file) : this(file.getAbsolute())
            {
            }

            public Builder(string path) => this.path = path;

            public QueueFile build() => new QueueFile(path);
        }

        public int size() => count;

        public bool isEmpty() => count == 0;

        public void add(byte[] data)
        {
            Check();
            file.Position = file.Length;
            file.Write(BitConverter.GetBytes(data.Length));
            file.Write(data);
            count++;
            WriteHeader();
        }

        public byte[] peek()
        {
            Check();
            if (count == 0) return null;
            file.Position = head;
            var length = new byte[4];
            file.ReadExactly(length);
            var data = new byte[BitConverter.ToInt32(length, 0)];
            file.ReadExactly(data);
            return data;
        }

        public void remove()
        {
            var data = peek() ?? throw new java.util.NoSuchElementException();
            count--;
            head += 4 + data.Length;
            if (count == 0)
            {
                head = Header;
                file.SetLength(Header);
            }
            WriteHeader();
        }

        public void close()
        {
            if (closed) return;
            closed = true;
            file.Dispose();
        }

        public void Dispose() => close();

        private void Check()
        {
            if (closed) throw new java.lang.IllegalStateException("closed");
        }

        private void WriteHeader()
        {
            file.Position = 0;
            file.Write(BitConverter.GetBytes(1));
            file.Write(BitConverter.GetBytes(count));
            file.Write(BitConverter.GetBytes(head));
            file.Flush(true);
        }
    }
}
