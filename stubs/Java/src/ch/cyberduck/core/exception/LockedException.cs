// Stand-in for the ch.cyberduck core library (exceptions).
using System;

namespace ch.cyberduck.core.exception
{
    public class LockedException : AccessDeniedException
    {
        public LockedException()
        {
        }

        public LockedException(string message) : base(message)
        {
        }

        public LockedException(string message, Exception cause) : base(message, cause)
        {
        }
    }
}
