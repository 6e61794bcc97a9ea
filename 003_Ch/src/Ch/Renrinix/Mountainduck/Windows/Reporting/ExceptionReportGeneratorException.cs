/*
 * Internal Exception subclass that only forwards a message to the base constructor.
 */
using System;

namespace ch.renrinix.mountainduck.windows.Reporting
{
    internal class ExceptionReportGeneratorException : Exception
    {
        public ExceptionReportGeneratorException(string message) : base(message)
        {
        }
    }
}
