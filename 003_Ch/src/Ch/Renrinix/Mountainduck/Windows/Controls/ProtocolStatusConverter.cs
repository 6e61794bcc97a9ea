/*
 * Picks the status overlay icon for a mounted filesystem: no image when there is no session or it
 * is closed, a syncing overlay while busy, and an up-to-date overlay for any other state.
 */
using System.Windows.Media;
using ch.renrinix.mountainduck.fs;
using Ch.Cyberduck.Core.Refresh.Services;
using Splat;

namespace ch.renrinix.mountainduck.windows.Controls
{
    public static class ProtocolStatusConverter
    {
        public static ImageSource Find(Filesystem session)
        {
            var state = session?.getMountStatus();
            if (state == null || state == Filesystem.State.closed)
            {
                return null;
            }
            return Locator.Current.GetService<WpfIconProvider>()?.GetResource(
                state == Filesystem.State.busy ? "overlay-syncing" : "overlay-uptodate", 16);
        }
    }
}
