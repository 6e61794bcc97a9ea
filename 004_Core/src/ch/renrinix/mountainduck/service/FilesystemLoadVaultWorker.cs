/*
 * The worker finds the master key file through the session's folder listing and builds the vault
 * from the host's preferences. It then prompts for a passphrase in a loop until vault.load accepts
 * one, and records the folder in the filesystem's vault registry. A missing list feature or master
 * key fails with NotfoundException before any prompt appears.
 */
using ch.cyberduck.core;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.preferences;
using ch.cyberduck.core.vault;
using ch.cyberduck.core.worker;
using ch.renrinix.mountainduck.fs;

namespace ch.renrinix.mountainduck.service
{
    /// <summary>
    /// Unlocks the vault in a folder with the passphrase the prompt gives, asking again with the
    /// reason while the vault refuses it, until the user cancels.
    /// </summary>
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
            var preferences = HostPreferencesFactory.get(filesystem.getHost());
            // The file name comes from a host preference, falling back to masterkey.cryptomator,
            // and the path is typed as a file so it can be matched against the folder listing.
            var masterkey = new Path(directory, preferences.getProperty("cryptomator.vault.masterkey.filename") ?? "masterkey.cryptomator",
                java.util.EnumSet.of(AbstractPath.Type.file));
            // A session without a ListService is treated exactly like a folder without a master
            // key.
            if (!(session.getFeature(typeof(ListService)) is ListService list) || !list.list(directory).contains(masterkey))
            {
                throw new NotfoundException($"No vault in {directory.getName()}");
            }
            // The config file name preference is passed as read, and the pepper preference is
            // passed as its UTF-8 bytes.
            var vault = VaultFactory.get(directory, masterkey.getName(), preferences.getProperty("cryptomator.vault.config.filename"),
                System.Text.Encoding.UTF8.GetBytes(preferences.getProperty("cryptomator.vault.pepper") ?? string.Empty));
            var reason = "Provide your passphrase to unlock the vault.";
            while (true)
            {
                var credentials = prompt.prompt(filesystem.getHost(), $"Unlock Vault {directory.getName()}", reason, new LoginOptions(filesystem.getHost().getProtocol()));
                // A null answer and an empty password both count as cancelling, so the loop ends
                // only by a successful load or by LoginCanceledException.
                if (string.IsNullOrEmpty(credentials?.getPassword()))
                {
                    throw new LoginCanceledException();
                }
                try
                {
                    vault.load(session, credentials);
                    break;
                }
                catch (LoginFailureException e)
                {
                    // The failure's detail, or else its message, becomes the reason shown at the
                    // next prompt. Any exception other than LoginFailureException leaves the loop
                    // and the method.
                    reason = e.getDetail() ?? e.Message;
                }
            }
            // The folder is registered only after the load has succeeded.
            filesystem.getVaultRegistry().add(directory);
            return directory;
        }
    }
}
