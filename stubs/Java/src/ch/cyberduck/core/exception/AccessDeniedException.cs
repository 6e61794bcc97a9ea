// Stand-in for the ch.cyberduck core library (exceptions).
using System;

namespace ch.cyberduck.core.exception
{
    public class AccessDeniedException : BackgroundException
    {
        public AccessDeniedException()
        {
        }

        public AccessDeniedException(string message) : base(message)
        {
        }

        public AccessDeniedException(string message, Exception cause) : base(message, cause)
        {
        }
    }
}
