// Stand-in for the ch.cyberduck core library (the regions a storage offers).
namespace ch.cyberduck.core.features
{
    public interface Location
    {
        static readonly Name unknown = new Name("unknown");

        Name getDefault();

        java.util.Set getLocations();

        Name getLocation(Path file);

        public class Name
        {
            private readonly string identifier;

            public Name(string identifier)
            {
                this.identifier = identifier;
            }

            public string getIdentifier() => identifier;

            public bool equals(object o) => Equals(o);

            public override bool Equals(object obj) => obj is Name n && n.identifier == identifier;

            public override int GetHashCode() => identifier?.GetHashCode() ?? 0;

            public string toString() => identifier;

            public override string ToString() => identifier;
        }
    }
}
