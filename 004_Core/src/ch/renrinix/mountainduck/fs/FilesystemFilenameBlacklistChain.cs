// A file name is blacklisted when any of the chained lists contains it.
namespace ch.renrinix.mountainduck.fs
{
    public class FilesystemFilenameBlacklistChain : FilesystemFilenameBlacklist
    {
        private readonly FilesystemFilenameBlacklist[] chain;

        public FilesystemFilenameBlacklistChain(params FilesystemFilenameBlacklist[] chain) : base(null)
        {
            this.chain = chain;
        }

        public override bool contains(string filename) => global::System.Array.Exists(chain, b => b.contains(filename));
    }
}
