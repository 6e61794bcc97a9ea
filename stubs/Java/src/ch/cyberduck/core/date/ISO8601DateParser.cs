// Stand-in for the ch.cyberduck core library (reads ISO 8601 timestamps).
using System;
using System.Globalization;

namespace ch.cyberduck.core.date
{
    public class ISO8601DateParser
    {
        public java.util.Date parse(string value)
        {
            // Takes any form DateTimeOffset parses, not only ISO 8601.
            if (!DateTimeOffset.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var date))
            {
                throw new InvalidDateException(value);
            }
            return new java.util.Date(date.ToUnixTimeMilliseconds());
        }

        public class InvalidDateException : java.lang.Exception
        {
            public InvalidDateException(string value) : base($"Invalid date {value}")
            {
            }
        }
    }
}
