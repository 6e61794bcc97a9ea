// Stand-in for the ch.cyberduck core library (temporary files of the application).
namespace ch.cyberduck.core
{
    public interface TemporaryFileService
    {
        void shutdown();
    }
}
