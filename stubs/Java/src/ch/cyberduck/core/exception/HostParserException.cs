// Stand-in for the ch.cyberduck core library (a URL that does not make a bookmark).
namespace ch.cyberduck.core.exception
{
    public class HostParserException : BackgroundException
    {
        private readonly Protocol protocol;

        public HostParserException(string message, Protocol protocol) : base(message)
        {
            this.protocol = protocol;
        }

        public java.util.Optional getProtocol() => java.util.Optional.ofNullable(protocol);
    }
}
