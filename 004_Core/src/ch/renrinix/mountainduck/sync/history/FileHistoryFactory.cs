// The file history kept in a sync directory.
using ch.cyberduck.core;

namespace ch.renrinix.mountainduck.sync.history
{
    public static class FileHistoryFactory
    {
        public static FileHistory get(Local directory) => new DefaultFileHistory(LocalFactory.get(directory, "history.txt"));
    }
}
