using ch.cyberduck.core;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.preferences;
using ch.cyberduck.core.worker;
using ch.renrinix.mountainduck.fs;

namespace ch.renrinix.mountainduck.service
{
    public class FilesystemLoadVaultWorker : Worker
    {
        private readonly Filesystem filesystem;
        private readonly PasswordCallback prompt;
        private readonly Path directory;

        public FilesystemLoadVaultWorker(Filesystem filesystem, PasswordCallback prompt, Path directory)
        {
            this.filesystem = filesystem;
            this.prompt = prompt;
            this.directory = directory;
        }

        public override object run(Session session)
        {
            var masterkey = new Path(directory, PreferencesFactory.get().getProperty("cryptomator.vault.masterkey.filename") ?? "masterkey.cryptomator",
                java.util.EnumSet.of(AbstractPath.Type.file));
            if (!(session.getFeature(typeof(ListService)) is ListService list) || !list.list(directory).contains(masterkey))
            {
                throw new NotfoundException($"No vault in {directory.getName()}");
            }
            var credentials = prompt.prompt(filesystem.getHost(), $"Unlock Vault {directory.getName()}",
                "Provide your passphrase to unlock the vault.", new LoginOptions(filesystem.getHost().getProtocol()));
            if (string.IsNullOrEmpty(credentials?.getPassword()))
            {
                throw new LoginCanceledException();
            }
            filesystem.getVaultRegistry().add(directory);
            return directory;
        }
    }
}
