// Stand-in for the ch.cyberduck .NET core library (UserDefaultsDateFormatter: Java milliseconds and DateTime).
using System;

namespace Ch.Cyberduck.Core.Date
{
    public static class UserDefaultsDateFormatter
    {
        public static DateTime ConvertJavaMillisecondsToDateTime(long millis) =>
            DateTimeOffset.FromUnixTimeMilliseconds(millis).LocalDateTime;

        public static long ConvertDateTimeToJavaMilliseconds(DateTime time) =>
            new DateTimeOffset(time.ToUniversalTime()).ToUnixTimeMilliseconds();
    }
}
