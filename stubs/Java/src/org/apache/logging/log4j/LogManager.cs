// Stand-in for log4j (org.apache.logging.log4j.LogManager): loggers write through to System.Diagnostics.Trace.
using System;
using System.Diagnostics;
using System.Text;

namespace org.apache.logging.log4j
{
    public static class LogManager
    {
        /// <summary>
        /// The level here comes from the LOG4J_LEVEL variable alone, read once: DEBUG, or INFO for
        /// any other value. log4j reads its configuration files instead and, without one, logs only
        /// ERROR and above to the console.
        /// </summary>
        private static readonly int Threshold =
            Environment.GetEnvironmentVariable("LOG4J_LEVEL")?.ToUpperInvariant() == "DEBUG" ? 0 : 1;

        public static Logger getLogger(string name) => new TraceLogger(name);

        public static Logger getLogger(Type type) => new TraceLogger(type.FullName);

        private sealed class TraceLogger : Logger
        {
            private static readonly string[] Levels = { "DEBUG", "INFO", "WARN", "ERROR", "FATAL" };
            private readonly string name;

            public TraceLogger(string name)
            {
                this.name = name;
            }

            public bool isDebugEnabled() => Threshold <= 0;

            public bool isInfoEnabled() => Threshold <= 1;

            public void debug(object message) => Write(0, Convert.ToString(message), null);

            public void debug(string message, params object[] args) => Write(0, message, args);

            public void info(object message) => Write(1, Convert.ToString(message), null);

            public void info(string message, params object[] args) => Write(1, message, args);

            public void warn(object message) => Write(2, Convert.ToString(message), null);

            public void warn(string message, params object[] args) => Write(2, message, args);

            public void error(object message) => Write(3, Convert.ToString(message), null);

            public void error(string message, params object[] args) => Write(3, message, args);

            public void fatal(string message, params object[] args) => Write(4, message, args);

            private void Write(int level, string message, object[] args)
            {
                if (level < Threshold)
                {
                    return;
                }
                var text = new StringBuilder();
                int used = 0;
                for (int i = 0; i < (message ?? "").Length; i++)
                {
                    if (args != null && used < args.Length && message[i] == '{' && i + 1 < message.Length && message[i + 1] == '}')
                    {
                        text.Append(args[used++]);
                        i++;
                    }
                    else
                    {
                        text.Append(message[i]);
                    }
                }
                if (args != null && used < args.Length && args[args.Length - 1] is Exception e)
                {
                    text.Append(Environment.NewLine).Append(e);
                }
                Trace.WriteLine($"{DateTime.Now:HH:mm:ss.fff} {Levels[level]} {name} - {text}");
            }
        }
    }
}
