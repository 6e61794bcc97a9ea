// The children known for each folder by item id, with the last change seen for each.
using ch.renrinix.mountainduck.service;

namespace ch.renrinix.mountainduck.sync.cache
{
    public interface WorkingSet
    {
        java.util.Set list(string parent);

        void write(string parent, string item, ReloadService.Change change);

        void remove(string parent, string item);
    }
}
