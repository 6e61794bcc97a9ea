// Stand-in for the ch.cyberduck core library (Application: the program that opened a file).
namespace ch.cyberduck.core.local
{
    public class Application
    {
        public static readonly Application notfound = new Application(null);

        private readonly string identifier;
        private readonly string name;

        public Application(string identifier)
        {
            this.identifier = identifier;
        }

        public Application(string identifier, string name) : this(identifier)
        {
            this.name = name;
        }

        public string getIdentifier() => identifier;

        public string getName() => name ?? identifier;

        public override bool Equals(object obj) => obj is Application a && a.identifier == identifier;

        public override int GetHashCode() => identifier?.GetHashCode() ?? 0;

        public override string ToString() => identifier ?? "notfound";
    }
}
