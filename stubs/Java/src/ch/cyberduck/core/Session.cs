// Stand-in for the ch.cyberduck core library (Session: a connection to the remote storage of a bookmark).
namespace ch.cyberduck.core
{
    public abstract class Session
    {
        protected readonly Host host;

        protected Session(Host host)
        {
            this.host = host;
        }

        public Host getHost() => host;

        public abstract bool isConnected();

        public abstract void open();

        public abstract void close();

        public abstract object getFeature(java.lang.Class type);
    }
}
