// Stand-in for the ch.cyberduck core library (asks the user for a password).
namespace ch.cyberduck.core
{
    public interface PasswordCallback
    {
        Credentials prompt(Host bookmark, string title, string reason, LoginOptions options);

        void close(string input);
    }
}
