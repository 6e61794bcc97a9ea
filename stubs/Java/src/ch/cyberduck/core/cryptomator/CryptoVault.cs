// Stand-in for the ch.cyberduck core library (CryptoVault: writes a vault's masterkey, a salted key derived from the passphrase and pepper, and its config;
// unlocking derives the key again from the passphrase given and refuses one whose key differs).
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.features;
using ch.cyberduck.core.vault;

namespace ch.cyberduck.core.cryptomator
{
    public class CryptoVault : Vault
    {
        private readonly Path home;
        private readonly string masterkey;
        private readonly string config;
        private readonly byte[] pepper;

        public CryptoVault(Path home, string masterkey, string config, byte[] pepper)
        {
            this.home = home;
            this.masterkey = masterkey;
            this.config = config;
            this.pepper = pepper;
        }

        public Path getHome() => home;

        public Path create(Session session, string region, VaultCredentials credentials)
        {
            var salt = RandomNumberGenerator.GetBytes(16);
            // Unlike Cryptomator, whose masterkey file holds keys wrapped by an scrypt-derived
            // key, this stub stores only a salt and a hash of the passphrase-and-pepper key.
            Write(session, masterkey, new { salt = Convert.ToBase64String(salt), key = Convert.ToBase64String(Key(credentials, salt)) });
            // Cryptomator keeps a format-8 config as a signed JWT; this stub writes plain JSON.
            Write(session, config, new { format = 8, region });
            return home;
        }

        public Path load(Session session, Credentials credentials)
        {
            var file = new Path(home, masterkey, java.util.EnumSet.of(AbstractPath.Type.file));
            using var stream = ((Read)session.getFeature(typeof(Read))).read(file);
            var written = JsonDocument.Parse(stream).RootElement;
            if (!CryptographicOperations.FixedTimeEquals(Key(credentials, Convert.FromBase64String(written.GetProperty("salt").GetString()!)),
                    Convert.FromBase64String(written.GetProperty("key").GetString()!)))
            {
                throw new LoginFailureException($"Failure to unlock vault {home.getName()}", "The passphrase is not the one of this vault.");
            }
            return home;
        }

        private byte[] Key(Credentials credentials, byte[] salt)
        {
            var secret = Encoding.UTF8.GetBytes(credentials.getPassword() ?? string.Empty);
            byte[] salted = [.. salt, .. pepper ?? []];
            return SHA256.HashData(Rfc2898DeriveBytes.Pbkdf2(secret, salted, 100000, HashAlgorithmName.SHA256, 32));
        }

        private void Write(Session session, string name, object content)
        {
            var file = new Path(home, name, java.util.EnumSet.of(AbstractPath.Type.file));
            using var stream = ((Write)session.getFeature(typeof(Write))).write(file);
            stream.Write(JsonSerializer.SerializeToUtf8Bytes(content));
        }
    }
}
