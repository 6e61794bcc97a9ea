// Stand-in for the Java runtime (java.io.OutputStream), with a .NET Stream view of it as IKVM offers.
namespace java.io
{
    public abstract class OutputStream
    {
        public abstract void write(int b);

        /// <summary>
        /// Java checks off and len first and throws IndexOutOfBoundsException; here a negative len
        /// writes nothing.
        /// </summary>
        public virtual void write(byte[] b, int off, int len)
        {
            for (int i = 0; i < len; i++) write(b[off + i]);
        }

        public virtual void flush()
        {
        }

        public virtual void close()
        {
        }

        public global::System.IO.Stream ToStream() => new Wrapper(this);

        private sealed class Wrapper : global::System.IO.Stream
        {
            private readonly OutputStream os;

            public Wrapper(OutputStream os) => this.os = os;

            public override bool CanRead => false;
            public override bool CanSeek => false;
            public override bool CanWrite => true;
            public override long Length => throw new global::System.NotSupportedException();
            public override long Position { get => throw new global::System.NotSupportedException(); set => throw new global::System.NotSupportedException(); }
            public override void Flush() => os.flush();
            public override int Read(byte[] buffer, int offset, int count) => throw new global::System.NotSupportedException();
            public override long Seek(long offset, global::System.IO.SeekOrigin origin) => throw new global::System.NotSupportedException();
            public override void SetLength(long value) => throw new global::System.NotSupportedException();
            public override void Write(byte[] buffer, int offset, int count) => os.write(buffer, offset, count);
        }
    }
}
