// Stand-in for the ch.cyberduck core library (bookmarks kept one file each in a folder).
using System.IO;
using ch.cyberduck.core.exception;

namespace ch.cyberduck.core
{
    public class BookmarkCollection : AbstractHostCollection
    {
        private static BookmarkCollection defaultBookmarks;

        private readonly Local folder;
        private readonly string extension;
        private bool loading;

        public BookmarkCollection(Local folder, string extension)
        {
            this.folder = folder;
            this.extension = extension;
        }

        public static BookmarkCollection defaultCollection() => defaultBookmarks ??=
            new BookmarkCollection(LocalFactory.get(SupportDirectoryFinderFactory.get().find(), "Bookmarks"), "duck");

        public override void load()
        {
            loading = true;
            try
            {
                if (folder.exists())
                {
                    foreach (var file in Directory.GetFiles(folder.getAbsolute(), "*." + extension))
                    {
                        var host = HostReaderFactory.get().read(LocalFactory.get(file));
                        if (host != null)
                        {
                            add(host);
                        }
                    }
                }
            }
            catch (System.UnauthorizedAccessException e)
            {
                throw new AccessDeniedException(e.Message, e);
            }
            finally
            {
                loading = false;
            }
            base.load();
        }

        public override void save()
        {
            foreach (Host host in this)
            {
                write(host);
            }
        }

        public override void collectionItemAdded(object item)
        {
            if (!loading)
            {
                write((Host)item);
            }
            base.collectionItemAdded(item);
        }

        public override void collectionItemChanged(object item)
        {
            write((Host)item);
            base.collectionItemChanged(item);
        }

        public override void collectionItemRemoved(object item)
        {
            file((Host)item).delete();
            base.collectionItemRemoved(item);
        }

        private Local file(Host host) => LocalFactory.get(folder, host.getUuid() + "." + extension);

        private void write(Host host)
        {
            folder.mkdir();
            HostReaderFactory.get().write(host, file(host));
        }
    }
}
