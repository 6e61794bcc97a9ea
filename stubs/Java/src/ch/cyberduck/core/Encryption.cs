// Stand-in for the ch.cyberduck core library: the server-side encryption of files.
namespace ch.cyberduck.core
{
    public interface Encryption
    {
        java.util.Set getKeys(Path container, LoginCallback prompt);

        Algorithm getEncryption(Path file);

        void setEncryption(Path file, Algorithm algorithm);

        /// <summary>
        /// Has no NONE constant, unlike the library's Algorithm, whose NONE stands for no
        /// encryption.
        /// </summary>
        public class Algorithm
        {
            public readonly string algorithm;
            public readonly string key;

            public Algorithm(string algorithm, string key)
            {
                this.algorithm = algorithm;
                this.key = key;
            }

            public string getDescription() => key == null ? algorithm : $"{algorithm} ({key})";

            public override bool Equals(object obj) => obj is Algorithm a && a.algorithm == algorithm && a.key == key;

            public override int GetHashCode() => (algorithm ?? string.Empty).GetHashCode() ^ (key ?? string.Empty).GetHashCode();

            public override string ToString() => getDescription();
        }
    }
}
