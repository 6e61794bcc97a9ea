// Stand-in for the ch.cyberduck core library (exceptions).
namespace ch.cyberduck.core.exception
{
    public class LoginFailureException : BackgroundException
    {
        public LoginFailureException(string message, string detail) : base(message, detail)
        {
        }
    }
}
