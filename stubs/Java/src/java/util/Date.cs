// Stand-in for the Java runtime (java.util.Date).
namespace java.util
{
    public class Date
    {
        private readonly long time;

        public Date(long time)
        {
            this.time = time;
        }

        public long getTime() => time;
    }
}
