// Stand-in for the ch.cyberduck core library (the B2 Cloud Storage protocol, served here by the local-folder remote).
namespace ch.cyberduck.core.b2
{
    public class B2Protocol : folder.LocalFolderProtocol
    {
        public override string getIdentifier() => "b2";

        public override string getName() => "B2 Cloud Storage";
    }
}
