// Stand-in for the ch.cyberduck core library (the EUE protocol, served here by the local-folder remote).
namespace ch.cyberduck.core.eue
{
    public class EueProtocol : folder.LocalFolderProtocol
    {
        public override string getIdentifier() => "eue";

        public override string getName() => "EUE";
    }
}
