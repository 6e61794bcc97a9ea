/*
 * Single shared source of bookmark menu icon metrics, each computed on every read from the
 * bookmark.menu.icon.size preference against the thresholds on HostMenuItem.
 */
using ch.renrinix.mountainduck.windows;
using ch.renrinix.mountainduck.windows.Controls;
using ch.cyberduck.core.preferences;

namespace Ch.Renrinix.Mountainduck.Windows.Services;

public class BookmarkMenuIconSizeProvider : NotifyBase
{
    public static BookmarkMenuIconSizeProvider Instance { get; } = new();

    private BookmarkMenuIconSizeProvider()
    {
    }

    /// <summary>
    /// Large is checked before medium: a size meeting the large threshold gives 40 pixels, one
    /// meeting only the medium threshold gives 24, and anything else gives 16.
    /// </summary>
    public int HostMenuIconWidth => IsLarge ? 40 : IsMedium ? 24 : 16;

    public bool IsLarge => MenuIconSize >= HostMenuItem.LargeBookmarkSize;

    public bool IsMedium => MenuIconSize >= HostMenuItem.MediumBookmarkSize;

    public bool IsSmall => MenuIconSize >= HostMenuItem.SmallBookmarkSize;

    public int MenuIconSize => Preferences.getInteger("bookmark.menu.icon.size");

    public int ProtocolIconSize => IsLarge ? 48 : IsMedium ? 32 : 16;

    /// <summary>
    /// Raises change notifications for every property so bound views re-read them after the
    /// preference changes.
    /// </summary>
    public void UpdateSizes() => NotifyAll();
}
