// Stand-in for the ch.cyberduck core library (the Files.com protocol, served here by the local-folder remote).
namespace ch.cyberduck.core.brick
{
    public class BrickProtocol : folder.LocalFolderProtocol
    {
        public override string getIdentifier() => "brick";

        public override string getName() => "Files.com";
    }
}
