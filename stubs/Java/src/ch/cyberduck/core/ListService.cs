// Stand-in for the ch.cyberduck core library (ListService: lists a remote folder).
namespace ch.cyberduck.core
{
    public interface ListService
    {
        java.util.List list(Path directory);
    }
}
