// Stand-in for the Java runtime (java.lang.Enum).
namespace java.lang
{
    public abstract class Enum
    {
        private readonly string _name;
        private readonly int _ordinal;

        protected Enum(string name, int ordinal)
        {
            _name = name;
            _ordinal = ordinal;
        }

        public string name() => _name;

        public int ordinal() => _ordinal;

        public bool equals(object o) => Equals(o);

        public override string ToString() => _name;
    }
}
