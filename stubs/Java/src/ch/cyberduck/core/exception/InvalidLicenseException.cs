// Stand-in for the ch.cyberduck core library (exceptions).
namespace ch.cyberduck.core.exception
{
    public class InvalidLicenseException : BackgroundException
    {
        public InvalidLicenseException(string message, string detail) : base(message, detail)
        {
        }
    }
}
