/*
 * Checks the text that ExceptionReportGenerator builds. A report from a caught exception with an
 * inner cause must name the application, the exception type and message, the inner message, this
 * test method from the stack trace, and a system information section. A report asked for without
 * an exception must throw.
 */
using System;
using ch.renrinix.mountainduck.windows.Reporting;

namespace Tests.Windows
{
    public class CrashReportTests
    {
        [Fact]
        public void ReportHoldsTheExceptionAndItsStack()
        {
            Exception thrown;
            // The exception is thrown and caught rather than just constructed, so it carries a
            // stack trace naming this method.
            try
            {
                throw new InvalidOperationException("mount failed", new ArgumentException("inner cause"));
            }
            catch (Exception e)
            {
                thrown = e;
            }
            var report = ExceptionReportGenerator.CreateExceptionReport(new ExceptionReportInfo { MainException = thrown, AppName = "Client" }).ToString();
            Assert.Contains("Application: Client", report);
            Assert.Contains("System.InvalidOperationException: mount failed", report);
            Assert.Contains("inner cause", report);
            Assert.Contains(nameof(ReportHoldsTheExceptionAndItsStack), report);
            Assert.Contains("[System Information]", report);
        }

        [Fact]
        public void ReportWithoutAnExceptionIsRefused()
        {
            // ThrowsAny accepts any exception type, including derived ones.
            Assert.ThrowsAny<Exception>(() => ExceptionReportGenerator.CreateExceptionReport(new ExceptionReportInfo()));
        }
    }
}
