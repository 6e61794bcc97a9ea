// Stand-in for the ch.cyberduck core library (the CTERA protocol, served here by the local-folder remote).
namespace ch.cyberduck.core.ctera
{
    public class CteraProtocol : folder.LocalFolderProtocol
    {
        public const string CTERA_REDIRECT_URI = "ctera://oauth";

        public override string getIdentifier() => "ctera";

        public override string getName() => "CTERA";
    }
}
