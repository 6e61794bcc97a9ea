// Stand-in for log4j (org.apache.logging.log4j.Logger).
namespace org.apache.logging.log4j
{
    public interface Logger
    {
        bool isDebugEnabled();

        bool isInfoEnabled();

        void debug(object message);

        void debug(string message, params object[] args);

        void info(object message);

        void info(string message, params object[] args);

        void warn(object message);

        void warn(string message, params object[] args);

        void error(object message);

        void error(string message, params object[] args);

        void fatal(string message, params object[] args);
    }
}
