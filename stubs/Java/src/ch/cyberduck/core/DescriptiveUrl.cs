// Stand-in for the ch.cyberduck core library: a URL with the kind of link it is.
namespace ch.cyberduck.core
{
    public class DescriptiveUrl
    {
        public static readonly DescriptiveUrl EMPTY = new DescriptiveUrl(string.Empty, Type.provider);

        private readonly string url;
        private readonly Type type;

        public DescriptiveUrl(string url, Type type)
        {
            this.url = url;
            this.type = type;
        }

        public string getUrl() => url;

        public Type getType() => type;

        public bool equals(object other) => Equals(other);

        public override bool Equals(object obj) => obj is DescriptiveUrl u && u.url == url;

        public override int GetHashCode() => url.GetHashCode();

        public override string ToString() => url;

        /// <summary>
        /// Only three kinds exist in this stub; the library's enum has more, such as signed and
        /// cdn.
        /// </summary>
        public sealed class Type : java.lang.Enum
        {
            public static readonly Type provider = new Type("provider", 0);
            public static readonly Type http = new Type("http", 1);
            public static readonly Type cname = new Type("cname", 2);

            private Type(string name, int ordinal) : base(name, ordinal)
            {
            }
        }
    }
}
