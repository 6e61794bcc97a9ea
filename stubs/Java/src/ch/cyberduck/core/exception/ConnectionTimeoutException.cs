// Stand-in for the ch.cyberduck core library (ConnectionTimeoutException: the remote did not answer in time).
namespace ch.cyberduck.core.exception
{
    public class ConnectionTimeoutException : BackgroundException
    {
        public ConnectionTimeoutException(string message, System.Exception cause) : base(message, cause)
        {
        }
    }
}
