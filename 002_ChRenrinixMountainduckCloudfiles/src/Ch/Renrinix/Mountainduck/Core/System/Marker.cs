// Times a step for the debug log: built when the step starts, logs the elapsed time on close. Null when debug logging is off.
namespace Ch.Renrinix.Mountainduck.Core.System
{
    public sealed class Marker
    {
        private static readonly org.apache.logging.log4j.Logger Log = org.apache.logging.log4j.LogManager.getLogger(typeof(Marker).FullName);

        private readonly string name;
        private readonly global::System.Diagnostics.Stopwatch watch = global::System.Diagnostics.Stopwatch.StartNew();

        private Marker(string name)
        {
            this.name = name;
        }

        public static Marker? Builder(string name) => Log.isDebugEnabled() ? new Marker(name) : null;

        public void close() => Log.debug($"{name} took {watch.ElapsedMilliseconds} ms");
    }
}
