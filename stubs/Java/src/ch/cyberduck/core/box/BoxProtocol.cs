// Stand-in for the ch.cyberduck core library (the Box protocol, served here by the local-folder remote).
namespace ch.cyberduck.core.box
{
    public class BoxProtocol : folder.LocalFolderProtocol
    {
        public override string getIdentifier() => "box";

        public override string getName() => "Box";
    }
}
