// Stand-in for the ch.cyberduck core library (exceptions).
using System;

namespace ch.cyberduck.core.exception
{
    public class LocalAccessDeniedException : AccessDeniedException
    {
        public LocalAccessDeniedException()
        {
        }

        public LocalAccessDeniedException(string message) : base(message)
        {
        }

        public LocalAccessDeniedException(string message, Exception cause) : base(message, cause)
        {
        }
    }
}
