// The recent transfers of a sync folder, kept in a file of the folder's sync directory.
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.sync.history
{
    public interface FileHistory
    {
        void open();

        void close();

        void add(Path file, Local local);

        java.util.List list();
    }
}
