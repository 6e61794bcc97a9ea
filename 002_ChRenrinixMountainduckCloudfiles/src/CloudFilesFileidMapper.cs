/*
 * Maps between Paths and Cloud Files item identifiers on top of ItemIdentifierMapper, using a
 * path's alias as its identifier.
 */
using ch.cyberduck.core;
using Path = ch.cyberduck.core.Path;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.service;
using ch.renrinix.mountainduck.sync.metadata;

namespace Ch.Renrinix.Mountainduck.Cloudfiles;

internal class CloudFilesFileidMapper : ItemIdentifierMapper
{
    private readonly LocalAliasResolver alias;
    private readonly MountResolver mount;

    public CloudFilesFileidMapper(Host bookmark, MountResolver mount, LocalAliasResolver alias, WorkdirRetrieval workdir, MetadataService metadata) : base(bookmark, workdir, metadata)
    {
        this.mount = mount;
        this.alias = alias;
    }

    public override Path reverse(string itemIdentifier)
    {
        // Add lookup translation in alias mapping
        var p = base.reverse(itemIdentifier);
        // The identifier is kept as the path's alias, so generateIdentifier returns it for this
        // path.
        return p.setAlias(itemIdentifier);
    }

    /// <summary>
    /// A new alias is created from the path's mount location only when the path has no alias yet.
    /// </summary>
    public override string generateIdentifier(Path p) => p.getAlias() ?? alias.create(mount.resolve(p));
}
