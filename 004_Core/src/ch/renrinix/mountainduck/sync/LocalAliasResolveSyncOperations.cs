// Finds the local item again by its alias before a queued step runs, as it may have moved since it was queued.
using ch.cyberduck.core;
using ch.cyberduck.core.local;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.service;

namespace ch.renrinix.mountainduck.sync
{
    public class LocalAliasResolveSyncOperations : ProxySyncOperations
    {
        private readonly LocalAliasResolver alias;

        public LocalAliasResolveSyncOperations(SyncOperations proxy, LocalAliasResolver alias) : base(proxy)
        {
            this.alias = alias;
        }

        private Local Resolve(Local local, Path file) => (local?.exists() ?? false) ? local : alias.resolve(file) ?? local;

        public override void write(Local local, Path file, Application application) => base.write(Resolve(local, file), file, application);

        public override void read(Local local, Path file) => base.read(Resolve(local, file), file);
    }
}
