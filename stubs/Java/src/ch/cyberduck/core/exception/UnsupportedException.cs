// Stand-in for the ch.cyberduck core library (exceptions).
using System;

namespace ch.cyberduck.core.exception
{
    public class UnsupportedException : BackgroundException
    {
        public UnsupportedException()
        {
        }

        public UnsupportedException(string message) : base(message)
        {
        }

        public UnsupportedException(string message, Exception cause) : base(message, cause)
        {
        }
    }
}
