// Stand-in for the ch.cyberduck core library (exceptions).
using System;
using System.Collections.Generic;

namespace ch.cyberduck.core.exception
{
    public class BackgroundException : java.lang.Exception
    {
        private readonly string detail;
        private readonly List<BackgroundException> suppressed = new List<BackgroundException>();

        public BackgroundException()
        {
        }

        public BackgroundException(Exception cause) : base(cause?.Message, cause)
        {
        }

        public BackgroundException(string message) : base(message)
        {
        }

        public BackgroundException(string message, string detail) : base(message)
        {
            this.detail = detail;
        }

        public BackgroundException(string message, Exception cause) : base(message, cause)
        {
            detail = cause?.Message;
        }

        public string getDetail() => detail;

        /// <summary>
        /// Accepts null and itself; Java's Throwable.addSuppressed throws on both.
        /// </summary>
        public void addSuppressed(BackgroundException e) => suppressed.Add(e);
    }
}
