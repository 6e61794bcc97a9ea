// Stand-in for the Java runtime (java.lang.Class).
namespace java.lang
{
    public sealed class Class
    {
        private Class(global::System.Type type)
        {
            Type = type;
        }

        public global::System.Type Type { get; }

        public static implicit operator Class(global::System.Type type) => type == null ? null : new Class(type);

        /// <summary>
        /// Never null here, unlike Java; the version comes from the assembly.
        /// </summary>
        public Package getPackage() => new Package(Type.Assembly);

        public override bool Equals(object obj) => obj is Class c && c.Type == Type;

        public override int GetHashCode() => Type.GetHashCode();
    }
}
