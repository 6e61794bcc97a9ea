// Stand-in for the ch.cyberduck core library (exceptions).
namespace ch.cyberduck.core.exception
{
    public class LoginCanceledException : ConnectionCanceledException
    {
    }
}
