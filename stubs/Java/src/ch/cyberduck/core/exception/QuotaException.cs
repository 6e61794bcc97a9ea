// Stand-in for the ch.cyberduck core library (exceptions).
using System;

namespace ch.cyberduck.core.exception
{
    public class QuotaException : BackgroundException
    {
        public QuotaException()
        {
        }

        public QuotaException(string message) : base(message)
        {
        }

        public QuotaException(string message, Exception cause) : base(message, cause)
        {
        }
    }
}
