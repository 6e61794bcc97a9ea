// Stand-in for the Java runtime (java.lang.StringBuilder).
namespace java.lang
{
    public sealed class StringBuilder
    {
        private readonly global::System.Text.StringBuilder builder = new global::System.Text.StringBuilder();

        /// <summary>
        /// A null string appends nothing here, while Java appends the text null.
        /// </summary>
        public StringBuilder append(string s)
        {
            builder.Append(s);
            return this;
        }

        public int length() => builder.Length;

        public string toString() => builder.ToString();

        public override string ToString() => builder.ToString();
    }
}
