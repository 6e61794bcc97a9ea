// Stand-in for the ch.cyberduck core library (the Microsoft Azure protocol, served here by the local-folder remote).
namespace ch.cyberduck.core.azure
{
    public class AzureProtocol : folder.LocalFolderProtocol
    {
        public override string getIdentifier() => "azure";

        public override string getName() => "Microsoft Azure";
    }
}
