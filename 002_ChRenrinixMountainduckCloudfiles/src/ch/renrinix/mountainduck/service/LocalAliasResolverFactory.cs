// The alias resolver for the files under a local folder: the file system's own file ids.
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.service
{
    public static class LocalAliasResolverFactory
    {
        public static LocalAliasResolver get(Local root) => new Ch.Renrinix.Mountainduck.Core.Fs.NTFSLocalAliasResolver(root);
    }
}
