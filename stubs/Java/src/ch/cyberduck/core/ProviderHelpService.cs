// Stand-in for the ch.cyberduck core library (the help page for a protocol).
namespace ch.cyberduck.core
{
    public interface ProviderHelpService
    {
        string help();

        string help(Protocol protocol);
    }
}
