// Stand-in for the ch.cyberduck core library (exceptions).
using System;

namespace ch.cyberduck.core.exception
{
    public class InvalidFilenameException : BackgroundException
    {
        public InvalidFilenameException()
        {
        }

        public InvalidFilenameException(string message) : base(message)
        {
        }

        public InvalidFilenameException(string message, Exception cause) : base(message, cause)
        {
        }
    }
}
