/*
 * Builds a plain-text error report holding a contact message, the application name, the time, the
 * OS version, the full exception text, this assembly's references and machine information.
 */
using System;
using System.Text;

namespace ch.renrinix.mountainduck.windows.Reporting
{
    public static class ExceptionReportGenerator
    {
        public static ExceptionReport CreateExceptionReport(ExceptionReportInfo info)
        {
            // A missing info object or a missing exception stops the report with
            // ExceptionReportGeneratorException.
            if (info?.MainException == null)
            {
                throw new ExceptionReportGeneratorException("No exception to report");
            }
            var sb = new StringBuilder();
            sb.AppendLine(DefaultLabelMessages.DefaultContactMessageTop);
            sb.AppendLine($"Application: {info.AppName}");
            sb.AppendLine($"Date: {DateTime.Now:u}");
            sb.AppendLine($"OS: {Environment.OSVersion}");
            sb.AppendLine();
            sb.AppendLine("[Exception]");
            // ToString includes the message, the stack trace and any inner exceptions.
            sb.AppendLine(info.MainException.ToString());
            sb.AppendLine();
            sb.AppendLine("[Assembly References]");
            sb.AppendLine(AssemblyReferenceDigger.CreateReferencesString(typeof(ExceptionReportGenerator).Assembly));
            sb.AppendLine("[System Information]");
            sb.AppendLine(CreateSysInfoString());
            return new ExceptionReport(sb);
        }

        /// <summary>
        /// Queries operating system and machine information; any failure yields an Unavailable line
        /// with the message, so the report is still built.
        /// </summary>
        private static string CreateSysInfoString()
        {
            try
            {
                return ManagementInfoResultMapper.CreateStringList(new[]
                {
                    ManagementObjectRetriever.Retrieve(ManagementQuery.OperatingSystem),
                    ManagementObjectRetriever.Retrieve(ManagementQuery.Machine)
                });
            }
            catch (Exception e)
            {
                return $"Unavailable: {e.Message}";
            }
        }
    }
}
