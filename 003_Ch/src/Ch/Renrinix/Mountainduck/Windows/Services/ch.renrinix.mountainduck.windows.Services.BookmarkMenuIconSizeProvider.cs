using ch.cyberduck.core.preferences;

namespace ch.renrinix.mountainduck.windows.Services
{
    /// <summary>
    /// Global icon size setting for icons in the task bar drive list section.
    /// </summary>
    public class BookmarkMenuIconSizeProvider : NotifyBase
    {
        /// <summary>
        /// The total menu item height. This is currently hard coded to 16, 24 or 40 pixels depending on the icon size preference.
        /// </summary>
        public int HostMenuIconWidth
        {
            get
            {
                // Checked largest first because the thresholds overlap: a size of 64 also
                // satisfies IsMedium and IsSmall.
                if (IsLarge)
                {
                    return 40;
                }

                if (IsMedium)
                {
                    return 24;
                }

                // Any preference below 32, including values below 16, gives the small width.
                return 16;
            }
        }

        /// <summary>
        /// bookmark.menu.icon.size >= 64
        /// </summary>
        public bool IsLarge => MenuIconSize >= Controls.HostMenuItem.LargeBookmarkSize;
        
        /// <summary>
        /// bookmark.menu.icon.size >= 32
        /// </summary>
        public bool IsMedium => MenuIconSize >= Controls.HostMenuItem.MediumBookmarkSize;
        
        /// <summary>
        /// bookmark.menu.icon.size >= 16
        /// </summary>
        public bool IsSmall => MenuIconSize >= Controls.HostMenuItem.SmallBookmarkSize;

        /// <summary>
        /// The icon size preference. 16, 32 or 64 pixel.
        /// </summary>
        public int MenuIconSize => Preferences.getInteger("bookmark.menu.icon.size");

        /// <summary>
        /// The protocol icon size. This is the protocol logo that is seen in the bookmark menu
        /// and the bookmark configuration panel and not the operating system file icon.
        /// </summary>
        public int ProtocolIconSize
        {
            get
            {
                // Same threshold order as the menu width: 64 and above gives 48, 32 to 63 gives
                // 32, otherwise 16.
                if (IsLarge)
                {
                    return 48;
                }

                if (IsMedium)
                {
                    return 32;
                }
                return 16;
            }
        }

        /// <summary>
        /// One shared instance, so UpdateSizes notifies every bound view at once.
        /// </summary>
        public static BookmarkMenuIconSizeProvider Instance { get; } = new BookmarkMenuIconSizeProvider();

        private BookmarkMenuIconSizeProvider()
        {
        }

        /// <summary>
        /// Inform observers a setting was updated.
        /// </summary>
        public void UpdateSizes()
        {
            // Sizes are read from preferences on each access; views only refresh after this
            // notification.
            NotifyAll();
        }
    }
}
