// Stand-in for the ch.cyberduck core library (CryptoVault: writes a vault's masterkey, a salted key derived from the passphrase and pepper, and its config).
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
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
            var secret = Encoding.UTF8.GetBytes(credentials.getPassword() ?? string.Empty);
            byte[] salted = [.. salt, .. pepper ?? []];
            var key = Rfc2898DeriveBytes.Pbkdf2(secret, salted, 100000, HashAlgorithmName.SHA256, 32);
            Write(session, masterkey, new { salt = Convert.ToBase64String(salt), key = Convert.ToBase64String(SHA256.HashData(key)) });
            Write(session, config, new { format = 8, region });
            return home;
        }

        private void Write(Session session, string name, object content)
        {
            var file = new Path(home, name, java.util.EnumSet.of(AbstractPath.Type.file));
            using var stream = ((Write)session.getFeature(typeof(Write))).write(file);
            stream.Write(JsonSerializer.SerializeToUtf8Bytes(content));
        }
    }
}
