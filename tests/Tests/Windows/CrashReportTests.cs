using System.Text;
using ch.renrinix.mountainduck.windows.Reporting;

namespace Tests.Windows
{
    public class CrashReportTests
    {
        [Fact]
        public void ReportsCompareByTheirTextAtTheTimeOfComparison()
        {
            var builder = new StringBuilder("stack");
            var report = new ExceptionReport(builder);
            var other = new ExceptionReport(new StringBuilder("stack"));
            Assert.Equal(report, other);
            builder.Append(" trace");
            Assert.NotEqual(report, other);
            Assert.Equal("stack trace", report.ToString());
        }
    }
}
