// Stand-in for the tape2 library (ObjectQueue: objects kept in a QueueFile through a converter).
using System.IO;

namespace com.squareup.tape2
{
    /// <summary>
    /// Unlike tape2's generic ObjectQueue, which is Iterable and Closeable, this one holds plain
    /// objects and offers no iteration or bulk operations.
    /// </summary>
    public abstract class ObjectQueue
    {
        public interface Converter
        {
            object @from(byte[] source);

            void toStream(object value, java.io.OutputStream sink);
        }

        public static ObjectQueue create(QueueFile qf, Converter converter) => new FileObjectQueue(qf, converter);

        public abstract int size();

        public bool isEmpty() => size() == 0;

        public abstract void add(object entry);

        public abstract object peek();

        public abstract void remove();

        public abstract void close();

        private sealed class FileObjectQueue : ObjectQueue
        {
            private readonly QueueFile file;
            private readonly Converter converter;

            public FileObjectQueue(QueueFile file, Converter converter)
            {
                this.file = file;
                this.converter = converter;
            }

            public override int size() => file.size();

            public override void add(object entry)
            {
                var bytes = new Bytes();
                converter.toStream(entry, bytes);
                file.add(bytes.Buffer.ToArray());
            }

            public override object peek()
            {
                var data = file.peek();
                return data == null ? null : converter.@from(data);
            }

            public override void remove() => file.remove();

            public override void close() => file.close();
        }

        private sealed class Bytes : java.io.OutputStream
        {
            public readonly MemoryStream Buffer = new MemoryStream();

            public override void write(int b) => Buffer.WriteByte((byte)b);

            public override void write(byte[] b, int off, int len) => Buffer.Write(b, off, len);
        }
    }
}
