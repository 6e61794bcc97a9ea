/*
 * Gives a mounted drive a protocol-specific icon in Explorer. set looks up the icon path for the
 * bookmark's protocol and stores it as the default value of a DefaultIcon key under the drive
 * letter, below the current user's Explorer.exe Drives key. unset deletes and closes the key that
 * set recorded. Nothing is written when the protocol has no icon path.
 */
using callback.CBFSConnect;
using ch.cyberduck.core;
using ch.renrinix.mountainduck.fs;
using ch.renrinix.mountainduck.fs.buffer;
using ch.renrinix.mountainduck.service;
using Ch.Renrinix.Mountainduck.Core.Fs;
using Microsoft.Win32;

namespace Ch.Renrinix.Mountainduck.Fs.Cbfs;

public partial class CBFSVolumeIconService : VolumeIconService
{
    private static readonly org.apache.logging.log4j.Logger logger =
        org.apache.logging.log4j.LogManager.getLogger(typeof(CBFSVolumeIconService).FullName);

    public const string IconName = ".well-known.driveicon.{0}.ico";

    private readonly Filesystem fs;
    private readonly IMountIconService iconService;
    /// <summary>
    /// Shared by every instance; DrivesKey opens it on first use and then reuses it.
    /// </summary>
    private static RegistryKey? drivesKey = null;

    private RegistryKey? volumeIconKey;

    public CBFSVolumeIconService(Filesystem fs, IMountIconService iconService)
    {
        this.fs = fs;
        this.iconService = iconService;
    }

    public MarkerBuffer asBuffer(Path p)
    {
        return null;
    }

    public bool contains(Path file)
    {
        return false;
    }

    public void set(Host bookmark, Path workdir)
    {
        var iconPath = iconService.IconPath(bookmark.getProtocol());

        if (string.IsNullOrWhiteSpace(iconPath))
        {
            return;
        }

        // The subkey name is the first character of the mount point, so "M:\" yields
        // M\DefaultIcon.
        if (GetVolatileKey(DrivesKey(), [fs.getMountpoint().getAbsolute()[..1], "DefaultIcon"], out volumeIconKey))
        {
            volumeIconKey.SetValue("", iconPath);
        }
    }

    public void unset()
    {
        var currentKey = volumeIconKey;
        if (currentKey != null)
        {
            volumeIconKey = null;
            currentKey.DeleteSubKey("", false);
            currentKey.Dispose();
        }
    }

    private static RegistryKey DrivesKey()
    {
        if (drivesKey != null)
        {
            return drivesKey;
        }

        GetVolatileKey(Registry.CurrentUser, ["Software", "Classes", "Applications", "Explorer.exe", "Drives"], out drivesKey);

        return drivesKey;
    }
}
