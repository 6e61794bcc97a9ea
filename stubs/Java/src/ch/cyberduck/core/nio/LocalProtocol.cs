// Stand-in for the ch.cyberduck core library (the Local Disk protocol, served here by the local-folder remote).
namespace ch.cyberduck.core.nio
{
    public class LocalProtocol : folder.LocalFolderProtocol
    {
        public override string getIdentifier() => "local";

        public override string getName() => "Local Disk";
    }
}
