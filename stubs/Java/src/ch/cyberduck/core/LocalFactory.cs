// Stand-in for the ch.cyberduck core library (LocalFactory).
namespace ch.cyberduck.core
{
    public static class LocalFactory
    {
        public static Local get(string path) => new Local(path);

        public static Local get(Local parent, string name) => new Local(parent, name);

        public static Local get(string parent, string name) => new Local(parent, name);
    }
}
