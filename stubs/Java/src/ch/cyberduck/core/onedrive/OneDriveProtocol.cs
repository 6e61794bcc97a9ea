// Stand-in for the ch.cyberduck core library (the Microsoft OneDrive protocol, served here by the local-folder remote).
namespace ch.cyberduck.core.onedrive
{
    public class OneDriveProtocol : folder.LocalFolderProtocol
    {
        public override string getIdentifier() => "onedrive";

        public override string getName() => "Microsoft OneDrive";
    }
}
