// Stand-in for the ch.cyberduck core library (LocalTrashFactory: moves local items into a Trash folder of the support directory).
namespace ch.cyberduck.core.local
{
    public static class LocalTrashFactory
    {
        public static Trash get() => new SupportDirectoryTrash();

        public interface Trash
        {
            void trash(Local file);
        }

        private sealed class SupportDirectoryTrash : Trash
        {
            public void trash(Local file)
            {
                if (!file.exists()) return;
                var trash = LocalFactory.get(SupportDirectoryFinderFactory.get().find(), "Trash");
                trash.mkdir();
                file.rename(LocalFactory.get(trash, file.getName() + "-" + java.lang.System.currentTimeMillis()));
            }
        }
    }
}
