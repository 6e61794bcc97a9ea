// Stand-in for the Java runtime (java.lang.System).
namespace java.lang
{
    public static class System
    {
        public static long currentTimeMillis() => global::System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }
}
