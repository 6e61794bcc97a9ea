/*
 * Input to the report generator, which requires MainException to be set.
 */
using System;

namespace ch.renrinix.mountainduck.windows.Reporting
{
    public class ExceptionReportInfo
    {
        public Exception MainException { get; set; }

        public string AppName { get; set; }
    }
}
