// Stand-in for the ch.cyberduck core library (the Microsoft SharePoint Site protocol, served here by the local-folder remote).
namespace ch.cyberduck.core.onedrive
{
    public class SharepointSiteProtocol : folder.LocalFolderProtocol
    {
        public override string getIdentifier() => "sharepointsite";

        public override string getName() => "Microsoft SharePoint Site";
    }
}
