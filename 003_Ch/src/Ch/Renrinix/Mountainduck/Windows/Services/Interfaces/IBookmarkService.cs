/*
 * Bookmark contract that also supplies menu items through IMenu, exposing the bookmark collection
 * plus load, create, edit, delete, lookup by identifier, update and close notifications.
 */
using ch.cyberduck.core;
using ch.renrinix.mountainduck.windows.Interop;

namespace ch.renrinix.mountainduck.windows.Services.Interfaces
{
    public interface IBookmarkService : IMenu
    {
        CyberduckCollection<AbstractHostCollection, Host> Bookmarks { get; }

        void Closed(Host bookmark);

        Host CreateBookmark();

        bool DeleteBookmark(Host bookmark);

        void EditBookmark(Host bookmark);

        void Load();

        Host Lookup(string identifier);

        void Updated(Host host);
    }
}
