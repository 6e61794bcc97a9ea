/*
 * Keeps the hosts that have been mounted, stored in a History folder under the support directory,
 * and builds a History submenu that mounts one of them again on click. The constructor subscribes
 * to the mount service so that each newly mounted host is recorded. Load must run before the
 * stored entries appear.
 */
using System.Collections;
using System.Windows.Controls;
using ch.cyberduck.core;
using ch.renrinix.mountainduck.windows.Services.Interfaces;

namespace ch.renrinix.mountainduck.windows.Controller
{
    /// <summary>
    /// The bookmarks mounted before, kept in the "History" folder and offered again in a submenu.
    /// </summary>
    public class HistoryController : IHistoryService
    {
        private readonly BookmarkCollection history =
            new BookmarkCollection(LocalFactory.get(SupportDirectoryFinderFactory.get().find(), "History"), "duck");

        private readonly IMountService mounts;

        public HistoryController(IMountService mounts)
        {
            this.mounts = mounts;
            mounts.Mounted += (sender, host) =>
            {
                // A host already stored under the same uuid is not added again. A new Host built
                // from the mounted one is what gets stored.
                if (history.lookup(host.getUuid()) == null)
                {
                    history.add(new Host(host));
                }
            };
        }

        public void Load() => history.load();

        public IEnumerable Menu()
        {
            // When the history is empty the menu is still returned, but disabled. It is built only
            // when the result is enumerated, so it shows the history as it is at that moment.
            var menu = new MenuItem { Header = "History", IsEnabled = history.size() > 0 };
            foreach (Host host in history)
            {
                var item = new MenuItem { Header = BookmarkNameProvider.toString(host) };
                // Each click mounts the host captured for that item.
                item.Click += (sender, e) => mounts.Mount(host);
                menu.Items.Add(item);
            }
            yield return menu;
        }

        public void UpdateMenu()
        {
        }
    }
}
