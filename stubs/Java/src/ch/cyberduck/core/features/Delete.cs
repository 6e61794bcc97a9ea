// Stand-in for the ch.cyberduck core library (Delete: deletes remote files).
namespace ch.cyberduck.core.features
{
    public interface Delete
    {
        void delete(java.util.List files);
    }
}
