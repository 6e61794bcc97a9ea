// Stand-in for the ch.cyberduck core library (the Microsoft SharePoint protocol, served here by the local-folder remote).
namespace ch.cyberduck.core.onedrive
{
    public class SharepointProtocol : folder.LocalFolderProtocol
    {
        public override string getIdentifier() => "sharepoint";

        public override string getName() => "Microsoft SharePoint";
    }
}
