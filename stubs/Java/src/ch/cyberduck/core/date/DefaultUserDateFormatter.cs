// Stand-in for the ch.cyberduck core library: formats timestamps in the local time zone and culture.
using System;

namespace ch.cyberduck.core.date
{
    public class DefaultUserDateFormatter : UserDateFormatter
    {
        private static DateTime ToLocal(long milliseconds) => DateTimeOffset.FromUnixTimeMilliseconds(milliseconds).LocalDateTime;

        public string getShortFormat(long milliseconds) => ToLocal(milliseconds).ToString("d");

        public string getMediumFormat(long milliseconds) => ToLocal(milliseconds).ToString("g");

        public string getLongFormat(long milliseconds, bool natural)
        {
            var date = ToLocal(milliseconds);
            if (natural && date.Date == DateTime.Today)
            {
                return $"Today {date:T}";
            }
            return date.ToString("F");
        }
    }
}
