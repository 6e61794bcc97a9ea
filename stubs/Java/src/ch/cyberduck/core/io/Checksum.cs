// Stand-in for the ch.cyberduck core library: a file checksum.
namespace ch.cyberduck.core.io
{
    public class Checksum
    {
        public readonly string algorithm;
        public readonly string hash;

        public Checksum(string algorithm, string hash)
        {
            this.algorithm = algorithm;
            this.hash = hash;
        }
    }
}
