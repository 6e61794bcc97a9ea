/*
 * Locates the sync root directory named by the fs.sync.root.directory preference, as a single
 * shared instance. A per-bookmark folder is a child named by the bookmark's UUID. The class also
 * builds a DirectorySecurity for that root on demand.
 */
using System;
using ch.cyberduck.core;
using ch.cyberduck.core.preferences;
using System.Security.AccessControl;

namespace Ch.Renrinix.Mountainduck.Cloudfiles;

public class CloudFilesDirectoryFinder : ICloudFilesDirectoryFinder, SupportDirectoryFinder
{
    private static CloudFilesDirectoryFinder instance;

    private Local syncRoot;

    public static DirectorySecurity GroupSecurity
    {
        get
        {
            // Held through a weak reference; once it has been collected it is rebuilt from
            // VolumeGroup on the next access.
            if (!syncRootSecurity.TryGetTarget(out var target))
            {
                syncRootSecurity.SetTarget(target = new DirectorySecurity(Instance.VolumeGroup, AccessControlSections.Access | AccessControlSections.Owner | AccessControlSections.Group));
            }

            return target;
        }
    }

    public static CloudFilesDirectoryFinder Instance => instance ??= new CloudFilesDirectoryFinder();

    public string VolumeGroup { get; } =
        PreferencesFactory.get().getProperty("fs.sync.root.directory");

    /// <summary>
    /// Throws when the preference is blank; otherwise the Local is created on the first call and
    /// reused.
    /// </summary>
    public Local find()
    {
        if (String.IsNullOrWhiteSpace(VolumeGroup))
        {
            throw new InvalidOperationException("${fs.sync.root.directory} should be set.");
        }

        return syncRoot ??= LocalFactory.get(VolumeGroup);
    }

    public Local find(Host bookmark)
    {
        return LocalFactory.get(find(), bookmark.getUuid());
    }

    private CloudFilesDirectoryFinder()
    {
    }

    public SupportDirectoryFinder setup()
    {
        return this;
    }

    private static readonly WeakReference<DirectorySecurity> syncRootSecurity = new(null);
}
