// Stand-in for the ch.cyberduck core library (exceptions).
using System;

namespace ch.cyberduck.core.exception
{
    public class ConnectionCanceledException : BackgroundException
    {
        public ConnectionCanceledException()
        {
        }

        public ConnectionCanceledException(string message) : base(message)
        {
        }

        public ConnectionCanceledException(string message, Exception cause) : base(message, cause)
        {
        }
    }
}
