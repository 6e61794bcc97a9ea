// Stand-in for the ch.cyberduck core library (the Mellera protocol, served here by the local-folder remote).
namespace ch.cyberduck.core.mellera
{
    public class MelleraProtocol : folder.LocalFolderProtocol
    {
        public override string getIdentifier() => "mellera";

        public override string getName() => "Mellera";
    }
}
