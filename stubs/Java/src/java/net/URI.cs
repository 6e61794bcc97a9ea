// Stand-in for the Java runtime (java.net.URI).
namespace java.net
{
    public sealed class URI
    {
        private readonly string uri;

        public URI(string uri)
        {
            // Relative references throw here, and the text is normalized; Java keeps the string as
            // given.
            this.uri = new global::System.Uri(uri).ToString();
        }

        public string toString() => uri;

        public override string ToString() => uri;

        public override bool Equals(object obj) => obj is URI u && u.uri == uri;

        public override int GetHashCode() => uri.GetHashCode();
    }
}
