// Stand-in for the ch.cyberduck core library (the hubiC protocol, served here by the local-folder remote).
namespace ch.cyberduck.core.hubic
{
    public class HubicProtocol : folder.LocalFolderProtocol
    {
        public override string getIdentifier() => "hubic";

        public override string getName() => "hubiC";
    }
}
