// Stand-in for the ch.cyberduck core library (asks the user for a login).
namespace ch.cyberduck.core
{
    public interface LoginCallback : PasswordCallback
    {
        void @await(java.util.concurrent.CountDownLatch signal, Host bookmark, string title, string message);

        Credentials prompt(Host bookmark, string username, string title, string reason, LoginOptions options);

        Local select(Local identity);

        void warn(Host bookmark, string title, string message, string continueButton, string disconnectButton, string preference);
    }
}
