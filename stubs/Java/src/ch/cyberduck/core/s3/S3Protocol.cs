// Stand-in for the ch.cyberduck core library (the Amazon S3 protocol, served here by the local-folder remote).
namespace ch.cyberduck.core.s3
{
    public class S3Protocol : folder.LocalFolderProtocol
    {
        public override string getIdentifier() => "s3";

        public override string getName() => "Amazon S3";
    }
}
