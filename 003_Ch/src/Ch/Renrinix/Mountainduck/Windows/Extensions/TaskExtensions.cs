using System;
using System.Threading.Tasks;
using org.apache.logging.log4j;

namespace ch.renrinix.mountainduck.windows.Extensions
{
    public static class TaskExtensions
    {
        public static void FireAndForget(this Task task, Logger logger)
        {
            task?.ContinueWith(t => logger.error("Background task failed", t.Exception), TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
