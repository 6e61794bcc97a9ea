// Stand-in for the ch.cyberduck core library (exceptions).
using System;

namespace ch.cyberduck.core.exception
{
    public class NotfoundException : BackgroundException
    {
        public NotfoundException()
        {
        }

        public NotfoundException(string message) : base(message)
        {
        }

        public NotfoundException(string message, Exception cause) : base(message, cause)
        {
        }
    }
}
