// Stand-in for the ch.cyberduck core library (AbstractPath and its Type enum).
namespace ch.cyberduck.core
{
    public abstract class AbstractPath
    {
        /// <summary>
        /// Only three kinds exist in this stub; the library's enum has more, such as placeholder
        /// and volume.
        /// </summary>
        public sealed class Type : java.lang.Enum
        {
            public enum __Enum
            {
                file,
                directory,
                symboliclink
            }

            public static readonly Type file = new Type("file", 0);
            public static readonly Type directory = new Type("directory", 1);
            public static readonly Type symboliclink = new Type("symboliclink", 2);

            private Type(string name, int ordinal) : base(name, ordinal)
            {
            }
        }
    }
}
