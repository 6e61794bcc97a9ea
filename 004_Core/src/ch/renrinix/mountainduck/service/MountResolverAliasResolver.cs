// Resolves a remote file to its local item through the mount when no alias is known, and aliases through the local alias resolver.
using ch.cyberduck.core;
using ch.renrinix.mountainduck.fs;

namespace ch.renrinix.mountainduck.service
{
    public class MountResolverAliasResolver : LocalAliasResolver
    {
        private readonly MountResolver resolver;
        private readonly LocalAliasResolver proxy;

        public MountResolverAliasResolver(MountResolver resolver, LocalAliasResolver proxy)
        {
            this.resolver = resolver;
            this.proxy = proxy;
        }

        public string create(Local file) => proxy.create(file);

        public Local resolve(string alias) => proxy.resolve(alias);

        public Local resolve(Path file)
        {
            var alias = file.getAlias();
            return (alias == null ? null : proxy.resolve(alias)) ?? resolver.resolve(file);
        }
    }
}
