// Creates a vault: its folder through the filesystem's operations and, where those only queue it (a sync folder), on the remote too, then the
// vault's files, and tells the callback when done.
using ch.cyberduck.core;
using ch.cyberduck.core.exception;
using ch.cyberduck.core.features;
using ch.cyberduck.core.vault;
using ch.cyberduck.core.worker;
using ch.renrinix.mountainduck.fs;

namespace ch.renrinix.mountainduck.service
{
    public class FilesystemCreateVaultWorker : Worker
    {
        private readonly FilesystemOperations operations;
        private readonly string region;
        private readonly VaultCredentials credentials;
        private readonly Vault vault;
        private readonly Callback callback;

        public FilesystemCreateVaultWorker(FilesystemOperations operations, string region, VaultCredentials credentials, Vault vault, Callback callback)
        {
            this.operations = operations;
            this.region = region;
            this.credentials = credentials;
            this.vault = vault;
            this.callback = callback;
        }

        public override object run(Session session)
        {
            operations.mkdir(vault.getHome());
            try
            {
                ((AttributesFinder)session.getFeature(typeof(AttributesFinder))).find(vault.getHome());
            }
            catch (NotfoundException)
            {
                ((Directory)session.getFeature(typeof(Directory))).mkdir(vault.getHome());
            }
            return vault.create(session, region, credentials);
        }

        public override void cleanup(object result) => callback.done();
    }
}
