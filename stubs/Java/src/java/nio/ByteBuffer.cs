// Stand-in for the Java runtime (java.nio.ByteBuffer).
namespace java.nio
{
    public sealed class ByteBuffer
    {
        private readonly byte[] bytes;

        private ByteBuffer(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public static ByteBuffer wrap(byte[] bytes) => new ByteBuffer(bytes);

        public byte[] array() => bytes;
    }
}
