// Stand-in for the ch.cyberduck core library: the HTTP headers (metadata) of files.
namespace ch.cyberduck.core
{
    public interface Headers
    {
        java.util.Map getMetadata(Path file);

        void setMetadata(Path file, java.util.Map metadata);
    }
}
