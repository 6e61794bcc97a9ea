// Stand-in for the ch.cyberduck core library (the Swift (OpenStack Object Storage) protocol, served here by the local-folder remote).
namespace ch.cyberduck.core.openstack
{
    public class SwiftProtocol : folder.LocalFolderProtocol
    {
        public override string getIdentifier() => "swift";

        public override string getName() => "Swift (OpenStack Object Storage)";
    }
}
