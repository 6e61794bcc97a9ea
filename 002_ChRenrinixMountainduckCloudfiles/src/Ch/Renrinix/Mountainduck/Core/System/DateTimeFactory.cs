// Turns Java epoch milliseconds into a DateTimeOffset.
namespace Ch.Renrinix.Mountainduck.Core.System
{
    public static class DateTimeFactory
    {
        public static global::System.DateTimeOffset FromJavaMilliseconds(long milliseconds) => global::System.DateTimeOffset.FromUnixTimeMilliseconds(milliseconds);
    }
}
