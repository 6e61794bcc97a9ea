// Stand-in for the ch.cyberduck core library (exceptions).
using System;

namespace ch.cyberduck.core.exception
{
    public class InteroperabilityException : BackgroundException
    {
        public InteroperabilityException()
        {
        }

        public InteroperabilityException(string message) : base(message)
        {
        }

        public InteroperabilityException(string message, Exception cause) : base(message, cause)
        {
        }
    }
}
