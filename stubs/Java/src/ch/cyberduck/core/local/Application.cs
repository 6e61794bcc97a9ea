// Stand-in for the ch.cyberduck core library (Application: the program that opened a file).
namespace ch.cyberduck.core.local
{
    public class Application
    {
        public static readonly Application notfound = new Application(null);

        private readonly string identifier;

        public Application(string identifier)
        {
            this.identifier = identifier;
        }

        public string getIdentifier() => identifier;

        public override bool Equals(object obj) => obj is Application a && a.identifier == identifier;

        public override int GetHashCode() => identifier?.GetHashCode() ?? 0;

        public override string ToString() => identifier ?? "notfound";
    }
}
